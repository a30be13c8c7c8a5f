// Part of the engine stand-in: Instantiate's deep copy. Game scripts copy their serialized fields (public or
// [SerializeField], of the kinds Unity serializes); the stand-ins' own components copy all their fields but
// [NonSerialized] ones. References to objects inside the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class InstanceCloner
    {
        static readonly object Skip = new object();
        static readonly Type[] s_CoreBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Dictionary<object, object> soMap = new Dictionary<object, object>(new RefComparer()) { { so, copy } };
                CopyFields(so, copy, soMap);
                FillSerializedDefaults(copy, 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;

            Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
            GameObject root = CloneStructure(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                Component from = pair.Key as Component;
                if (from != null)
                {
                    CopyFields(from, (Component)pair.Value, map);
                    FillSerializedDefaults(pair.Value, 0);
                }
            }
            root.name = source.name + "(Clone)";

            List<GameObject> all = new List<GameObject>();
            PlayerLoop.Collect(root.transform, all);
            int scene = parent != null ? parent.gameObject.RootObject().m_SceneHandle : SceneManagement.SceneManager.activeHandle;
            foreach (GameObject go in all)
            {
                go.m_IsPrefabAsset = false;
                go.m_SceneHandle = scene;
                PlayerLoop.Register(go);
            }
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (!position.HasValue && worldSpace)
                {
                    Vector3 p = source.transform.position;
                    Quaternion r = source.transform.rotation;
                    rt.position = p;
                    rt.rotation = r;
                }
            }
            if (position.HasValue)
                rt.position = position.Value;
            if (rotation.HasValue)
                rt.rotation = rotation.Value;
            PlayerLoop.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneStructure(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            map[source] = copy;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed)
                    continue;
                if (c is Transform)
                {
                    if (c.GetType() != typeof(Transform))
                        copy.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType(), true));
                    copy.transform.localPosition = source.transform.localPosition;
                    copy.transform.localRotation = source.transform.localRotation;
                    copy.transform.localScale = source.transform.localScale;
                    map[c] = copy.transform;
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cc = CloneStructure(child.gameObject, map);
                cc.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(cc.transform);
            }
            return copy;
        }

        static bool IsStub(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            bool stub = IsStub(type);
            for (Type t = type; t != null && !s_CoreBases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Backing fields of auto-properties are skipped for game scripts even when
                    // marked [field: SerializeField], which Unity serializes, so those values are
                    // not copied here.
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false) && !stub)
                        continue;
                    if (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            Behaviour fb = from as Behaviour;
            if (fb != null)
                ((Behaviour)to).enabled = fb.enabled;
            bool stub = IsStub(from.GetType());
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (!stub && !Serializable(f.FieldType))
                    continue;
                object v = CopyValue(f.GetValue(from), map, stub, 0);
                if (v != Skip)
                    f.SetValue(to, v);
            }
        }

        static bool Serializable(Type t)
        {
            // Any struct counts as serializable here, while Unity serializes a struct of a game's
            // own only when it is marked [Serializable], so such fields are copied here but not by
            // Unity's Instantiate.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
                return true;
            // Only the element type is tested, so nested containers such as int[][] or List<int[]>
            // pass. Unity does not serialize nested arrays or lists, so its Instantiate leaves
            // them out, but this stub copies them.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>
        /// What Unity's serializer does for a new script: serialized fields left null get an empty string,
        /// an empty array or list, or a new instance of their [Serializable] class.
        /// </summary>
        internal static void FillSerializedDefaults(object obj, int depth)
        {
            if (IsStub(obj.GetType()) || depth > 7)
                return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || !Serializable(t) || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
                    continue;
                object made;
                if (t == typeof(string))
                    made = "";
                else if (t.IsArray)
                    made = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    made = Activator.CreateInstance(t, true);
                    FillSerializedDefaults(made, depth + 1);
                }
                else
                    continue;
                f.SetValue(obj, made);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool stub, int depth)
        {
            if (v == null)
                return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
                return v;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            if (v is Delegate || depth > 10)
                return Skip;
            Array array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e = CopyValue(array.GetValue(i), map, stub, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>) || t.GetGenericTypeDefinition() == typeof(Queue<>)))
            {
                if (!stub && t.GetGenericTypeDefinition() != typeof(List<>))
                    return Skip;
                return CopyCollection(v, t, map, stub, depth);
            }
            if (t.IsValueType)
            {
                if (IsStub(t) && !t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsValueType))
                    return v;
                object boxed = RuntimeHelpers.GetObjectValue(v);
                object copy = Activator.CreateInstance(t);
                CopyInto(boxed, copy, map, stub || IsStub(t), depth);
                return copy;
            }
            // The copy takes the value's runtime type, while Unity serializes by the field's
            // declared type. So a derived instance held in a base-typed field stays derived here
            // but comes back as the base type in Unity.
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Type))
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(t, true);
                }
                catch (MissingMethodException)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(t);
                }
                CopyInto(v, copy, map, stub || IsStub(t), depth);
                return copy;
            }
            return stub ? v : Skip;
        }

        static void CopyInto(object from, object to, Dictionary<object, object> map, bool stub, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (!stub && !Serializable(f.FieldType))
                    continue;
                object v = CopyValue(f.GetValue(from), map, stub, depth + 1);
                if (v != Skip)
                    f.SetValue(to, v);
            }
        }

        static object CopyCollection(object v, Type t, Dictionary<object, object> map, bool stub, int depth)
        {
            object copy = Activator.CreateInstance(t);
            if (t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary from = (IDictionary)v, to = (IDictionary)copy;
                foreach (DictionaryEntry e in from)
                {
                    object val = CopyValue(e.Value, map, stub, depth + 1);
                    to[CopyValue(e.Key, map, stub, depth + 1)] = val == Skip ? null : val;
                }
                return copy;
            }
            MethodInfo add = t.GetMethod(t.GetGenericTypeDefinition() == typeof(Queue<>) ? "Enqueue" : "Add");
            foreach (object e in (IEnumerable)v)
            {
                object item = CopyValue(e, map, stub, depth + 1);
                add.Invoke(copy, new[] { item == Skip ? null : item });
            }
            return copy;
        }

        sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
