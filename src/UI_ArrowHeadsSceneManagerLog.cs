using UnityEngine;
using UnityEngine.UI;

public class UI_ArrowHeadsSceneManagerLog: MonoBehaviour // NOTE: Do not put a period in a class name
{
    private Text m_Text;

    void Awake()
    {
        // Needs a Text on this GameObject; without one, Update throws every frame.
        m_Text = GetComponent<Text> ();
    }

    void Update()
    {
        // Null check keeps the previous text on screen until the manager has logged something.
        if (ArrowHeadsSceneManager.latestLogMessage != null) {
            m_Text.text = ArrowHeadsSceneManager.latestLogMessage;
        }
    }
}
