/*
 * Assigns the material at a given index to a renderer, ignoring indices past the array's end.
 */
using UnityEngine;

public class MaterialSwapper : MonoBehaviour
{
	public Renderer targetRenderer;
	public Material[] potentialMaterials;

	public void SetMaterial(int index)
	{
		if(targetRenderer != null && potentialMaterials.Length > index)
		{
			targetRenderer.material = potentialMaterials[index];
		}
	}
} //class MaterialSwapper
