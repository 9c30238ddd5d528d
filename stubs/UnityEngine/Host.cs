// Stand-in for the Unity engine's host loop: the world of live objects, message dispatch by
// name, coroutines, Invoke, scene loading through registered builders and the Resources
// registry. The example and the tests drive it through the static class Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FixedStep = 1f / 60f;
        static List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        static int batchDepth;
        static readonly List<GameObject> batched = new List<GameObject>();
        internal static int? pendingLevel;

        public static int frame { get; private set; }
        /// Every exception the game's code threw inside a message, coroutine or Invoke (the engine logs and goes on).
        public static readonly List<Exception> Errors = new List<Exception>();
        /// Every line the game logged through Debug.
        public static readonly List<string> Log = new List<string>();
        public static bool Echo = true;

        internal class Invocation { public string name; public float time; }

        /// Empties the world as at a new start of the program: objects, scenes, resources, input, time;
        /// PlayerPrefs are read back from their file.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects = new List<GameObject>();
            scenes.Clear(); resources.Clear(); pendingDestroys.Clear(); batched.Clear(); batchDepth = 0;
            pendingLevel = null; Errors.Clear(); Log.Clear(); frame = 0;
            Time.Reset(); Input.Reset(); Application.Reset(); PlayerPrefs.Load();
            Random.InitState(0);
        }

        /// Quits the program as the engine does: every object is disabled and destroyed (OnDisable,
        /// OnDestroy), then PlayerPrefs are written to their file.
        public static void Shutdown()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.destroyed).ToList())
            {
                // Only the components on each root object receive OnApplicationQuit here, while
                // Unity sends it to every active GameObject, children included.
                Messages.Send(go, "OnApplicationQuit", null, false, SendMessageOptions.DontRequireReceiver);
                DestroyNow(go);
            }
            PlayerPrefs.Save();
        }

        public static void RegisterScene(int index, Action builder) => scenes[index] = builder;
        public static void RegisterResource(string path, Object obj)
        {
            if (!resources.TryGetValue(path, out var list)) resources[path] = list = new List<Object>();
            list.Add(obj);
        }
        /// An asset GameObject (a prefab): it never receives messages and is not found in the scene.
        public static GameObject Prefab(string name, params Type[] types)
        {
            GameObject go = null;
            Batch(() => { go = new GameObject(name); go.isAssetRoot = true; foreach (Type t in types) go.AddComponent(t); });
            return go;
        }
        /// A child object under parent, with these components.
        public static GameObject Child(GameObject parent, string name, params Type[] types)
        {
            GameObject go = null;
            Batch(() => { go = new GameObject(name); go.transform.parent = parent.transform; go.transform.localPosition = Vector3.zero; foreach (Type t in types) go.AddComponent(t); });
            return go;
        }
        /// Builds objects as a scene file would: Awake/OnEnable run once the whole batch exists.
        public static void Batch(Action build)
        {
            batchDepth++;
            try { build(); }
            finally
            {
                if (--batchDepth == 0)
                {
                    var list = batched.ToList(); batched.Clear();
                    foreach (GameObject go in list) Refresh(go);
                }
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && g.activeInHierarchy && !g.IsAsset).ToList();

        /// Sends Awake, Main, OnEnable and OnDisable as the object's and its children's state asks.
        internal static void Refresh(GameObject go)
        {
            if (go == null || go.destroyed) return;
            if (batchDepth > 0) { if (!batched.Contains(go)) batched.Add(go); return; }
            if (go.IsAsset) return;
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                GameObject g = t.gameObject;
                foreach (Component c in g.components.ToList())
                {
                    if (c.destroyed) continue;
                    bool activeNow = g.activeInHierarchy;
                    if (activeNow && !c.awoken)
                    {
                        c.awoken = true;
                        Messages.Invoke(c, "Awake");
                        // Unity sends no message named Main; this stub calls a Main method right
                        // after Awake.
                        Messages.Invoke(c, "Main");
                    }
                    bool want = g.activeInHierarchy && c.IsEnabled && !c.destroyed;
                    if (want && !c.live) { c.live = true; Messages.Invoke(c, "OnEnable"); }
                    else if (!want && c.live)
                    {
                        c.live = false;
                        Messages.Invoke(c, "OnDisable");
                    }
                    if (!g.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            // Outside a frame and outside a batch, a zero-delay Destroy takes effect at once here,
            // while Unity always delays Destroy until after the current update loop.
            if (t <= 0 && batchDepth == 0 && !inFrame) DestroyNow(obj);
            else pendingDestroys.Add((obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    GameObject g = t.gameObject;
                    foreach (Component c in g.components.ToList()) Kill(c);
                    g.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) { Kill(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            if (c.live) { c.live = false; Messages.Invoke(c, "OnDisable"); }
            if (c.awoken) Messages.Invoke(c, "OnDestroy");
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
            c.destroyed = true;
        }

        static bool inFrame;
        /// Runs frames of 1/60 s: FixedUpdate, physics, Start, Update, Invoke, coroutines, LateUpdate, end of frame.
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.quitRequested; i++) OneFrame();
        }
        public static void Run(float seconds) => Step(Mathf.CeilToInt(seconds / FixedStep - 1e-3f));
        /// Runs frames until the condition holds; false when it still fails after maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; OneFrame(); }
            return condition();
        }

        static void OneFrame()
        {
            frame++;
            Time.Advance(FixedStep);
            if (pendingLevel.HasValue) LoadLevelNow();
            inFrame = true;
            try
            {
                var all = LiveObjects().SelectMany(g => g.components).Where(c => c.live && !c.destroyed).ToList();
                foreach (Component c in all)
                    if (!c.started && c.live && c.IsEnabled)
                    {
                        c.started = true;
                        Messages.Invoke(c, "Start");
                    }
                // FixedUpdate and the Rigidbody step run exactly once per frame with that frame's
                // deltaTime here, while Unity may run them zero or several times per frame on its
                // own fixed timestep.
                foreach (Component c in all) if (c.live) Messages.Invoke(c, "FixedUpdate");
                foreach (Component c in all) if (c.live && c is Rigidbody rb) rb.Integrate(Time.deltaTime);
                foreach (Component c in all) if (c.live) Messages.Invoke(c, "Update");
                foreach (Component c in all) if (!c.destroyed) c.EngineTick(Time.deltaTime);
                foreach (Component c in all) if (c is MonoBehaviour mb && !c.destroyed) RunInvokes(mb);
                foreach (Component c in all) if (c is MonoBehaviour mb && !c.destroyed) RunCoroutines(mb, false);
                foreach (Component c in all) if (c.live) Messages.Invoke(c, "LateUpdate");
                foreach (Component c in all) if (c is MonoBehaviour mb && !c.destroyed) RunCoroutines(mb, true);
            }
            finally { inFrame = false; }
            foreach (var d in pendingDestroys.Where(d => d.time <= Time.time).ToList()) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
            objects.RemoveAll(g => g.destroyed);
            if (Application.quitRequested) Shutdown();
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (Invocation inv in mb.invokes.ToList())
            {
                if (inv.time > Time.time || !mb.invokes.Contains(inv)) continue;
                mb.invokes.Remove(inv);
                if (mb.gameObject.activeInHierarchy) Messages.Invoke(mb, inv.name);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void RunCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            foreach (Coroutine co in mb.coroutines.ToList())
            {
                if (co.done || co.atEndOfFrame != endOfFrame) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.readyFrame > frame || co.readyTime > Time.time) continue;
                Advance(co);
            }
        }

        /// Runs a coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            co.waitFor = null; co.atEndOfFrame = false; co.readyTime = float.NegativeInfinity;
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.readyTime = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) { co.atEndOfFrame = true; co.readyFrame = frame; return; }
                else if (y is Coroutine other) co.waitFor = other;
                co.readyFrame = frame + 1;
                return;
            }
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void LoadLevelNow()
        {
            int level = pendingLevel.Value;
            pendingLevel = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isAssetRoot && !g.destroyed).ToList())
                DestroyNow(go);
            Application.loadedLevel = level;
            if (scenes.TryGetValue(level, out Action build)) Batch(build);
            else Debug.LogError("Level " + level + " has no scene registered");
        }

        // Input and device state that the host sets.
        public static void SetTouches(params Touch[] touches) => Input.touches = touches;
        public static void PressKey(KeyCode key) => Input.keysDown[key] = frame + 1;
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void SetButton(string name, bool down) { if (down) Input.buttons.Add(name); else Input.buttons.Remove(name); }
        public static void SetAcceleration(Vector3 a) => Input.acceleration = a;
        public static void SetReachability(NetworkReachability r) => Application.internetReachability = r;
        /// The application is paused (true) or resumed (false): every live script receives OnApplicationPause.
        public static void SendApplicationPause(bool paused)
        {
            foreach (GameObject go in LiveObjects()) Messages.Send(go, "OnApplicationPause", paused, true, SendMessageOptions.DontRequireReceiver);
        }
        /// Contacts are the physics engine's: the host sends them (OnTriggerEnter, OnCollisionEnter, ...).
        /// As the engine, only where one of the two colliders is a trigger.
        public static void SendTrigger(string message, GameObject receiver, Collider other)
        {
            if (other.isTrigger || receiver.GetComponents<Collider>().Any(c => c.isTrigger))
                Messages.Send(receiver, message, other, true, SendMessageOptions.DontRequireReceiver);
        }
        public static void SendCollision(string message, GameObject receiver, Collider other) =>
            Messages.Send(receiver, message, new Collision { collider = other }, true, SendMessageOptions.DontRequireReceiver);
    }

    /// Finds and calls the messages that the engine sends by name.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Candidates(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                var ms = t.GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            return cache[(type, name)] = found;
        }
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            var ms = Candidates(type, name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
        }
        internal static object Call(Component target, MethodInfo m, object value)
        {
            var ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (value == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (pt.IsInstanceOfType(value)) args[0] = value;
                else
                {
                    try { args[0] = pt.IsEnum ? Enum.ToObject(pt, value) : Convert.ChangeType(value, pt); }
                    catch (Exception) { args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null; }
                }
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Host.Report(e); return null; }
        }
        /// Calls the message on one component; an IEnumerator result runs as a coroutine.
        internal static object Invoke(Component c, string name, object value = null, bool hasValue = false)
        {
            MethodInfo m = Find(c.GetType(), name, hasValue);
            if (m == null) return null;
            object r = Call(c, m, value);
            if (r is IEnumerator e && c is MonoBehaviour mb) return Host.StartCoroutine(mb, e, null);
            return r;
        }
        internal static bool Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                if (Find(c.GetType(), name, hasValue) == null) continue;
                any = true;
                Invoke(c, name, value, hasValue);
            }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return any;
        }
    }

    /// What the engine's serializer does: fresh field values on a new component, and copies on Instantiate.
    internal static class Serializer
    {
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
            && IsSerializableType(f.FieldType);
        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
            return true;
        }
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        internal static void Init(object o, int depth = 0)
        {
            if (depth > 6 || o.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object v = Activator.CreateInstance(t);
                    Init(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }
    }

    /// Instantiate's copy of a GameObject hierarchy: references into the copied hierarchy point at the copies.
    internal static class Clone
    {
        internal static GameObject Copy(GameObject original) => Copy(original, out _);
        internal static GameObject Copy(GameObject original, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var m = map;
            GameObject root = null;
            Host.Batch(() =>
            {
                var pairs = new List<(Component from, Component to)>();
                foreach (Transform t in original.transform.SelfAndDescendants())
                {
                    GameObject g = t.gameObject;
                    var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
                    copy.selfActive = g.selfActive;
                    m[g] = copy; m[t] = copy.transform;
                    if (t != original.transform) copy.transform.parent = (Transform)m[t.parent];
                    copy.transform.localPosition = t.localPosition;
                    copy.transform.localRotation = t.localRotation;
                    copy.transform.localScale = t.localScale;
                    foreach (Component c in g.components)
                    {
                        if (c is Transform || c.destroyed) continue;
                        var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                        cc.gameObject = copy;
                        copy.components.Add(cc);
                        m[c] = cc;
                        pairs.Add((c, cc));
                    }
                    if (t == original.transform) root = copy;
                }
                // The clone takes the original's parent here, while Unity's Instantiate without a
                // parent argument puts the clone at the scene root and keeps its world position.
                if (original.transform.parent != null) root.transform.parent = original.transform.parent;
                root.transform.localPosition = original.transform.localPosition;
                root.transform.localRotation = original.transform.localRotation;
                foreach (var (from, to) in pairs)
                {
                    bool builtIn = from.GetType().Assembly == typeof(Object).Assembly;
                    for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsStatic && !f.IsInitOnly && (builtIn ? t != typeof(MonoBehaviour) && t != typeof(Behaviour) : Serializer.IsSerialized(f)))
                                f.SetValue(to, CopyValue(f.GetValue(from), m));
                    if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
                }
                root.name = original.name + "(Clone)";
                Host.Refresh(root);
            });
            return root;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map);
                return nd;
            }
            if (t.IsSerializable || t.Assembly == typeof(Object).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = copy;
                foreach (FieldInfo f in Serializer.Fields(t))
                    if (!f.IsStatic && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }
}
