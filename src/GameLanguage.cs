/// <summary>
/// Languages of the game's text. LocalizationDictionary reads a language's strings from the
/// column this many places right of the "Localization Key" column, so the numbers are the
/// sheet's column order: English is the first column after the keys.
/// </summary>
public enum GameLanguage
{
    English = 1,
    Italian = 2,
    French = 3,
    German = 4,
    Spanish = 5,
    Russian = 6,
    Chinese = 7
}
