// Stand-in for Unity: the base of every engine object, with Unity's "fake null" for destroyed objects, Instantiate, Destroy and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        int m_InstanceID = ++s_NextInstanceID;
        string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>
        /// The name of the object; a component shares its GameObject's name.
        /// </summary>
        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, (Object)other);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        /// <summary>
        /// True while the object exists: a destroyed object is false, like a null reference.
        /// </summary>
        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        internal static bool IsAlive(Object obj)
        {
            return (object)obj != null && !obj.m_Destroyed;
        }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = !IsAlive(lhs);
            bool rhsNull = !IsAlive(rhs);
            if (lhsNull || rhsNull)
            {
                return lhsNull && rhsNull;
            }
            return ReferenceEquals(lhs, rhs);
        }

        /// <summary>
        /// Clones the object; a GameObject or a component's GameObject is cloned with its children and
        /// components, and the clone of the given object is returned.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        /// <summary>
        /// Destroys the object at the end of the frame, or t seconds (scaled time) from now.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsAlive(obj))
            {
                Host.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj, float t = 0f)
        {
            Destroy(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset, logging an
        /// error, unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            DestroyNow(obj);
        }

        /// <summary>
        /// Keeps the object's root GameObject, with its children, through level loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (IsAlive(go))
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindAll(type, false);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// The live objects of the type on GameObjects active in the hierarchy, in an array of that exact type.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return FindAll(type, false);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        internal static Object[] FindAll(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            // Only GameObjects and their components are searched, so an object of another type,
            // such as a ScriptableObject, is never found here, while Unity's Find functions return
            // loaded objects of any such type.
            foreach (GameObject go in GameObject.s_All)
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy go to the behaviours, a GameObject takes its children with it.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                SendDestroyMessages(c);
                c.m_Destroyed = true;
                if ((object)c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.RemoveAll(x => ReferenceEquals(x, c));
                }
                MonoBehaviour.s_All.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    SendDestroyMessages(c);
                }
            }
            Transform parent = root.transform.m_Parent;
            if ((object)parent != null)
            {
                parent.m_Children.Remove(root.transform);
                root.transform.m_Parent = null;
            }
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            GameObject.s_All.RemoveAll(go => go.m_Destroyed);
            MonoBehaviour.s_All.RemoveAll(b => b.m_Destroyed);
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        static void SendDestroyMessages(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if ((object)b == null || b.m_Destroyed)
            {
                return;
            }
            if (b.m_Awoken)
            {
                if (b.m_Enabled && b.gameObject.activeInHierarchy)
                {
                    Messages.Send(b, "OnDisable");
                }
                Messages.Send(b, "OnDestroy");
            }
            Coroutine.StopAll(b);
        }

        static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if ((object)source == null)
            {
                // A shallow copy: arrays, lists and class instances in the fields are shared with
                // the original, whereas Unity's Instantiate gives such an object its own copy of
                // its serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_InstanceID = ++s_NextInstanceID;
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject clone = CloneTree(source, null, map, sources);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            t.m_LocalPosition = setPose ? position : source.transform.position;
            t.m_LocalRotation = setPose ? rotation : source.transform.rotation;

            foreach (Component c in sources)
            {
                CopyFields(c, (Component)map[c], map);
            }
            foreach (Component c in sources)
            {
                ((Component)map[c]).AfterClone();
            }
            if (!Host.s_DeferAwake)
            {
                clone.AwakeTree();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject clone = new GameObject(source.name);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            Transform st = source.transform;
            Transform ct = clone.transform;
            map[st] = ct;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            if ((object)parent != null)
            {
                ct.m_Parent = parent;
                parent.m_Children.Add(ct);
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in st.m_Children)
            {
                CloneTree(child.gameObject, ct, map, sources);
            }
            return clone;
        }

        /// <summary>
        /// Copies every field declared below Behaviour/Component; references into the cloned hierarchy
        /// point at the clones, arrays and lists are new, [Serializable] classes are copied.
        /// </summary>
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                // Every instance field is copied, private and non-serialized ones included; Unity
                // copies only serialized fields, so in its clones the others keep the values the
                // constructor and field initializers set.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
                }
            }
            if (source is Behaviour)
            {
                ((Behaviour)target).m_Enabled = ((Behaviour)source).m_Enabled;
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                // A null stays null even for a field of a [Serializable] class type, where Unity's
                // clone would hold a new instance with default values.
                return null;
            }
            Object obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || depth > 7)
            {
                // A delegate is shared with the clone here, still bound to the original's targets;
                // Unity does not serialize delegates, so its clone keeps its own initial value.
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (!type.GetElementType().IsValueType && array.Rank == 1)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            // Any other reference, such as a Dictionary or an instance of a class without
            // [Serializable], is shared with the original; Unity does not copy such fields, so its
            // clone keeps its own initial value.
            return value;
        }
    }
}
