/*
 * Adds a platform label to the Text on this object and logs a warning with how to switch build
 * targets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Text_Platform : MonoBehaviour {

    Text m_Text;
    
    void Awake()
    {
        m_Text = GetComponent<Text>();
        // Appends, so any text set in the scene stays in front of the label.
        m_Text.text += "UNITY_STANDALONE";

        Debug.LogWarning("Running a UNITY_STANDALONE build!  To change, go to Player Settings -> Scripting Define Symbols and add ARCADE_MACHINE.");
    }
	
}
