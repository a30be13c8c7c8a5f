// Stand-in for Unity's Material (UnityEngine): a shader and named colour, float, vector and texture
// properties (main texture "_MainTex" with its scale); draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader m_Shader;
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        Material() { name = ""; }

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
        }

        /// <summary>A copy of the source material's shader and properties.</summary>
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
        }

        /// <summary>
        /// Always uses the "_MainTex" slot, whereas Unity uses the shader's main texture property,
        /// which is "_MainTex" only by default.
        /// </summary>
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Vector2 mainTextureScale
        {
            get { Vector2 s; return m_Scales.TryGetValue("_MainTex", out s) ? s : Vector2.one; }
            set { m_Scales["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
    }
}
