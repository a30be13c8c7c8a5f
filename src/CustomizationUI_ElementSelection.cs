using UnityEngine;

/// <summary>
/// The first level of a player's customization panel: the list of elements (skin, bow, arrow)
/// with the focused one highlighted.
/// </summary>
public class CustomizationUI_ElementSelection : MonoBehaviour
{
    public GameObject UIRootObject;

    /// <summary>One highlight per element, in CustomElement order.</summary>
    public GameObject[] elementHighlights;

    public void Activate()
    {
        UIRootObject.SetActive(true);
    }

    public void Deactivate()
    {
        UIRootObject.SetActive(false);
    }

    public void UpdateElementVisuals(CustomizationUI_PlayerPanel.CustomElement elementFocus)
    {
        if (elementHighlights == null)
            return;

        for (int i = 0; i < elementHighlights.Length; i++)
        {
            if (elementHighlights[i] != null)
                elementHighlights[i].SetActive(i == (int)elementFocus);
        }
    }
}
