// Stand-in for the Unity engine: the player loop, the editor (prefab builder) and the touch screen (typed commands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    /// <summary>The stand-in's player loop, editor and touch screen.</summary>
    public static class Host {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> mbs = new List<MonoBehaviour>();
        internal static List<Coroutine> cos = new List<Coroutine>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static int frames;
        internal static AsyncOperation op;
        internal static string opScene;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<(int f, Action a)> laters = new List<(int, Action)>();
        static List<Object> pend = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> calls = new Dictionary<(Type, string), MethodInfo>();
        static StringBuilder cap = new StringBuilder();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Destroys every object silently and starts over at time 0 (keeps PlayerPrefs).</summary>
        public static void Reset() {
            foreach (var r in roots) Mark(r);
            roots.Clear(); mbs.Clear(); cos.Clear(); prefabs.Clear(); scenes.Clear(); laters.Clear(); pend.Clear();
            op = null;
            DG.Tweening.TweenRunner.tweens.Clear();
            Advertisements.Advertisement.ready = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            EventSystem.current = null;
            frames = 0;
            Random.r = new System.Random(1);
        }
        static void Mark(GameObject g) {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var k in g.transform.kids) Mark(k.go);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>At once: destroys the roots that are not DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string name) {
            // Unlike Unity's SceneManager.LoadScene, which completes on the next frame, this
            // destroys the old roots and builds the new scene before the call returns.
            foreach (var g in roots.ToArray()) if (!g.asset && !g.ddol) Kill(g);
            if (scenes.TryGetValue(name, out var b)) b(); else Debug.LogError("no scene " + name);
        }

        /// <summary>A new prefab asset (no lifecycle) with component T, registered for Resources.Load, then filled.</summary>
        public static T Prefab<T>(string path, params (string field, int length)[] arrays) where T : Component {
            var c = (T)Build(typeof(T), null, path.Substring(path.LastIndexOf('/') + 1), arrays);
            prefabs[path] = c.gameObject;
            return c;
        }

        /// <summary>A new child object with component T, filled; its lifecycle runs after the filling.</summary>
        public static T Child<T>(Component parent, string name, params (string field, int length)[] arrays) where T : Component
            => (T)Build(typeof(T), parent.transform, name, arrays);

        static Component Build(Type t, Transform parent, string name, (string field, int length)[] arrays) {
            var g = new GameObject(name) { activeSelf = false, asset = parent == null };
            if (parent != null) Reparent(g.transform, parent);
            var c = typeof(Transform).IsAssignableFrom(t) ? g.transform : g.Add(t, false);
            if (c is Button) Build(typeof(Text), g.transform, "Text", null);
            if (c is Toggle) Build(typeof(Text), g.transform, "Label", null);
            if (c is ScrollRect s) s.content = (RectTransform)Build(typeof(VerticalLayoutGroup), g.transform, "Content", null).transform;
            Fill(c, arrays ?? new (string, int)[0]);
            g.activeSelf = true;
            Refresh(g);
            return c;
        }

        /// <summary>Gives each empty serialized reference a blank child (or an ancestor's component); arrays also apply to
        /// the children filled recursively.</summary>
        static void Fill(Component c, (string field, int length)[] arrays) {
            foreach (var f in Fields(c.GetType(), true)) {
                var t = f.FieldType;
                if (t.IsArray) {
                    if (f.GetValue(c) is Array old && old.Length > 0) continue;
                    var e = t.GetElementType();
                    int n = Fillable(e) ? arrays.FirstOrDefault(a => a.field == f.Name).length : 0;
                    var arr = Array.CreateInstance(e, n);
                    for (int i = 0; i < n; i++) arr.SetValue(Make(e, c, f.Name + "_" + i, false, arrays), i);
                    f.SetValue(c, arr);
                } else if (Fillable(t) && f.GetValue(c) == null) f.SetValue(c, Make(t, c, f.Name, true, arrays));
            }
        }
        static bool Fillable(Type t) => !t.IsAbstract && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t));
        static bool IsUnity(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static object Make(Type t, Component owner, string name, bool up, (string, int)[] arrays) {
            if (t == typeof(GameObject)) return Build(typeof(Transform), owner.transform, name, null).gameObject;
            if (up && !IsUnity(t))
                for (var p = owner.transform; p != null; p = p.parent)
                    foreach (var k in p.go.comps) if (t.IsInstanceOfType(k)) return k;
            return Build(t, owner.transform, name, arrays);
        }

        /// <summary>Serialized fields: public or [SerializeField], up to the engine's base classes.</summary>
        static IEnumerable<FieldInfo> Fields(Type t, bool projectOnly) {
            for (; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                if (projectOnly && IsUnity(t)) yield break;
                // Unlike Unity, this does not skip public fields marked [NonSerialized], so they
                // are filled and copied as if serialized.
                foreach (var f in t.GetFields(All))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
            }
        }

        /// <summary>The editor's persistent listener: copies of the object call the method on their copy of its target.</summary>
        public static void AddPersistentListener(Events.UnityEventBase e, Events.UnityAction call)
            => e.persistent.Add(((Object)call.Target, call.Method.Name));

        /// <summary>Runs action on a later frame, at or after Time.time + seconds.</summary>
        public static void Later(float seconds, Action action) => laters.Add((Due(seconds), action));
        /// <summary>
        /// Time here advances at a fixed 30 frames per second, not Unity's variable frame time. For
        /// example, 0.1 s gives ceil(3 − 0.001) = 3 frames, and 0 s still waits one frame.
        /// </summary>
        static int Due(float s) => frames + Math.Max(1, (int)Math.Ceiling(s * 30 - 1e-3));

        public static void Print(string line) {
            Console.WriteLine(line);
            cap.Append(line).Append('\n');
        }

        /// <summary>Runs one typed command; returns what it printed, ending with the screen.</summary>
        public static string Run(string command) {
            cap.Clear();
            var a = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try {
                if (a.Length >= 2 && a[0] == "click") Click(string.Join(" ", a.Skip(1)));
                else if (a.Length >= 5 && a[0] == "drag")
                    Drag(string.Join(" ", a.Skip(1).Take(a.Length - 4)), F(a[a.Length - 3]), F(a[a.Length - 2]), F(a[a.Length - 1]));
                else if (a.Length == 2 && a[0] == "wait") Wait(F(a[1]));
                else if (!(a.Length == 1 && a[0] == "quit")) Print("usage: click PATH | drag PATH DX DY SECONDS | wait SECONDS | quit");
            } catch (Exception e) { Err(e); }
            Screen();
            return cap.ToString();
        }
        static float F(string s) => float.Parse(s, Inv);

        /// <summary>Runs each line until "quit" or the end of input.</summary>
        public static void RunAll(TextReader input) {
            string l;
            while ((l = input.ReadLine()) != null && l.Trim() != "quit") {
                if (l.Trim() == "") continue;
                Console.WriteLine("> " + l.Trim());
                Run(l);
            }
        }

        static void Click(string path) {
            var g = FindPath(path);
            if (g == null) { Print("no object " + path); return; }
            var b = g.GetComponent<Button>();
            var t = g.GetComponent<Toggle>();
            if (b != null) { if (b.interactable && g.activeInHierarchy) b.onClick.Invoke(); }
            else if (t != null) { if (t.interactable && g.activeInHierarchy) t.isOn = !t.isOn; }
            else { Send(g, "OnMouseDown"); Send(g, "OnMouseUp"); Send(g, "OnMouseUpAsButton"); }
            Frames(1);
        }

        static void Drag(string path, float dx, float dy, float seconds) {
            var g = FindPath(path);
            if (g == null) { Print("no object " + path); return; }
            var e = new PointerEventData { pressPosition = g.transform.position, position = g.transform.position };
            foreach (var h in g.comps.OfType<IPointerDownHandler>().ToArray()) h.OnPointerDown(e);
            Send(g, "OnMouseDown");
            EventSystem.current?.SetSelectedGameObject(g);
            e.delta = new Vector2(dx, dy);
            e.position = e.pressPosition + e.delta;
            foreach (var h in g.comps.OfType<IDragHandler>().ToArray()) h.OnDrag(e);
            Frames((int)Math.Round(seconds * 30));
            foreach (var h in g.comps.OfType<IPointerUpHandler>().ToArray()) h.OnPointerUp(e);
            Send(g, "OnMouseUp");
            // Released over the object it was pressed on: within its rect around the press.
            Vector2 size = ((RectTransform)g.transform).sizeDelta;
            if (Math.Abs(dx) <= size.x / 2 && Math.Abs(dy) <= size.y / 2) Send(g, "OnMouseUpAsButton");
            EventSystem.current?.SetSelectedGameObject(null);
        }
        static void Send(GameObject g, string msg) {
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray()) if (m.isActiveAndEnabled) Call(m, msg);
        }

        /// <summary>Runs frames; at each whole second prints the screen lines that changed.</summary>
        static void Wait(float seconds) {
            shown = new HashSet<string>(Lines());
            for (int i = (int)Math.Round(seconds * 30); i > 0; i--) {
                Frame();
                if (frames % 30 == 0) Changes();
            }
        }
        static HashSet<string> shown = new HashSet<string>();
        /// <summary>Prints the screen lines that changed since the last print (also just before a scene goes).</summary>
        static void Changes() {
            var now = Lines();
            foreach (var l in now) if (!shown.Contains(l)) Print(l);
            shown = new HashSet<string>(now);
        }

        static void Frames(int n) { for (; n > 0; n--) Frame(); }

        /// <summary>One frame: time, Starts, Updates, tweens, coroutines, Later actions, scene activation, destroys.</summary>
        static void Frame() {
            frames++;
            foreach (var m in mbs.ToArray())
                if (!m.destroyed && m.on && !m.started) {
                    m.started = true;
                    if (Call(m, "Start") is IEnumerator e) m.StartCoroutine(e);
                }
            foreach (var m in mbs.ToArray()) if (!m.destroyed && m.on && m.started) Call(m, "Update");
            DG.Tweening.TweenRunner.Step();
            foreach (var c in cos.ToArray()) {
                if (c.done) continue;
                if (c.m.destroyed || !c.m.go.activeInHierarchy) c.done = true;
                else if (frames >= c.due && (!(c.w is AsyncOperation o) || o.isDone) && (!(c.w is Coroutine k) || k.done)) Step(c);
            }
            cos.RemoveAll(c => c.done);
            foreach (var l in laters.ToArray())
                if (l.f <= frames) { laters.Remove(l); try { l.a(); } catch (Exception x) { Err(x); } }
            if (op != null) {
                // Progress grows by a fixed 0.03 per frame whatever the scene, reaching 0.9 after
                // 30 frames. In Unity, progress follows the real load.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.03f);
                else if (op.allowSceneActivation) {
                    var o = op;
                    op = null;
                    Changes();
                    LoadScene(opScene);
                    o.progress = 1;
                    o.isDone = true;
                }
            }
            while (pend.Count > 0) { var o = pend[0]; pend.RemoveAt(0); Kill(o); }
        }

        internal static Coroutine StartCo(MonoBehaviour m, IEnumerator e, string n) {
            if (!m.go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m = m, e = e, n = n };
            cos.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c) {
            try {
                if (c.e == null || !c.e.MoveNext()) { c.done = true; return; }
            } catch (Exception x) { c.done = true; Err(x); return; }
            c.w = c.e.Current;
            // Anything else yielded, including WaitForEndOfFrame, resumes on the next frame. In
            // Unity, WaitForEndOfFrame resumes at the end of the same frame.
            c.due = c.w is WaitForSeconds s ? Due(s.s) : frames + 1;
        }

        /// <summary>Calls a message method (private too) by reflection; returns its result.</summary>
        internal static object Call(object o, string n) {
            var t = o.GetType();
            if (!calls.TryGetValue((t, n), out var mi)) {
                for (var y = t; mi == null && y != typeof(MonoBehaviour); y = y.BaseType)
                    mi = y.GetMethod(n, All, null, Type.EmptyTypes, null);
                calls[(t, n)] = mi;
            }
            try { return mi?.Invoke(o, null); } catch (TargetInvocationException x) { Err(x.InnerException); return null; }
        }
        static void Err(Exception e) =>
            Print("error: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());

        /// <summary>Brings the lifecycle of g's subtree in line with its active state.</summary>
        internal static void Refresh(GameObject g) {
            if (g.destroyed) return;
            bool act = g.activeInHierarchy;
            foreach (var c in g.comps.ToArray()) {
                if (!(c is MonoBehaviour m) || m.destroyed) continue;
                if (act && !m.awoken) { m.awoken = true; Call(m, "Awake"); act = g.activeInHierarchy; }
                bool want = act && m.en && !m.destroyed;
                if (want && !m.on) { m.on = true; Call(m, "OnEnable"); }
                else if (!want && m.on) { m.on = false; Call(m, "OnDisable"); }
                if (!act) foreach (var k in cos) if (k.m == m) k.done = true;
            }
            foreach (var k in g.transform.kids.ToArray()) Refresh(k.go);
        }

        internal static void Reparent(Transform t, Transform p) {
            if (t.p == null) roots.Remove(t.go); else t.p.kids.Remove(t);
            t.p = p;
            if (p == null) roots.Add(t.go); else p.kids.Add(t);
        }

        internal static void Destroy(Object o, float t) {
            if (t > 0) Later(t, () => pend.Add(o)); else pend.Add(o);
        }
        static void Kill(Object o) {
            if (o == null) return;
            if (o is GameObject g) {
                foreach (var c in g.comps) Gone(c);
                foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
                g.destroyed = true;
                if (g.transform.p == null) roots.Remove(g); else g.transform.p.kids.Remove(g.transform);
            } else if (o is Component c && !(c is Transform)) { Gone(c); c.go.comps.Remove(c); }
            else o.destroyed = true;
        }
        static void Gone(Component c) {
            if (c is MonoBehaviour m) {
                if (m.on) { m.on = false; Call(m, "OnDisable"); }
                if (m.awoken) Call(m, "OnDestroy");
                mbs.Remove(m);
                foreach (var k in cos) if (k.m == m) k.done = true;
            }
            c.destroyed = true;
        }

        /// <summary>Copies the hierarchy of o; references into it point at the copies.</summary>
        internal static Object Copy(Object o) {
            var src = o as GameObject ?? ((Component)o).go;
            var map = new Dictionary<Object, Object>();
            var root = Clone(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform))
                    foreach (var f in Fields(c.GetType(), false))
                        if (Copyable(f.FieldType)) f.SetValue(kv.Value, Remap(f.GetValue(c), map));
                        else if (f.GetValue(c) is Events.UnityEventBase e)
                            ((Events.UnityEventBase)f.GetValue(kv.Value)).persistent = e.persistent.ConvertAll(p => ((Object)Remap(p.target, map), p.method));
            Refresh(root);
            return map[o];
        }
        static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map) {
            var g = new GameObject(s.name) { activeSelf = s.activeSelf, tag = s.tag, layer = s.layer };
            if (parent != null) Reparent(g.transform, parent);
            var st = s.transform;
            var t = (RectTransform)g.transform;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localEulerAngles = st.localEulerAngles;
            t.sizeDelta = ((RectTransform)st).sizeDelta;
            map[s] = g;
            map[st] = t;
            foreach (var c in s.comps)
                if (!(c is Transform)) {
                    var n = g.Add(c.GetType(), false);
                    if (c is Behaviour b) ((Behaviour)n).en = b.en;
                    map[c] = n;
                }
            foreach (var k in st.kids) Clone(k.go, t, map);
            return g;
        }
        /// <summary>
        /// Unity copies [Serializable] plain classes field by field. Here such fields, other than
        /// UnityEvents, are not copied at all, so an instantiated component keeps the values its
        /// own constructor gave them.
        /// </summary>
        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Copyable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));
        static object Remap(object v, Dictionary<Object, Object> map) {
            if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
            if (v is Array a) {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l) {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }

        /// <summary>Visits every active object of the scene, roots in creation order, children in sibling order.</summary>
        internal static void Walk(Action<GameObject> f) {
            foreach (var r in roots.ToArray()) if (!r.asset) Walk(r.transform, f);
        }
        static void Walk(Transform t, Action<GameObject> f) {
            if (!t.go.activeSelf) return;
            f(t.go);
            foreach (var k in t.kids.ToArray()) Walk(k, f);
        }

        internal static string PathOf(GameObject g) {
            var s = g.name;
            for (var t = g.transform.p; t != null; t = t.p) s = t.name + "/" + s;
            return s;
        }

        /// <summary>An object by path from an active root; an active child wins over an inactive one.</summary>
        internal static GameObject FindPath(string path) {
            var parts = path.Split('/');
            var cur = roots.FirstOrDefault(r => !r.asset && r.activeSelf && r.name == parts[0])?.transform;
            for (int i = 1; i < parts.Length && cur != null; i++)
                cur = cur.kids.Where(k => k.name == parts[i]).OrderBy(k => k.go.activeSelf ? 0 : 1).FirstOrDefault();
            return cur?.go;
        }

        static List<string> Lines() {
            var l = new List<string>();
            Walk(g => {
                foreach (var c in g.comps) {
                    if (c is Behaviour b && !b.en) continue;
                    if (c is Text t) l.Add(PathOf(g) + ": " + (t.text ?? "").Replace("\n", "\\n"));
                    else if (c is Toggle o) l.Add(PathOf(g) + ": " + (o.isOn ? "on" : "off"));
                    else if (c is Slider s) l.Add(PathOf(g) + ": " + s.value.ToString(Inv));
                }
            });
            return l;
        }

        /// <summary>Prints and returns the whole screen: every active Text, Toggle and Slider.</summary>
        public static string Screen() {
            var l = Lines();
            l.Insert(0, "-- screen (t=" + Time.time.ToString("0.0", Inv) + "s) --");
            foreach (var s in l) Print(s);
            return string.Join("\n", l) + "\n";
        }
    }
}
