/*
 * Builds a keyboard rebinding menu from the keyboard action set returned by PlayerInputManager. It
 * creates one button per action whose name is not on a fixed exclusion list and stacks the buttons
 * downward from the top-left corner of menuParent. Pressing a button starts an InControl listen
 * that replaces that action's first binding and shows a prompt panel. The listen callbacks set in
 * SetListenOptions hide the panel, treat Escape as a cancel, and write the bindings to settings
 * data once a binding is added. The callbacks are cleared on disable and restored on enable, but
 * only after CreateMenu has fetched the actions.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class KeyRebindMenu : MonoBehaviour {

    [SerializeField]
    private KeyRebindButton rebindButtonPrefab;

    [SerializeField]
    private RectTransform menuParent;

    [SerializeField]
    private GameObject listeningForButtonMenu;

    [SerializeField]
    private Text listeingForButtonMenuText;

    /// <summary>
    /// World-space point where the next button's top-left pivot is placed; it moves down after each
    /// placement.
    /// </summary>
    private Vector3 workingPosition;
    private PlayerActions keyboardActions;

    /// <summary>
    /// True from a button press until the binding is found or cancelled. ResetBindings does nothing
    /// while this is set.
    /// </summary>
    private bool listening;
    private PlayerAction currentListeningAction;

    /// <summary>
    /// Actions whose names exactly match one of these get no rebind button; the comparison is
    /// case-sensitive.
    /// </summary>
    static string[] invalidActionNames = new string[] {
        "Submit",
        "Cancel",
        "ButtonStart",
        "Start",
        "Aim Up",
        "Aim Down",
        "Aim Right",
        "Aim Left",
        "Fire",
        "Taunt2",
        "Taunt3",
        "Taunt4"
    };

    void Start () {

        CreateMenu();
        LocalizationDictionary.SetFontForCurrentLanguage(listeingForButtonMenuText);

    }

    /// <summary>
    /// Restores the listen callbacks cleared by OnDisable when the menu is enabled again.
    /// </summary>
    private void OnEnable () {
        // On first activation OnEnable runs before Start, so keyboardActions is still null;
        // CreateMenu sets the options in that case.
        if (keyboardActions != null) {
            SetListenOptions();
        }
    }

    private void OnDisable () {
        if (keyboardActions != null) {
            // Clearing both callbacks means a binding found while the menu is disabled does not
            // call back into this object.
            keyboardActions.ListenOptions.OnBindingFound = null;
            keyboardActions.ListenOptions.OnBindingAdded = null;
        }
    }

    private void CreateMenu () {
        SetInitialWorkingPosition();

        keyboardActions = PlayerInputManager.GetKeyboardActions();
        SetListenOptions();

        if (keyboardActions != null) {
            // Buttons are created in the action set's own order, each placed directly below the
            // previous one.
            for (int i = 0; i < keyboardActions.Actions.Count; i++) {
                if (ValidBindableAction(keyboardActions.Actions[i])) {
                    CreateMenuButton(keyboardActions.Actions[i]);
                }
            }
        } else {
            Debug.LogError("No KeyBoard Actions");
        }
    }

    bool ValidBindableAction(PlayerAction action) {

        string actionName = action.Name;

        for (int i = 0; i < invalidActionNames.Length; i++) {
            if (action.Name == invalidActionNames[i]) {
                return false;
            }
        }
        return true;
    }

    void CreateMenuButton (PlayerAction action) {

        GameObject newObject = InstantiateObjectAtWorkingPosition(rebindButtonPrefab.gameObject);
        KeyRebindButton newButton = newObject.GetComponent<KeyRebindButton>();

        // The button is handed its action and ListenForAction as its callback.
        newButton.SetUpButton(action, ListenForAction);
    }

    void ListenForAction (PlayerAction action) {
        listening = true;
        currentListeningAction = action;
        // The new key takes the place of Bindings[0] rather than being added, so the action needs
        // at least one existing binding.
        action.ListenForBindingReplacing(action.Bindings[0]);

        LocalizationDictionary.SetFontForCurrentLanguage(listeingForButtonMenuText);
        // The prompt is the localized prompt text followed by the action's display name.
        listeingForButtonMenuText.text = LocalizationDictionary.GetTextFromKey("keybindPrompt");
            listeingForButtonMenuText.text += PlayerActions.GetActionName(action);

        DisplayListeningMenu();
    }

    public void CancelListening () {
        if (listening) {
            // The InControl listen is stopped only if one is in progress; the panel is hidden
            // either way.
            currentListeningAction.StopListeningForBinding();
            listening = false;
        }

        HideListeningMenu();
    }

    void DisplayListeningMenu () {
        listeningForButtonMenu.SetActive(true);
    }

    void HideListeningMenu () {
        listeningForButtonMenu.SetActive(false);
    }

    public void ResetBindings () {
        if (!listening) {
            // Restores the default bindings and saves them at once. Ignored while a binding is
            // being listened for.
            keyboardActions.Reset();
            SaveBindings();
        }
    }
    
    bool OnBindingFound (PlayerAction action, BindingSource binding) {
        bool validBinding = true;

        // Matches a binding made of the Escape key alone. Returning false rejects it, so Escape
        // cancels the rebind and the old binding stays.
        if (binding == new KeyBindingSource(new Key[] { Key.Escape })) {
            // Stop listening with Escape.
            action.StopListeningForBinding();
            validBinding = false;
        }
        // The listening state and panel are cleared for both an accepted key and Escape.
        listening = false;
        HideListeningMenu();

        return validBinding;
    }

    void OnBindingAdded (PlayerAction action, BindingSource binding) {
        // Saves after every accepted binding, so each rebind is written out immediately.
        SaveBindings();
    }

    void SetListenOptions () {
        // Only keyboard keys are captured, and modifier keys such as Shift count as keys on their
        // own.
        keyboardActions.ListenOptions.IncludeControllers = false;
        keyboardActions.ListenOptions.IncludeMouseButtons = false;
        keyboardActions.ListenOptions.IncludeKeys = true;
        keyboardActions.ListenOptions.IncludeModifiersAsFirstClassKeys = true;
        keyboardActions.ListenOptions.OnBindingFound = OnBindingFound;
        keyboardActions.ListenOptions.OnBindingAdded = OnBindingAdded;
    }

    GameObject InstantiateObjectAtWorkingPosition (GameObject prefab) {
        GameObject newObject = Instantiate(prefab.gameObject) as GameObject;

        var newObjectRect = newObject.GetComponent<RectTransform>();

        newObjectRect.SetParent(menuParent);

        newObjectRect.localScale = prefab.transform.localScale;

        // A pivot of (0,1) is the top-left corner, so workingPosition marks each button's
        // top-left.
        newObjectRect.pivot = Vector2.up;

        newObjectRect.position = workingPosition;

        MoveUpWorkingPosition(newObjectRect);

        return newObject;
    }

    void MoveUpWorkingPosition (RectTransform lastObject) {
        // The button is a child of menuParent, so its local position, moved down by its own rect
        // height, is converted back to world space. Example: a button at local y = 0 with height
        // 40 puts the next button's top at local y = -40.
        workingPosition = menuParent.transform.TransformPoint(lastObject.localPosition + (Vector3.down * lastObject.rect.height));
    }

    void SetInitialWorkingPosition () {
        // The first button goes at the top-left corner of menuParent's rect, converted from local
        // to world space.
        Vector3 pos = menuParent.transform.TransformPoint(new Vector3(menuParent.rect.xMin, menuParent.rect.yMax, 0));
        workingPosition = pos;
    }

    public void SaveBindings() {
        // The serialized bindings are stored under "keyboardBindings" and the settings data is
        // saved. Saved is the empty completion callback.
        PersistantData.SettingsData_StoreString("keyboardBindings", keyboardActions.Save() );
        PersistantData.SaveSettingsData(Saved);
    }

    void Saved () {

    }

}
