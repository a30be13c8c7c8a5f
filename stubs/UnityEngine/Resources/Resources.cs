// Stand-in for Unity's Resources (UnityEngine): loads assets by name from Assets/Resources. A prefab or
// ScriptableObject asset is a JSON description (<name>.json, see AssetDescription); any other file found
// by name (art, sound) loads as a blank placeholder of the asked type. Loaded assets are kept by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_ResourcesPath;
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The folder the names are relative to; by default Assets/Resources beside Assets/StreamingAssets.</summary>
        internal static string resourcesPath
        {
            get { return s_ResourcesPath ?? Path.GetFullPath(Path.Combine(Application.streamingAssetsPath, "..", "Resources")); }
            set { s_ResourcesPath = value; }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>The asset at the path as the given type (a prefab answers for its root's components too); null when missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            Object asset;
            if (!s_Loaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = Read(key, systemTypeInstance);
                if (asset == null)
                    return null;
                s_Loaded[key] = asset;
            }
            return AssetDescription.Fit(asset, systemTypeInstance) as Object;
        }

        /// <summary>Every described asset in the folder and its subfolders that is (or, for a prefab, has) a T.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(resourcesPath, Normalize(path));
            if (!Directory.Exists(folder))
                return new T[0];
            List<T> found = new List<T>();
            string root = Path.GetFullPath(resourcesPath);
            foreach (string file in Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFullPath(file).Substring(root.Length).TrimStart(Path.DirectorySeparatorChar);
                name = name.Substring(0, name.Length - ".json".Length).Replace(Path.DirectorySeparatorChar, '/');
                T asset = Load(name, typeof(T)) as T;
                if (asset != null)
                    found.Add(asset);
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }

        /// <summary>Assets stay cached while anything may hold them; nothing is freed.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation done = new AsyncOperation();
            done.Complete();
            return done;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_ResourcesPath = null;
        }

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        static Object Read(string key, Type wanted)
        {
            string file = FindFile(key);
            if (file == null)
                return null;
            string name = key.Substring(key.LastIndexOf('/') + 1);
            if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                return AssetDescription.Build(File.ReadAllText(file), name, file);
            // Art and sound: a blank object of the asked type stands for the file.
            if (wanted.IsAbstract || !typeof(Object).IsAssignableFrom(wanted) || typeof(Component).IsAssignableFrom(wanted)
                || wanted == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(wanted))
                return null;
            Object blank = (Object)Activator.CreateInstance(wanted, true);
            blank.name = name;
            return blank;
        }

        /// <summary>The file for a resource name, its extension left out; a JSON description first. Names match
        /// without regard to case, as in Unity.</summary>
        static string FindFile(string key)
        {
            string dir = resourcesPath;
            string[] parts = key.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir))
                    return null;
                string sub = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (sub == null)
                    return null;
                dir = sub;
            }
            if (!Directory.Exists(dir))
                return null;
            string last = parts[parts.Length - 1];
            string[] files = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            return files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                ?? files.FirstOrDefault(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase));
        }
    }
}
