/*
 * Each frame copies the names and pictures of PlatformManager's profiles into the UI arrays by
 * index, so both arrays need an entry per profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformProfilesDisplay : MonoBehaviour
{
	public Text[] NameDisplays;
	public RawImage[] PictureDisplays;

	void Awake()
	{
	}

	void Update()
	{
		UpdateDisplays();
	}

	void UpdateDisplays()
	{
		for(int i = 0; i < PlatformManager.instance.PlayerProfiles.Count; i++)
		{
			// Null values are skipped, leaving whatever the element already shows.
			if(PlatformManager.instance.PlayerProfiles[i].m_Name != null)
				NameDisplays[i].text = PlatformManager.instance.PlayerProfiles[i].m_Name;

			if(PlatformManager.instance.PlayerProfiles[i].m_Picture != null)
				PictureDisplays[i].texture = PlatformManager.instance.PlayerProfiles[i].m_Picture;
		}
	}
} //class PlatformProfilesDisplay
