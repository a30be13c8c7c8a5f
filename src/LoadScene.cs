using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene when a state is entered or exited.
/// </summary>
public class LoadScene : StateMachineBehaviour
{
    /// <summary>
    /// Only one callback loads the scene, so a state triggers a single load, either on entry or on
    /// exit.
    /// </summary>
    public enum OnState { Enter, Exit }
    public OnState onState;

    public string sceneName;
    /// <summary>
    /// Passed through to the scene manager together with the loading-screen flag.
    /// </summary>
    public bool animatorWaitForSceneActivated;
    public bool loadingScreen;

    /// <param name="animator">Animator.</param>
    /// <param name="stateInfo">State info.</param>
    /// <param name="layerIndex">Layer index.</param>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onState == OnState.Enter)
        {
            // The scene is named by string, so renaming a scene means updating this field on every
            // state that uses it.
            ArrowHeadsSceneManager.LoadScene(sceneName, animatorWaitForSceneActivated, loadingScreen);
        }
    }

    /// <param name="animator">Animator.</param>
    /// <param name="stateInfo">State info.</param>
    /// <param name="layerIndex">Layer index.</param>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onState == OnState.Exit)
        {
            ArrowHeadsSceneManager.LoadScene(sceneName, animatorWaitForSceneActivated, loadingScreen);
        }
    }
}
