/*
 * Swaps the main texture of the object's shared material for a texture with the same name in the
 * current language's Resources texture folder, if one exists.
 */
using UnityEngine;

public class DRAVALIX_LanguageTexture : MonoBehaviour
{
    void Awake()
    {
        // 檢查有無掛 Material
        MeshRenderer MR = this.GetComponent<MeshRenderer>();
        MeshFilter MF = this.GetComponent<MeshFilter>();
        if (MR != null && MF != null && this.gameObject.GetComponent<Renderer>().sharedMaterial != null && this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture != null)
        {
            // if Need Load Texture According Language
			string resourcePath = GlobalSetting.GetLangPath("Textures");
            string textureName = this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture.name;
            Texture2D texture = Resources.Load(resourcePath + textureName, typeof(Texture2D)) as Texture2D;
            if (texture != null)
            {
                // Changing sharedMaterial alters the material itself, so every renderer that uses
                // this material shows the new texture.
                this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
            }
        }
    }

    void Start()
    {
    }
	
	void OnDestroy()
	{
	    // Frees assets, such as the replaced texture, that nothing references any more.
	    Resources.UnloadUnusedAssets();
	}
}
