using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One letter of the high score name entry: A to Z as index 0 to 25, stepping round at both ends.
/// </summary>
public class TextEntryLetter : MonoBehaviour
{
    const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public Text letterText;

    private int letterIndex;

    void Awake()
    {
        if (letterText == null)
            letterText = GetComponent<Text>();
        UpdateText();
    }

    /// <summary>Moves by amount letters, e.g. 1 from Z gives A and -1 from A gives Z.</summary>
    public void IncrementLetter(int amount)
    {
        SetLetterIndex(letterIndex + amount);
    }

    public void SetLetterIndex(int index)
    {
        letterIndex = ((index % alphabet.Length) + alphabet.Length) % alphabet.Length;
        UpdateText();
    }

    public string GetLetter()
    {
        return alphabet[letterIndex].ToString();
    }

    public Color GetColor()
    {
        return letterText != null ? letterText.color : Color.white;
    }

    public void SetColor(Color color)
    {
        if (letterText != null)
            letterText.color = color;
    }

    void UpdateText()
    {
        if (letterText != null)
            letterText.text = GetLetter();
    }
}
