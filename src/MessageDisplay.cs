/*
 * A message panel that, on Awake, records whether it holds an animated dial and how many button
 * prompts it holds. It then registers with MessageDisplayer and deactivates itself until shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDisplay : MonoBehaviour {

    public Message.Location m_Location;
    public Text[] Texts;
    [HideInInspector]
    public Vector2 startPosition;
    [HideInInspector]
    public Vector2 endPosition;

    [HideInInspector]
    public bool hasDial { get; private set; }
    [HideInInspector]
    public int buttonCount { get; private set; }

    // Use this for initialization
    void Awake()
    {
        hasDial = GetComponentInChildren<UI_AnimatedDial>();

        ButtonPromptDisplay[] buttons = GetComponentsInChildren<ButtonPromptDisplay>();
        if (buttons == null)
            buttonCount = 0;
        else
            buttonCount = buttons.Length;

        MessageDisplayer.AddMessageDisplay( this );
        gameObject.SetActive( false );
    }


}
