/*
 * Toggle row: shows a localized "on" or "off" for the option's boolean. Each button click flips
 * the local state, updates the text and passes the new value to ArrowheadsOptionsManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleOption : MenuOptionBase {
    public Text stateDisplay;
    public Button button;

    /// <summary>
    /// Local copy of the shown state. A click flips this copy rather than re-reading the value from
    /// the manager.
    /// </summary>
    private bool toggleState;

    private void Start () {
        button.onClick.AddListener (UpdateData);
        LocalizationDictionary.SetFontForCurrentLanguage(stateDisplay);
    }

    public override void PopulateData (ArrowheadsOptionType _optionType) {
        base.PopulateData(_optionType);
        UpdateToggleState(ArrowheadsOptionsManager.GetToggleValue (_optionType) );
    }

    void UpdateToggleState (bool state) {

        toggleState = state;

        if (state) {
            stateDisplay.text = LocalizationDictionary.GetTextFromKey("on");
        } else {
            stateDisplay.text = LocalizationDictionary.GetTextFromKey("off");
        }
    }

    void UpdateData () {
        // The state is flipped first, so the manager receives the new value.
        UpdateToggleState(!toggleState);
        ArrowheadsOptionsManager.ChangeSetting (currentOptionType, toggleState);

    }
}
