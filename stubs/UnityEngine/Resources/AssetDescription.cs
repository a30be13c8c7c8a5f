// Part of the Resources stand-in (no Unity counterpart): turns the JSON description of a prefab or asset in
// Assets/Resources into objects. Format (README): a prefab is
//   { "name", "active", "tag", "layer", "position", "rotation" (euler), "scale",
//     "components": [ { "type": "TypeName", "fields": { "member": value } } ], "children": [ ...objects ] }
// an asset is { "scriptableObject": "TypeName", "fields": {...} } or { "asset": "TypeName", "fields": {...} }.
// Values: numbers, strings, bools, enums by name, vectors/quaternions/colours as [x,y,z(,w)] (a 3-number
// quaternion is Euler angles), arrays and lists as arrays, nested serializable objects as objects,
// null, and references: { "resource": "Path" } (another asset, or a component of a prefab),
// { "path": "Child/Sub" } (an object of the same prefab; "" is the root; optional "component": "TypeName").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class AssetDescription
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        readonly string m_Source;
        GameObject m_Root;
        readonly List<KeyValuePair<object, JsonElement>> m_PendingFields = new List<KeyValuePair<object, JsonElement>>();

        AssetDescription(string source)
        {
            m_Source = source;
        }

        /// <summary>Reads the description; `defaultName` names the object when the JSON does not.</summary>
        internal static Object Build(string json, string defaultName, string source)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    AssetDescription d = new AssetDescription(source);
                    Object result = d.BuildAny(doc.RootElement, defaultName);
                    d.ApplyPendingFields();
                    return result;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: cannot read " + source + ": " + e.Message);
                return null;
            }
        }

        Object BuildAny(JsonElement e, string defaultName)
        {
            JsonElement typeName;
            if (e.TryGetProperty("scriptableObject", out typeName))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(RequireType(typeName.GetString()));
                so.name = StringOr(e, "name", defaultName);
                QueueFields(so, e);
                return so;
            }
            if (e.TryGetProperty("asset", out typeName))
            {
                Type t = RequireType(typeName.GetString());
                Object asset = (Object)Activator.CreateInstance(t, true);
                asset.name = StringOr(e, "name", defaultName);
                QueueFields(asset, e);
                return asset;
            }
            GameObject root = GameObject.CreatePrefabAsset(StringOr(e, "name", defaultName));
            m_Root = root;
            BuildObject(root, e);
            return root;
        }

        void BuildObject(GameObject go, JsonElement e)
        {
            JsonElement v;
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v))
                go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type t = RequireType(c.GetProperty("type").GetString());
                    Component comp = typeof(Transform).IsAssignableFrom(t) && go.transform.GetType() == t ? go.transform : go.AddComponent(t);
                    QueueFields(comp, c);
                }
            }
            Transform tr = go.transform;
            if (e.TryGetProperty("position", out v)) tr.localPosition = (Vector3)Convert(v, typeof(Vector3));
            if (e.TryGetProperty("rotation", out v)) tr.localRotation = (Quaternion)Convert(v, typeof(Quaternion));
            if (e.TryGetProperty("scale", out v)) tr.localScale = (Vector3)Convert(v, typeof(Vector3));
            if (e.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                {
                    GameObject c = GameObject.CreatePrefabAsset(StringOr(child, "name", "GameObject"));
                    c.transform.SetParent(tr, false);
                    BuildObject(c, child);
                }
            }
            if (e.TryGetProperty("active", out v) && !v.GetBoolean())
                go.SetActive(false);
        }

        /// <summary>Fields are set once the whole prefab exists, so that "path" references find their objects.</summary>
        void QueueFields(object target, JsonElement e)
        {
            JsonElement fields;
            if (e.TryGetProperty("fields", out fields))
                m_PendingFields.Add(new KeyValuePair<object, JsonElement>(target, fields.Clone()));
        }

        void ApplyPendingFields()
        {
            for (int i = 0; i < m_PendingFields.Count; i++)
                SetMembers(m_PendingFields[i].Key, m_PendingFields[i].Value);
        }

        /// <summary>Sets each named member: an instance field (of the type or a base type), else a settable property.</summary>
        void SetMembers(object target, JsonElement fields)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo field = FindField(type, p.Name);
                if (field != null)
                {
                    field.SetValue(target, Convert(p.Value, field.FieldType));
                    continue;
                }
                PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(target, Convert(p.Value, prop.PropertyType));
                    continue;
                }
                Debug.LogWarning("Resources: " + type.Name + " has no member '" + p.Name + "' (" + m_Source + ")");
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null && !f.IsInitOnly)
                    return f;
            }
            return null;
        }

        object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(v.GetDecimal(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t) || t.IsInterface)
                return Reference(v, t);
            if (t.IsArray && v.ValueKind == JsonValueKind.Array)
            {
                Type et = t.GetElementType();
                Array a = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                    a.SetValue(Convert(item, et), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array)
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (JsonElement item in v.EnumerateArray())
                    list.Add(Convert(item, et));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Array)
                return FromNumbers(v, t);
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = Activator.CreateInstance(t, true);
                SetMembers(o, v);
                return o;
            }
            throw new FormatException("cannot make a " + t.Name + " of " + v.GetRawText());
        }

        /// <summary>A struct written as numbers: the constructor taking that many numbers ([x,y,z] for Vector3,
        /// [r,g,b,a] for Color, ...); three numbers for a Quaternion are Euler angles.</summary>
        static object FromNumbers(JsonElement v, Type t)
        {
            int n = v.GetArrayLength();
            if (t == typeof(Quaternion) && n == 3)
                return Quaternion.Euler(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            foreach (ConstructorInfo ctor in t.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                if (ps.Length != n || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive && p.ParameterType != typeof(bool)))
                    continue;
                object[] args = new object[n];
                for (int i = 0; i < n; i++)
                    args[i] = System.Convert.ChangeType(v[i].GetDecimal(), ps[i].ParameterType, CultureInfo.InvariantCulture);
                return ctor.Invoke(args);
            }
            throw new FormatException("no " + t.Name + " takes " + n + " numbers");
        }

        /// <summary>A reference to an engine object: another resource, an object of this prefab, or an inline asset.</summary>
        object Reference(JsonElement v, Type t)
        {
            JsonElement x;
            if (v.ValueKind != JsonValueKind.Object)
                throw new FormatException("a reference is { \"resource\": ... } or { \"path\": ... }, not " + v.GetRawText());
            if (v.TryGetProperty("scriptableObject", out x) || v.TryGetProperty("asset", out x))
                return Fit(BuildNested(v), t);
            if (v.TryGetProperty("resource", out x))
            {
                Object loaded = Resources.Load(x.GetString());
                if (loaded == null)
                    Debug.LogWarning("Resources: " + m_Source + " refers to missing resource '" + x.GetString() + "'");
                return Fit(loaded, t);
            }
            if (v.TryGetProperty("path", out x))
            {
                if (m_Root == null)
                    throw new FormatException("\"path\" references work only inside a prefab");
                string path = x.GetString();
                Transform found = path.Length == 0 || path == "." ? m_Root.transform : m_Root.transform.Find(path);
                if (found == null)
                    throw new FormatException("no object '" + path + "' in the prefab");
                JsonElement comp;
                if (v.TryGetProperty("component", out comp))
                    return Fit(found.gameObject.GetComponent(RequireType(comp.GetString())), t);
                return Fit(found.gameObject, t);
            }
            throw new FormatException("unknown reference " + v.GetRawText());
        }

        Object BuildNested(JsonElement v)
        {
            GameObject root = m_Root;
            Object o = BuildAny(v, "");
            m_Root = root;
            return o;
        }

        /// <summary>The object as the wanted type: itself, or for a GameObject its transform or component of that type.</summary>
        internal static object Fit(Object o, Type t)
        {
            if (o == null)
                return null;
            if (t.IsInstanceOfType(o))
                return o;
            GameObject go = o as GameObject;
            if (go == null && o is Component)
                go = ((Component)o).gameObject;
            if (go != null && (t.IsInterface || typeof(Component).IsAssignableFrom(t)))
                return go.GetComponent(t);
            return null;
        }

        static string StringOr(JsonElement e, string name, string fallback)
        {
            JsonElement v;
            return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : fallback;
        }

        /// <summary>A type by full name, else by short name, else as UnityEngine.Name, in every loaded assembly.</summary>
        internal static Type RequireType(string name)
        {
            Type found;
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out found))
                    return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                found = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
                if (found != null)
                    break;
            }
            if (found == null)
            {
                foreach (Assembly a in assemblies)
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
                    found = Array.Find(types, x => x.Name == name);
                    if (found != null)
                        break;
                }
            }
            if (found == null)
                throw new TypeLoadException("no type named '" + name + "'");
            lock (s_Types)
                s_Types[name] = found;
            return found;
        }
    }
}
