/*
 * Base class for option rows. It stores its option type, shows the localized label for that type,
 * and repopulates itself whenever ArrowheadsOptionsManager raises OnSettingsDataUpdated while the
 * row is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOptionBase : MonoBehaviour {

    public Text label;

    protected ArrowheadsOptionType currentOptionType;
    
    private void OnEnable () {
        ArrowheadsOptionsManager.OnSettingsDataUpdated += this.PopulateData;
    }

    private void OnDisable () {
        ArrowheadsOptionsManager.OnSettingsDataUpdated -= this.PopulateData;
    }

    public virtual void PopulateData (ArrowheadsOptionType _optionType) {
        currentOptionType = _optionType;
        label.text = LocalizationDictionary.GetTextFromKey(currentOptionType.ToString());
        LocalizationDictionary.SetFontForCurrentLanguage(label);
    }

    /// <summary>
    /// Re-reads the stored type. Both the settings-updated event and DiscardChanges call this
    /// overload.
    /// </summary>
    public virtual void PopulateData () {
        PopulateData(currentOptionType);
    }

}
