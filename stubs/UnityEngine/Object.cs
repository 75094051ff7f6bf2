// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, Collider, BoxCollider) and its message calls. Not Unity's code: only the
// members the game's scripts call, behaving as Unity documents them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        string m_strName = string.Empty;
        internal bool m_bDestroyed;

        public virtual string name { get { return m_strName; } set { m_strName = value; } }

        /// <summary>False when null or destroyed, as Unity's objects compare.</summary>
        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.m_bDestroyed; }

        public static Object Instantiate(Object original)
        {
            GameObject obj = original as GameObject;
            if (obj == null && original is Component) obj = ((Component)original).gameObject;
            // Only a GameObject or a Component is accepted here; Unity's Instantiate also copies
            // other objects, such as ScriptableObjects and materials.
            if (obj == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            GameObject copy = Layout.Build(obj.m_layout, false);
            if (original is Component) return copy.GetComponent(original.GetType());
            return copy;
        }

        public static void Destroy(Object obj) { Player.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            if (go != null) go.m_bKeep = true;
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bAsset;
        internal bool m_bKeep;
        internal LitJson.JsonData m_layout;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_bAsset = asset;
            m_transform = new Transform();
            Attach(m_transform);
            if (!asset) Player.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_bActive; } }
        public bool activeInHierarchy
        {
            get { return m_bActive && !m_bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag, whereas Unity's SetActive also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) { m_bActive = value; }

        internal Component Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = Attach((Component)Activator.CreateInstance(type, true));
            // Awake runs at once even when the object is inactive, and OnEnable is never called.
            // Unity calls Awake and OnEnable on an added component only while its object is
            // active.
            if (!m_bAsset) Message.Call(component, "Awake", null);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_bDestroyed);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject obj, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !obj.activeInHierarchy) return;
            found.AddRange(obj.m_components.OfType<T>());
            foreach (Transform child in obj.transform.m_children) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Message.Require(Message.Send(this, methodName, value), methodName, options, this);
        }

        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            Message.Require(Broadcast(this, methodName, value), methodName, options, this);
        }

        static int Broadcast(GameObject obj, string methodName, object value)
        {
            int count = Message.Send(obj, methodName, value);
            foreach (Transform child in obj.transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy) count += Broadcast(child.gameObject, methodName, value);
            }
            return count;
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            int count = 0;
            for (Transform t = transform; t != null; t = t.parent) count += Message.Send(t.gameObject, methodName, value);
            Message.Require(count, methodName, options, this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public Collider collider { get { return m_gameObject.GetComponent<Collider>(); } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value) { m_gameObject.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub, whereas setting Unity's enabled also calls OnEnable or
        /// OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bStarted;

        /// <summary>Calls the method of that name after the given seconds, from the player loop.</summary>
        public void Invoke(string methodName, float time) { Player.Invoke(this, methodName, time); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
            }
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray()) child.parent = null;
        }

        /// <summary>The child at a slash-separated path of names, or null.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                t = t.m_children.FirstOrDefault(c => c.name == part && !c.m_bDestroyed && !c.gameObject.m_bDestroyed);
                if (t == null) return null;
            }
            return t;
        }
    }

    /// <summary>Unity's message dispatch: a method of that name, public or not, on enabled behaviours.</summary>
    internal static class Message
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string methodName)
        {
            lock (s_methods)
            {
                MethodInfo method;
                if (s_methods.TryGetValue((type, methodName), out method)) return method;
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                              .Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
                              .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                s_methods[(type, methodName)] = method;
                return method;
            }
        }

        /// <summary>Calls the method on the component; false when it has none.</summary>
        internal static bool Call(Component component, string methodName, object value)
        {
            MethodInfo method = Find(component.GetType(), methodName);
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            try
            {
                if (parameters.Length == 0) method.Invoke(component, null);
                else if (value == null || parameters[0].ParameterType.IsInstanceOfType(value)) method.Invoke(component, new[] { value });
                else Debug.LogError("Failed to call function " + methodName + " of class " + component.GetType().Name + ": wrong parameter type");
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static int Send(GameObject obj, string methodName, object value)
        {
            if (!obj.activeInHierarchy) return 0;
            int count = 0;
            foreach (Component c in obj.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                // Disabled behaviours are skipped here, whereas Unity's SendMessage still reaches
                // disabled scripts on an active object.
                if (mb == null || !mb.enabled || mb.m_bDestroyed) continue;
                if (Call(mb, methodName, value)) count++;
            }
            return count;
        }

        internal static void Require(int count, string methodName, SendMessageOptions options, GameObject obj)
        {
            if (count == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + obj.name + ")");
        }
    }
}
