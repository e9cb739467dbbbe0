// Stand-in for Unity: GameObject, a named, tagged, layered holder of components in the transform hierarchy, with activation and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>
        /// Every GameObject not yet destroyed, in creation order.
        /// </summary>
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        Transform m_Transform;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            s_All.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity accepts only layers 0 to 31 and
        /// logs an error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept as the tag in this stub, while Unity throws when it is set to a tag
        /// that is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>
        /// Active itself and all its parents.
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Activates or deactivates the object; its behaviours get Awake/OnEnable or OnDisable, and lose
        /// their coroutines when deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            ActiveChanged(wasActive);
        }

        internal void ActiveChanged(bool wasActive)
        {
            bool now = activeInHierarchy;
            if (now != wasActive)
            {
                Propagate(now);
            }
        }

        void Propagate(bool active)
        {
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (activeInHierarchy != active)
                {
                    return;
                }
                if ((object)b != null && !b.m_Destroyed)
                {
                    if (active)
                    {
                        b.Activated();
                    }
                    else
                    {
                        b.Deactivated();
                    }
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.Propagate(active);
                }
            }
        }

        /// <summary>
        /// Awake (and OnEnable) for the behaviours in this hierarchy that are active and not yet awake.
        /// </summary>
        internal void AwakeTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b != null && !b.m_Awoken && !b.m_Destroyed && activeInHierarchy)
                {
                    b.DoAwake();
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            if (component is MonoBehaviour)
            {
                MonoBehaviour.s_All.Add((MonoBehaviour)component);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds a new component (and the components its RequireComponent names), its serialized class
        /// fields made; a behaviour on an active object gets Awake and OnEnable at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (t != null && (object)GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            CreateSerializedFields(component, 0);
            Attach(component);
            MonoBehaviour b = component as MonoBehaviour;
            if ((object)b != null && !Host.s_DeferAwake && activeInHierarchy)
            {
                b.DoAwake();
            }
            return component;
        }

        /// <summary>
        /// Fills the null public fields of [Serializable] class types with new objects, and theirs in
        /// turn (to Unity's depth of 7), as the engine's serializer does: such a field is never null.
        /// </summary>
        static void CreateSerializedFields(object target, int depth)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                // Generic types such as List<T> are skipped, so a null List field stays null in
                // this stub, where Unity's serializer gives an empty list; private fields marked
                // [SerializeField] are not filled here either.
                if (depth < 7 && (f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) == 0 && f.GetValue(target) == null
                    && type.IsClass && !type.IsAbstract && !type.IsGenericType && !typeof(Object).IsAssignableFrom(type)
                    && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
                {
                    object value = Activator.CreateInstance(type, true);
                    CreateSerializedFields(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            return (Component[])ToArray(type, typeof(Component), GetAll(type, false, true));
        }

        public T[] GetComponents<T>()
        {
            return (T[])ToArray(typeof(T), typeof(T), GetAll(typeof(T), false, true));
        }

        /// <summary>
        /// The first component of the type on this object or a descendant (depth first), on active objects
        /// unless includeInactive.
        /// </summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = GetAll(type, includeInactive, false);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return (T[])ToArray(typeof(T), typeof(T), GetAll(typeof(T), includeInactive, false));
        }

        List<Component> GetAll(Type type, bool includeInactive, bool selfOnly)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, selfOnly, found);
            return found;
        }

        void Collect(Type type, bool includeInactive, bool selfOnly, List<Component> found)
        {
            if (selfOnly || includeInactive || activeInHierarchy)
            {
                foreach (Component c in m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            if (!selfOnly)
            {
                foreach (Transform child in m_Transform.m_Children)
                {
                    child.gameObject.Collect(type, includeInactive, false, found);
                }
            }
        }

        /// <summary>
        /// An array of the exact component type, so callers can cast it (`as Renderer[]`).
        /// </summary>
        static object ToArray(Type type, Type fallback, List<Component> found)
        {
            Array result = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : fallback, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return result;
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            SendMessage(methodName, value, true, options);
        }

        /// <summary>
        /// Calls the method, whatever its access level, on every behaviour of this active object that has it
        /// (with the value, or without a parameter); an IEnumerator result runs as a coroutine.
        /// </summary>
        void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_Components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if ((object)b == null || b.m_Destroyed)
                    {
                        continue;
                    }
                    System.Reflection.MethodInfo method = Messages.Find(b.GetType(), methodName, value, hasValue);
                    if (method != null)
                    {
                        received = true;
                        IEnumerator routine = Messages.Invoke(b, method, value) as IEnumerator;
                        if (routine != null)
                        {
                            Coroutine.Start(b, routine, methodName);
                        }
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The first active GameObject with the name, or with the path ("Parent/Child", "/Root/Child").
        /// </summary>
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in s_All)
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && (object)go.transform.m_Parent != null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform found = go.transform.Find(parts[1]);
                if ((object)found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that was never defined gives null here (or an empty array from
        /// FindGameObjectsWithTag), unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_All.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
