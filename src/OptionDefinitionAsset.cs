/*
 * Asset pairing an option type with its description's localization key.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Other/OptionsAsset")]
public class OptionDefinitionAsset : ScriptableObject
{
    public ArrowheadsOptionType optionType;
    public string descriptionLocalizationKey;
}
