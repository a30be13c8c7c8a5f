// Stand-in for Standard Assets' UnityStandardAssets.ImageEffects.Blur: a camera effect that only holds its settings (no rendering).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public Shader blurShader;
    }
}
