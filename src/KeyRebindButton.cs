/*
 * A button that shows an input action's name and first binding, and on click passes the action to
 * a rebind callback. SetUpButton must supply both before clicks do more than log an error. Update
 * refreshes the bound-key label every frame, so a finished rebind appears with no further call.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class KeyRebindButton : MonoBehaviour {

    [SerializeField]
    Button targetButton;

    PlayerAction targetAction;

    public Text nameDisplay;
    public Text boundKeyDisplay;
    public delegate void KeyRebindAction ( PlayerAction action );
    KeyRebindAction rebindFunction;

    void Awake ()
    {
        targetButton.onClick.AddListener( OnClick );
        LocalizationDictionary.SetFontForCurrentLanguage( nameDisplay );
        LocalizationDictionary.SetFontForCurrentLanguage( boundKeyDisplay ); 
    }



    public void SetUpButton(PlayerAction _targetAction, KeyRebindAction _rebindFunction)
    {
        targetAction = _targetAction;
        rebindFunction = _rebindFunction;
        nameDisplay.text = PlayerActions.GetActionName( targetAction );
    }

    void OnClick ()
    {
        if (targetAction != null)
        {
            rebindFunction( targetAction );
        }
        else
        {
            Debug.LogError("No Target Action");
        }
    }


    void Update ()
    {
        if (targetAction != null)
        {
            boundKeyDisplay.text = targetAction.Bindings[ 0 ].Name;
        }
    }
}
