// Stand-in for DOTween (tweening library): scale tweens that the host's frame loop moves every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public enum LoopType { Restart, Yoyo }

    /// <summary>A running scale tween.</summary>
    public class Tweener {
        internal Transform t;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType type;
        /// <summary>loops: -1 forever; Yoyo goes back and forth.</summary>
        public Tweener SetLoops(int loops, LoopType loopType) {
            this.loops = loops;
            type = loopType;
            return this;
        }
        /// <summary>Sets the scale for the elapsed time; true when finished.</summary>
        internal bool Apply() {
            float total = loops < 0 ? float.MaxValue : duration * loops;
            float e = System.Math.Min(elapsed, total);
            int k = duration <= 0 ? 0 : (int)(e / duration);
            float f = duration <= 0 ? 1 : e / duration - k;
            if (e >= total) { k = System.Math.Max(loops - 1, 0); f = 1; }
            if (type == LoopType.Yoyo && k % 2 == 1) f = 1 - f;
            t.localScale = from + (to - from) * f;
            return e >= total;
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            var w = new Tweener { t = target, from = target.localScale, to = endValue, duration = duration };
            TweenRunner.tweens.Add(w);
            return w;
        }
        /// <summary>Stops the transform's tweens where they are (the game never asks to complete them).</summary>
        public static void DOKill(this Transform target, bool complete = false) {
            TweenRunner.tweens.RemoveAll(w => w.t == target);
        }
    }

    /// <summary>Driven by the host once a frame.</summary>
    internal static class TweenRunner {
        internal static List<Tweener> tweens = new List<Tweener>();
        internal static void Step() {
            foreach (var w in tweens.ToArray()) {
                w.elapsed += Time.deltaTime;
                if (w.t == null || w.Apply()) tweens.Remove(w);
            }
        }
    }
}
