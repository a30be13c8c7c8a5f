// Stand-in for Standard Assets' UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration: a camera
// effect that only holds its settings (no rendering).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float chromaticAberration = 0.2f;
    }
}
