using UnityEngine;

/// <summary>
/// One group of renderers whose material a PlayerDependantMaterialSwapper changes together.
/// </summary>
[System.Serializable]
public struct MaterialSwapDefinition
{
    public Renderer[] targetRenderers;
}
