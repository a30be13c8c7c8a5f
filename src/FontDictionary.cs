/*
 * A designer-created asset that maps each GameLanguage value to a Font assigned in the inspector,
 * so localization code can ask GetFont for the language in use and put that font on UI text.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName ="Font Dictionary")]
public class FontDictionary : ScriptableObject {
  public Font EnglishFont;
  public Font ItalianFont;
  public Font FrenchFont;
  public Font GermanFont;
  public Font SpanishFont;
  public Font RussianFont;
  public Font ChineseFont;

  public Font GetFont(GameLanguage targetLanguage) {
    switch (targetLanguage) {
      case GameLanguage.English:
        return EnglishFont;
      case GameLanguage.Italian:
        return ItalianFont;
      case GameLanguage.French:
        return FrenchFont;
      case GameLanguage.German:
        return GermanFont;
      case GameLanguage.Spanish:
        return SpanishFont;
      case GameLanguage.Russian:
        return RussianFont;
        case GameLanguage.Chinese:
        return ChineseFont;
    }
    // Reached only for a language with no case above; the error is logged and the English font is
    // returned as the fallback.
    Debug.LogError(targetLanguage + " does not have font associated with it");
    return EnglishFont;
  }

}
