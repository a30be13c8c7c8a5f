// Stand-in for Unity's Shader (UnityEngine): only a name; Find gives the one shader object of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            Shader s;
            if (!s_Found.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                s_Found[name] = s;
            }
            return s;
        }

        internal static void Reset() { s_Found.Clear(); }
    }
}
