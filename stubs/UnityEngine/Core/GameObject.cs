// Stand-in for Unity's GameObject: components, activation (Awake/OnEnable/OnDisable in Unity's order),
// tags and layers, Find, SendMessage, and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveNotified;     // the activeInHierarchy state last acted on
        internal int m_SceneHandle;
        internal bool m_IsPrefabAsset;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool prefabAsset)
        {
            this.name = name;
            m_IsPrefabAsset = prefabAsset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!prefabAsset)
            {
                m_SceneHandle = SceneManagement.SceneManager.activeHandle;
                PlayerLoop.Register(this);
                m_ActiveNotified = true;
            }
        }

        /// <summary>A prefab asset: not in any scene, gets no messages, is not found; Instantiate makes live copies.</summary>
        internal static GameObject CreatePrefabAsset(string name)
        {
            return new GameObject(name, true);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here, while Unity throws when the tag is not defined in its
            // tag list.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsPrefabAsset || m_Destroyed)
                    return false;
                Transform p = m_Transform.parent;
                return m_ActiveSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(RootObject().m_SceneHandle); }
        }

        internal GameObject RootObject()
        {
            return m_Transform.root.gameObject;
        }

        internal void MoveToScene(int handle)
        {
            m_SceneHandle = handle;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            PlayerLoop.RefreshActivation(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null || (required.m_Type0 != typeof(Transform) && typeof(Transform).IsAssignableFrom(required.m_Type0) && !required.m_Type0.IsInstanceOfType(m_Transform)))
                    AddComponent(required.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            InstanceCloner.FillSerializedDefaults(c, 0);
            if (c is Transform)
            {
                ReplaceTransform((Transform)c);
                return c;
            }
            AttachComponent(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        // A RectTransform added to a GameObject takes the place of its Transform, as in Unity.
        internal void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.m_GameObject = this;
            t.CopyPlacementFrom(old);
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.m_IsPrefabAsset)
                return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null))
                    return c;
            }
            return default(T);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.m_Destroyed)
                    received |= Messages.Invoke(b, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            bool isPath = name.Contains("/");
            string path = name.TrimStart('/');
            foreach (GameObject go in PlayerLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (!isPath)
                {
                    if (go.name == name)
                        return go;
                }
                else if (go.transform.parent == null)
                {
                    string first = path.Split('/')[0];
                    if (go.name != first)
                        continue;
                    if (first.Length == path.Length)
                        return go;
                    Transform t = go.transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
            }
            return null;
        }
    }

    /// <summary>Calls a method by name on a MonoBehaviour, as Unity's messages do (private methods too).</summary>
    internal static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (s_Cache.TryGetValue(key, out found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            found = list.ToArray();
            s_Cache[key] = found;
            return found;
        }

        /// <summary>Invokes the method if the behaviour has one that takes no argument or the value's type.</summary>
        internal static bool Invoke(Object target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            MethodInfo pick = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 && (value == null || pick == null))
                    pick = m;
                else if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
                    pick = m;
                else if (ps.Length == 1 && value == null && pick == null && !ps[0].ParameterType.IsValueType)
                    pick = m;
            }
            if (pick == null)
                return false;
            object[] args = pick.GetParameters().Length == 1 ? new object[] { value } : new object[0];
            object result;
            try
            {
                result = pick.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.ReportException(e.InnerException);
                return true;
            }
            System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
            if (routine != null && target is MonoBehaviour)
                ((MonoBehaviour)target).StartCoroutine(routine);
            return true;
        }
    }
}
