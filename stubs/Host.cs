// The host side of the engine stand-in: what Unity's player loop does for the scripts (frames,
// life-cycle messages, coroutines, invokes, destroys, scene loads) and the calls the console start
// and the tests use to drive it (register scenes, run frames, tap, drag, click, read the screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static double time, realTime;
        internal static int frame;
        internal static string activeScene = "", pendingScene;

        /// <summary>Set by Application.Quit: the host loop ends.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>Drops every object and all pending work, as at a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (MonoBehaviour b in behaviours) b.destroyed = true;
            objects.Clear(); behaviours.Clear(); invokes.Clear(); routines.Clear(); pendingDestroys.Clear();
            Physics.contacts.Clear();
            time = realTime = 0; frame = 0; Time.timeScale = 1;
            activeScene = ""; pendingScene = null; QuitRequested = false;
            Input.Set(false, false, Vector3.zero, TouchPhase.Began);
            Social.Reset();
            PlayerPrefs.Forget();
        }

        /// <summary>Loads a scene now, as at the end of a frame.</summary>
        public static void Load(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action build)) throw new ArgumentException("No scene named '" + sceneName + "' is registered");
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            activeScene = sceneName;
            building = true;
            int first = behaviours.Count;
            try { build(); } finally { building = false; }
            foreach (MonoBehaviour b in behaviours.Skip(first).ToArray())
                if (b.gameObject.activeInHierarchy && !b.awoken) Wake(b);
        }

        public static void Frame()
        {
            frame++;
            realTime += FrameTime;
            // Each Frame advances time by a fixed 0.02 seconds, scaled by Time.timeScale, and real
            // time by 0.02, whatever the wall clock does. Unity measures the real time between
            // frames instead.
            time += FrameTime * Time.timeScale;
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.awoken && !b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame, and physics steps by the frame's scaled
                // time. Unity instead runs FixedUpdate zero or more times per frame on its own
                // fixed timestep.
                foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, "FixedUpdate");
                Physics.Step(FrameTime * Time.timeScale);
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, "Update");
            foreach (Routine r in routines.ToArray()) r.Step();
            foreach (Pending p in invokes.ToArray())
            {
                if (p.due > time + 1e-6 || !invokes.Contains(p)) continue;
                if (p.rate < 0) invokes.Remove(p); else p.due += p.rate;
                if (Live(p.owner)) Call(p.owner, p.method);
            }
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (var d in pendingDestroys.ToArray())
                if (d.at <= time + 1e-6) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; Load(s); }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        /// <summary>A tap: pressed for one frame, released in the next.</summary>
        public static void Tap(float x, float y)
        {
            var at = new Vector3(x, y, 0);
            Input.Set(true, false, at, TouchPhase.Began); Frame();
            Input.Set(false, true, at, TouchPhase.Ended); Frame();
            Input.Set(false, false, at, TouchPhase.Ended);
        }

        public static bool Drag(string objectName, float x, float y) =>
            Send<IDragHandler>(objectName, h => h.OnDrag(new PointerEventData { position = new Vector2(x, y) }));

        public static bool Release(string objectName) =>
            Send<IPointerUpHandler>(objectName, h => h.OnPointerUp(new PointerEventData()));

        static bool Send<T>(string objectName, Action<T> send)
        {
            GameObject go = Find(objectName);
            T[] handlers = go == null ? new T[0] : go.components.OfType<T>().ToArray();
            foreach (T h in handlers) send(h);
            return handlers.Length > 0;
        }

        /// <summary>Clicks the button on the named object, if it is active, enabled and interactable.</summary>
        public static bool Click(string objectName)
        {
            Button button = Find(objectName)?.GetComponent<Button>();
            if (button == null || !button.enabled || !button.interactable) return false;
            // As the event system does in a frame's update: a scene the click loads is loaded at its end.
            button.onClick.Invoke();
            EndFrame();
            return true;
        }

        /// <summary>The first active object of that name, in creation order.</summary>
        public static GameObject Find(string objectName) => objects.Find(go => go.name == objectName && go.activeInHierarchy);

        /// <summary>The scene's name, every active Text as "name: text", every clickable button as [name],
        /// every active Image as (name), every active tank as "name at X, Z".</summary>
        public static string Screen()
        {
            var sb = new StringBuilder("== " + activeScene + " ==\n");
            var active = objects.Where(o => o.activeInHierarchy).ToList();
            foreach (GameObject go in active)
            {
                foreach (Text t in go.components.OfType<Text>()) sb.Append(go.name).Append(": ").Append(t.text?.Replace("\n", " ")).Append('\n');
                Button b = go.GetComponent<Button>();
                if (b != null && b.enabled && b.interactable) sb.Append('[').Append(go.name).Append("]\n");
            }
            foreach (GameObject go in active.Where(o => o.GetComponent<Image>() != null)) sb.Append('(').Append(go.name).Append(")\n");
            foreach (GameObject go in active.Where(o => o.tag == "Player" || o.tag == "Enemy"))
                sb.Append(go.name).Append(FormattableString.Invariant($" at {go.transform.position.x:0.0}, {go.transform.position.z:0.0}\n"));
            return sb.ToString();
        }

        internal static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (Live(b)) Call(b, "OnEnable");
        }

        internal static void Disable(MonoBehaviour b)
        {
            b.generation++;
            invokes.RemoveAll(p => p.owner == (object)b);
            if (b.awoken) Call(b, "OnDisable");
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == args.Length);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator e) StartRoutine(b, e);
            }
            catch (TargetInvocationException ex) { Debug.LogError(b.GetType().Name + "." + message + ": " + ex.InnerException); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Subtree().Reverse())
                {
                    foreach (Component c in t.gameObject.components.ToArray()) DestroyNow(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent = null;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (Live(b)) Disable(b);
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Live(owner)) return null;
            var r = new Routine { owner = owner, generation = owner.generation, body = routine };
            if (r.Advance()) routines.Add(r);
            return new Coroutine();
        }

        class Routine
        {
            public MonoBehaviour owner;
            public int generation, readyFrame;
            public IEnumerator body;
            public double untilScaled, untilReal;

            public void Step()
            {
                if (owner.generation != generation || !Live(owner)) { routines.Remove(this); return; }
                if (frame < readyFrame || time + 1e-6 < untilScaled || realTime + 1e-6 < untilReal) return;
                if (!Advance()) routines.Remove(this);
            }

            public bool Advance()
            {
                try { if (!body.MoveNext()) return false; }
                catch (Exception ex) { Debug.LogError("Coroutine of " + owner.GetType().Name + ": " + ex); return false; }
                readyFrame = frame + 1;
                untilScaled = body.Current is WaitForSeconds w ? time + w.seconds : 0;
                untilReal = body.Current is WaitForSecondsRealtime wr ? realTime + wr.time : 0;
                return true;
            }
        }

        internal class Pending
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public readonly float rate;
            public double due;
            public Pending(MonoBehaviour owner, string method, float delay, float rate)
            {
                this.owner = owner; this.method = method; this.rate = rate; due = time + delay;
            }
        }

        /// <summary>Clones a hierarchy with its components; references into it are pointed at the clone.</summary>
        internal static GameObject Clone(GameObject original, Action<GameObject> place = null)
        {
            var map = new Dictionary<object, object>();
            bool wasBuilding = building;
            building = true;
            GameObject root;
            try
            {
                foreach (Transform t in original.transform.Subtree())
                {
                    var go = new GameObject(t == original.transform ? original.name + "(Clone)" : t.gameObject.name)
                        { tag = t.gameObject.tag, layer = t.gameObject.layer };
                    if (!t.gameObject.activeSelf) go.SetActive(false);
                    map[t.gameObject] = go;
                    map[t] = go.transform;
                    foreach (Component c in t.gameObject.components)
                    {
                        if (c is Transform) continue;
                        var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                        go.Attach(copy);
                        if (copy is MonoBehaviour mb) behaviours.Add(mb);
                        map[c] = copy;
                    }
                }
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                foreach (Transform t in original.transform.Subtree())
                    if (t != original.transform) ((Transform)map[t]).SetParentKeepLocal((Transform)map[t.parent]);
                root = (GameObject)map[original];
                root.transform.localPosition = original.transform.position;
                root.transform.localRotation = original.transform.rotation;
                place?.Invoke(root);
            }
            finally { building = wasBuilding; }
            if (!building && root.activeInHierarchy)
                foreach (Transform t in root.transform.Subtree())
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour b && !b.awoken && Live(b)) Wake(b);
            return root;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied too, unless they are readonly or NonSerialized.
                    // References to lists and to arrays of non-Unity types are shared with the
                    // original. Unity's Instantiate copies only serialized fields and gives the
                    // clone its own copies of serialized collections.
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out object inside)) v = inside;
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
        }
    }
}
