// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. A plain in-memory scene driven by Host (Host.cs); no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// An in-memory scene in which each GameObject holds its Transform as its first component,
    /// followed by any added components. Creating a GameObject registers it with Host. Activity,
    /// enable and parent changes call Host.Refresh, while Destroy, the scene searches and coroutine
    /// starts are passed to Host. A destroyed Object compares equal to null and converts to false,
    /// as in Unity. Transforms hold local position, rotation and scale and derive world values
    /// through the parent chain, and reparenting keeps the world pose. Messages and coroutines
    /// started by name are found by reflection through Messages.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// A copy of a GameObject (with its children and components) or of a component's object;
        /// other objects (clips, materials) are copied field by field.
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Clone.Copy(go);
            if (original is Component c)
            {
                GameObject copy = Clone.Copy(c.gameObject, out var map);
                return (Object)map[c];
            }
            var o = (Object)original.MemberwiseClone();
            o.name = original.name + "(Clone)";
            return o;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original);
            Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void Destroy(Object obj) => Host.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.LiveObjects())
            {
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            // As the engine does, the array's own type is the type asked for.
            Array typed = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
            return (Object[])typed;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        public bool activeSelf => selfActive;
        internal bool keepOnLoad;
        internal bool isAssetRoot;
        /// <summary>
        /// This stub accepts any string as a tag, and CompareTag and the tag searches just compare
        /// strings. Unity throws or logs an error for a tag that is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public bool IsAsset => transform.root.gameObject.isAssetRoot;
        /// As in the engine version the game was written for, each object's activity is its own:
        /// SetActiveRecursively switches a whole tree, and a parent's flag does not hide its children.
        public bool activeInHierarchy => selfActive && !destroyed;
        /// The object's own flag, as the engine's older API had it (the parents are not asked).
        public bool active { get => selfActive; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Host.Refresh(this);
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in transform.SelfAndDescendants()) t.gameObject.selfActive = state;
            Host.Refresh(this);
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            Serializer.Init(c);
            components.Add(c);
            Host.Refresh(this);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && c);
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault(c => (Object)(object)c);
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
        public Component GetComponentInChildren(Type t)
        {
            foreach (Transform tr in transform.SelfAndDescendants())
                if (tr == transform || tr.gameObject.activeInHierarchy)
                {
                    Component c = tr.gameObject.GetComponent(t);
                    if (c) return c;
                }
            return null;
        }
        public T GetComponentInChildren<T>() where T : class => GetComponentInChildren(typeof(T)) as T;
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class =>
            transform.SelfAndDescendants().Where(tr => includeInactive || tr.gameObject.activeInHierarchy)
                .SelectMany(tr => tr.gameObject.components.OfType<T>()).ToArray();
        public bool CompareTag(string t) => tag == t;

        public void SendMessage(string methodName) => Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, true, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = transform; t != null; t = t.parent)
                any |= Messages.Send(t.gameObject, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (Transform t in transform.SelfAndDescendants().ToList())
                any |= Messages.Send(t.gameObject, methodName, parameter, parameter != null, SendMessageOptions.DontRequireReceiver);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        /// <summary>
        /// This compares the whole name, so a name containing '/' matches only an object literally
        /// named that way. Unity's GameObject.Find reads '/' as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.LiveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Host.LiveObjects().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.LiveObjects().Where(g => g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject?.name ?? base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() where T : class => gameObject.GetComponents<T>();
        public Component GetComponentInChildren(Type t) => gameObject.GetComponentInChildren(t);
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(methodName, value, options);
        public Rigidbody rigidbody => gameObject.rigidbody;
        public Collider collider => gameObject.collider;
        public Renderer renderer => gameObject.renderer;
        public Animation animation => gameObject.animation;
        public ParticleSystem particleSystem => gameObject.particleSystem;

        // Engine-side state of a script.
        internal bool awoken, started, live;
        internal virtual bool IsEnabled => true;
        /// Built-in components advance their own state once a frame.
        internal virtual void EngineTick(float dt) { }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; if (gameObject != null) Host.Refresh(gameObject); }
        }
        internal override bool IsEnabled => enabledFlag;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal int readyFrame;
        internal float readyTime = float.NegativeInfinity;
        internal bool atEndOfFrame;
        internal Coroutine waitFor;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Host.Invocation> invokes = new List<Host.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = Messages.Call(this, m, value);
            return r is IEnumerator e ? Host.StartCoroutine(this, e, methodName) : null;
        }
        /// Stops the coroutines started with this name (as the engine does, only those started by name).
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }
        public void Invoke(string methodName, float time) => invokes.Add(new Host.Invocation { name = methodName, time = Time.time + time });
        public void CancelInvoke() => invokes.Clear();
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        Quaternion rotationValue = Quaternion.identity;
        /// Kept normalized, as the engine does with a rotation it is handed.
        public Quaternion localRotation
        {
            get => rotationValue;
            set
            {
                float m = (float)Math.Sqrt(Quaternion.Dot(value, value));
                rotationValue = m > 1e-6f ? new Quaternion(value.x / m, value.y / m, value.z / m, value.w / m) : Quaternion.identity;
            }
        }
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (value == parentTransform) return;
                if (value != null && value.IsChildOf(this)) { Debug.LogError("Cannot parent " + name + " under itself"); return; }
                Vector3 p = position; Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p; rotation = r;
                Host.Refresh(gameObject);
            }
        }
        public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
        }

        /// A child by name, or a path of names separated by '/'.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTransform) if (t == p) return true; return false; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// This stub ignores the required type, so AddComponent adds only the component asked for.
    /// Unity also adds the components that a script's RequireComponent names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
