// Stand-in for Unity's Gradient (UnityEngine): colour keys and alpha keys blended linearly (white opaque by default).
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { SetKeys(value, m_AlphaKeys); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { SetKeys(m_ColorKeys, value); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = colorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])colorKeys.Clone();
            m_AlphaKeys = alphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
            Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck != null && ck.Length > 0)
            {
                int i = 0;
                while (i < ck.Length && ck[i].time < time)
                    i++;
                if (i == 0) c = ck[0].color;
                else if (i == ck.Length) c = ck[ck.Length - 1].color;
                else c = Color.Lerp(ck[i - 1].color, ck[i].color, Fraction(ck[i - 1].time, ck[i].time, time));
            }
            float alpha = 1f;
            GradientAlphaKey[] ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                int i = 0;
                while (i < ak.Length && ak[i].time < time)
                    i++;
                if (i == 0) alpha = ak[0].alpha;
                else if (i == ak.Length) alpha = ak[ak.Length - 1].alpha;
                else alpha = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, Fraction(ak[i - 1].time, ak[i].time, time));
            }
            c.a = alpha;
            return c;
        }

        static float Fraction(float from, float to, float t)
        {
            return to > from ? (t - from) / (to - from) : 1f;
        }
    }
}
