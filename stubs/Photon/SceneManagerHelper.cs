// Stand-in for Photon PUN 1.x's SceneManagerHelper: the active scene's name.
using UnityEngine.SceneManagement;

public class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
