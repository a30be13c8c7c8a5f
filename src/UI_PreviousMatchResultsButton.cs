/*
 * Each time it is enabled, the button on the same object is made clickable only if the last match
 * has ended.
 */
using UnityEngine;
using ArrowHeads;
using UnityEngine.UI;

public class UI_PreviousMatchResultsButton : MonoBehaviour
{
    private Button m_Button;

    void OnEnable()
    {
        m_Button = GetComponent<Button>();
        m_Button.interactable = StatsManager.instance.matchEnded;
    }
}
