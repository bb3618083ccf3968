// Stand-in for the Unity engine: objects, hierarchy, components, math, time, resources and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#pragma warning disable CS0660, CS0661
namespace UnityEngine {
    /// <summary>Base of engine objects; a destroyed object equals null.</summary>
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }
        public static bool operator ==(Object a, Object b) {
            if ((object)a == null) return (object)b == null || b.destroyed;
            if ((object)b == null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static T Instantiate<T>(T original) where T : Object => (T)Host.Copy(original);
        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.ddol = true;
        }
    }

    /// <summary>An object of the hierarchy; its transform is a RectTransform.</summary>
    public sealed class GameObject : Object {
        internal List<Component> comps = new List<Component>();
        internal bool asset, ddol;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public GameObject(string name) {
            this.name = name;
            transform = new RectTransform { go = this };
            comps.Add(transform);
            Host.roots.Add(this);
        }
        public bool activeInHierarchy => !destroyed && activeSelf
            && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            Host.Refresh(this);
        }
        public T GetComponent<T>() {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);
        internal Component Add(Type t, bool life) {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m) Host.mbs.Add(m);
            if (life) Host.Refresh(this);
            return c;
        }
        /// <summary>Finds an active object by name, or by path from a root.</summary>
        public static GameObject Find(string name) {
            if (name.Contains('/')) return Host.FindPath(name.TrimStart('/'));
            GameObject r = null;
            Host.Walk(g => { if (r == null && g.name == name) r = g; });
            return r;
        }
    }

    /// <summary>A part of a GameObject.</summary>
    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInParent<T>() {
            for (var t = transform; t != null; t = t.parent) {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        /// <summary>Components of active objects in this subtree, depth first.</summary>
        public T[] GetComponentsInChildren<T>() {
            var l = new List<T>();
            Collect(transform, l);
            return l.ToArray();
        }
        static void Collect<T>(Transform t, List<T> l) {
            if (!t.go.activeSelf) return;
            l.AddRange(t.go.comps.OfType<T>());
            foreach (var k in t.kids) Collect(k, l);
        }
    }

    /// <summary>A component that can be switched off.</summary>
    public class Behaviour : Component {
        internal bool en = true;
        public bool isActiveAndEnabled => en && go.activeInHierarchy;
    }

    /// <summary>Base of scripts: message methods are called by the host, plus coroutines.</summary>
    public class MonoBehaviour : Behaviour {
        internal bool awoken, on, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCo(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Host.StartCo(this, Host.Call(this, methodName) as IEnumerator, methodName);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(string methodName) {
            foreach (var c in Host.cos) if (c.m == this && c.n == methodName) c.done = true;
        }
    }

    /// <summary>Position and place in the hierarchy.</summary>
    public class Transform : Component {
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        /// <summary>World position: the parent's plus the local one.</summary>
        public Vector3 position {
            // Unlike Unity, the world position ignores the parent's rotation and scale, so a child
            // at local (1, 0, 0) under a parent at (5, 0, 0) scaled by 2 is at (6, 0, 0) here,
            // where Unity gives (7, 0, 0).
            get => p == null ? localPosition : p.position + localPosition;
            set => localPosition = p == null ? value : value - p.position;
        }
        public Transform parent { get => p; set => SetParent(value); }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        /// <summary>A descendant by path ("a/b"); a leading "/" starts at a root.</summary>
        public Transform Find(string n) {
            if (n.StartsWith("/")) return Host.FindPath(n.Substring(1))?.transform;
            var t = this;
            foreach (var s in n.Split('/')) {
                t = t.kids.FirstOrDefault(k => k.name == s);
                if (t == null) return null;
            }
            return t;
        }
        public void SetParent(Transform parent) {
            Host.Reparent(this, parent);
            Host.Refresh(go);
        }
        public void SetAsLastSibling() {
            var l = p == null ? null : p.kids;
            if (l == null) { Host.roots.Remove(go); Host.roots.Add(go); } else { l.Remove(this); l.Add(this); }
        }
    }

    /// <summary>Every transform here; anchoredPosition is the local x, y.</summary>
    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The rect has only a width and height, taken straight from sizeDelta; in Unity the rect
        /// also has a position set by the pivot, and its size equals sizeDelta only when the
        /// anchors meet.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction {
        internal float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }
    /// <summary>Reads the same simulated clock as WaitForSeconds.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour m;
        internal IEnumerator e;
        internal string n;
        internal object w;
        internal int due;
        internal bool done;
    }
    public class AsyncOperation : YieldInstruction {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    /// <summary>A rotation; Euler angles apply Z, then X, then Y.</summary>
    public struct Quaternion {
        public float x, y, z, w;
        Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion Euler(float x, float y, float z) {
            float h = Mathf.Deg2Rad / 2;
            return Mul(Mul(new Quaternion(0, Mathf.Sin(y * h), 0, Mathf.Cos(y * h)),
                new Quaternion(Mathf.Sin(x * h), 0, 0, Mathf.Cos(x * h))), new Quaternion(0, 0, Mathf.Sin(z * h), Mathf.Cos(z * h)));
        }
        static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator *(Quaternion q, Vector3 v) {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2 * Cross(u, v);
            return v + q.w * t + Cross(u, t);
        }
    }

    public struct Rect { public float width, height; }

    public struct Color {
        public float r, g, b, a;
    }

    public static class Mathf {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float SmoothStep(float from, float to, float t) {
            t = Clamp(t, 0, 1);
            t = -2 * t * t * t + 3 * t * t;
            return to * t + from * (1 - t);
        }
    }

    /// <summary>Seeded by Host.Reset, so runs repeat.</summary>
    public static class Random {
        internal static System.Random r = new System.Random(1);
        public static int Range(int min, int max) => max <= min ? min : r.Next(min, max);
    }

    /// <summary>Simulated clock: 30 frames a second.</summary>
    public static class Time {
        public static float time => Host.frames / 30f;
        public static float deltaTime => 1f / 30;
    }

    public static class Debug {
        public static void Log(object message) => Host.Print("" + message);
        public static void LogError(object message) => Host.Print("error: " + message);
    }

    public static class LayerMask {
        /// <summary>
        /// Only "UI" and "Default" are known in this stub, so any other layer name gives -1; Unity
        /// also knows its other built-in and project layers, such as "Ignore Raycast" as 2.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "UI" ? 5 : layerName == "Default" ? 0 : -1;
    }

    public class Camera : Behaviour {
        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main {
            get {
                Camera r = null;
                Host.Walk(g => { var c = g.GetComponent<Camera>(); if (r == null && c != null && c.en && g.tag == "MainCamera") r = c; });
                return r;
            }
        }
    }

    public class Animator : Behaviour {
        /// <summary>
        /// The trigger is only printed with the object's path; unlike Unity, no animation state
        /// changes.
        /// </summary>
        public void SetTrigger(string name) => Host.Print("animator " + Host.PathOf(go) + ": " + name);
    }

    public class CanvasGroup : Behaviour { public bool blocksRaycasts = true; }
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class TextAsset : Object { public string text; }

    public class AudioSource : Behaviour {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) {
            // Only the clip's name is printed when the clip is not null; unlike Unity, no sound
            // plays and no temporary object is made.
            if (clip != null) Host.Print("sound: " + clip.name);
        }
    }

    /// <summary>Prefabs the start registered, data files under Resources/, blank art.</summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            if (typeof(T) == typeof(GameObject))
                return Host.prefabs.TryGetValue(path, out var g) && g != null ? g as T : null;
            if (typeof(T) == typeof(TextAsset)) {
                var d = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                var f = Directory.Exists(d) ? Directory.GetFiles(d, Path.GetFileName(path) + ".*") : new string[0];
                return f.Length == 0 ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f[0]) } as T;
            }
            // A sprite or clip is always made fresh and named by the path, even if no such asset
            // exists; Unity returns null for a path that holds no asset of that type.
            if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip)) {
                var o = (T)Activator.CreateInstance(typeof(T));
                o.name = path;
                return o;
            }
            // Every other type gives null here, while Unity loads any asset type found under
            // Resources.
            return null;
        }
    }

    /// <summary>Int keys kept in a text file in the user's data folder, or in the folder that the runtime setting
    /// PlayerPrefsFolder names (relative to the program's folder).</summary>
    public static class PlayerPrefs {
        static Dictionary<string, int> d;
        static string F => Path.Combine(AppContext.GetData("PlayerPrefsFolder") is string s ? Path.Combine(AppContext.BaseDirectory, s)
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Beltera"), "PlayerPrefs.txt");
        static Dictionary<string, int> D {
            get {
                if (d != null) return d;
                d = new Dictionary<string, int>();
                if (File.Exists(F))
                    foreach (var l in File.ReadAllLines(F)) {
                        int i = l.LastIndexOf('=');
                        if (i > 0 && int.TryParse(l.Substring(i + 1), out var v)) d[l.Substring(0, i)] = v;
                    }
                return d;
            }
        }
        static void Save() {
            Directory.CreateDirectory(Path.GetDirectoryName(F));
            File.WriteAllLines(F, D.Select(kv => kv.Key + "=" + kv.Value));
        }
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static int GetInt(string key) => D.TryGetValue(key, out var v) ? v : 0;
        /// <summary>
        /// Each set or delete writes the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { D[key] = value; Save(); }
        public static void DeleteKey(string key) { D.Remove(key); Save(); }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>Loads a registered scene over frames; see Host.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) {
            Host.op = new AsyncOperation();
            Host.opScene = sceneName;
            return Host.op;
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unlike Unity's UnityEvent, this one keeps no listeners set in the editor, so Invoke calls
    /// only those added by AddListener.
    /// </summary>
    public class UnityEvent {
        readonly List<UnityAction> l = new List<UnityAction>();
        public void AddListener(UnityAction call) => l.Add(call);
        public void RemoveListener(UnityAction call) => l.Remove(call);
        public void Invoke() { foreach (var a in l.ToArray()) a(); }
    }

    /// <summary>Base of the events: the listeners that the editor set (persistent) are copied with the object, each
    /// calling its target's copy.</summary>
    public abstract class UnityEventBase {
        internal List<(Object target, string method)> persistent = new List<(Object, string)>();
        protected void InvokePersistent() {
            foreach (var (target, method) in persistent) if (target != null) Host.Call(target, method);
        }
    }

    public class UnityEvent<T0> : UnityEventBase {
        readonly List<UnityAction<T0>> l = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => l.Add(call);
        public void RemoveListener(UnityAction<T0> call) => l.Remove(call);
        public void Invoke(T0 arg0) {
            InvokePersistent();
            foreach (var a in l.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only the field changes; unlike Unity, the old and new objects get no deselect or select
        /// events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void Awake() => current = this;
    }
    public class PointerEventData { public Vector2 position, pressPosition, delta; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
