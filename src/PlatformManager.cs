/*
 * Keeps four local player profiles and creates a SteamManager at startup. It fills the profile
 * names from the Steam persona once Steam initializes. After four seconds it quits if Steam is not
 * initialized or the account is not subscribed to the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
	public static PlatformManager instance;
	public Dictionary<int, PlatformPlayerProfile> PlayerProfiles = new Dictionary<int, PlatformPlayerProfile>(4);

	private void Start()
	{
		// Called by name, so renaming AchievementTest breaks this without a compile error.
		Invoke("AchievementTest", 5.0f);
	}

	public void AchievementTest()
	{
	}

	private void Awake()
	{
		// A second instance only logs an error; instance keeps pointing at the first.
		if(instance == null)
			instance = this;
		else
			Debug.LogError("Already an instance of PlatformManager!", this);

		for(int i = 0; i < 4; i++)
		{
			PlatformPlayerProfile profile = new PlatformPlayerProfile();

			switch(i)
			{
				case 0:
					profile.m_Name = string.Empty;
					break;

				case 1:
					profile.m_Name = string.Empty;
					break;

				case 2:
					profile.m_Name = string.Empty;
					break;

				case 3:
					profile.m_Name = string.Empty;
					break;
			}

			PlayerProfiles.Add(i, profile);
		}

		//Make Steam Manager
		GameObject steamObject = new GameObject();
		steamObject.name = "_SteamManager";
		steamObject.AddComponent<SteamManager>();
		StartCoroutine(GetLocalSteamAccountName());
		StartCoroutine(DRMCheck());
	}

	private IEnumerator GetLocalSteamAccountName()
	{
		// If Steam never initializes this never resumes and the names stay empty.
		yield return new WaitUntil(() => SteamManager.Initialized);

		for(int i = 0; i < PlayerProfiles.Count; i++)
		{
			// Slot 0 gets the plain persona name; the others append their slot number, e.g. "
			// (2)".
			if(i == 0)
				PlayerProfiles[i].m_Name = Steamworks.SteamFriends.GetPersonaName();
			else
				PlayerProfiles[i].m_Name = Steamworks.SteamFriends.GetPersonaName() + " (" + i + ")";
		}
	}

	private IEnumerator DRMCheck()
	{
		yield return new WaitForSeconds(4);

		if(SteamManager.Initialized)
		{
			if(!Steamworks.SteamApps.BIsSubscribed())
			{
				Debug.Log("I do not own a licence for Arrow Heads...Quitting application.");
				Application.Quit();
			}
		}
		else
		{
			Debug.Log("SteamManager did not initialize, perhaps Steam is not running?  Quitting application.");
			Application.Quit();
		}
	}
} //class PlatformManager

public class PlatformPlayerProfile
{
	public string m_Name;
	public Texture2D m_Picture;
}
