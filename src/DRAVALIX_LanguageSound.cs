/*
 * Swaps the object's audio clip for a clip with the same name in the current language's Resources
 * sound folder, if one exists.
 */
using UnityEngine;

public class DRAVALIX_LanguageSound : MonoBehaviour
{
    void Awake()
    {
        // 取得AudioSource元件
        AudioSource AS = this.GetComponent<AudioSource>();

        // 檢查AudioSource元件有包含聲音擋
        if (AS != null)
        {
            // if Need Load Sound According Language
			string resourcePath = GlobalSetting.GetLangPath("Sounds");
			string AudioName = AS.clip.name;
            // resourcePath is joined directly to the clip name. When no clip is found, the
            // original stays.
            AudioClip ac = (AudioClip)Resources.Load((resourcePath + AudioName), typeof(AudioClip));
            if (ac != null)
            {
                AS.clip = ac;
            }
        }
    }

    void Start()
    {
    }
	
	void OnDestroy()
	{
	    Resources.UnloadUnusedAssets();
	}
}
