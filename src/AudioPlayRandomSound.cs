/*
 * Plays the Arcade or Arena commentator callout through AudioCalloutManager's singleton, which
 * must already exist.
 */
using UnityEngine;

public class AudioPlayRandomSound : MonoBehaviour
{
    public void ArcadeModeSound()
    {
        AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Game Mode/Arcade Callout");
    }
    
    public void ArenaModeSound()
    {
        AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Game Mode/Arena Callout");
    }
}
