/*
 * Opens external social media pages in the system browser from UI button events.
 */
using UnityEngine;

public class SocialMediaLinks : MonoBehaviour {

	public void OpenFacebookPage()
	{
		Application.OpenURL ("https://facebook.com/examplegamestudio");
	}
	public void OpenTwitter()
	{
		Application.OpenURL ("https://twitter.com/ExampleGameStudio");
	}
}
