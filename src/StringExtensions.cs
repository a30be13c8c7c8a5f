using System.Text;

/// <summary>
/// String helpers used for log text.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Splits a camel-case name into words: "GameData" gives "Game Data" and "SFXVolume" gives
    /// "SFX Volume". A space goes before each capital that follows a lower-case letter or digit,
    /// and before the last capital of a run when a lower-case letter follows it.
    /// </summary>
    public static string SpaceCamelCase(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        StringBuilder result = new StringBuilder(text.Length + 4);
        result.Append(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            char current = text[i];
            char previous = text[i - 1];
            if (char.IsUpper(current) && previous != ' ')
            {
                bool afterWord = char.IsLower(previous) || char.IsDigit(previous);
                bool endsCapitalRun = char.IsUpper(previous) && i + 1 < text.Length && char.IsLower(text[i + 1]);
                if (afterWord || endsCapitalRun)
                {
                    result.Append(' ');
                }
            }
            result.Append(current);
        }
        return result.ToString();
    }
}
