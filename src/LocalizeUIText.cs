using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Searches the localizatino dictionary and replaces text to match.
/// </summary>

[RequireComponent(typeof(Text))]
public class LocalizeUIText : MonoBehaviour {
  public Text targetText;
  public string key;
  public string prefix = string.Empty;
  public string suffix = string.Empty;
  
  void Start () {
    string newString = prefix;
    newString += LocalizationDictionary.GetTextFromKey(key);
    // Prefix and suffix are placed around the localized text as they are.
    targetText.text = newString + suffix;
    LocalizationDictionary.SetFontForCurrentLanguage(targetText);
  }
}
