/*
 * Binds a UI dropdown to one options-manager setting. PopulateData refills the entries and the
 * current index for an option type, and each later change is written back through ChangeSetting
 * under the option type held by the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownOption : MenuOptionBase
{
	public Dropdown dropdown;

	// Use this for initialization
	void Start()
	{
		dropdown.onValueChanged.AddListener(UpdateData);

		Text[] myText = GetComponentsInChildren<Text>();
        if (myText != null && myText.Length > 0)
        {
            for (int i = 0; i < myText.Length; i++ )
            {
			    LocalizationDictionary.SetFontForCurrentLanguage( myText[ i ] );
            }
        }
	
	}
	
	public override void PopulateData( ArrowheadsOptionType _optionType )
	{
		base.PopulateData( _optionType );
		dropdown.ClearOptions();
		dropdown.AddOptions(ArrowheadsOptionsManager.GetDropDownOptions(_optionType));
        // The old options are cleared and the new ones added before the index is set, so the index
        // refers to the new list.
        dropdown.value = ArrowheadsOptionsManager.GetDropDownValue( _optionType );

	}

    void UpdateData( int value )
    {
        ArrowheadsOptionsManager.ChangeSetting( currentOptionType, value );
    }
}
