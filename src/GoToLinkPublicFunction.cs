/*
 * Opens the address in URL through Application.OpenURL when called.
 */
using UnityEngine;

public class GoToLinkPublicFunction : MonoBehaviour
{
    public string URL = "http://studio.example/";

    public void GoToLink()
    {
        Application.OpenURL(URL);
    }
}
