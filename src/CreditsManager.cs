/*
 * Builds one credits text from every non-empty sheet of a spreadsheet in StreamingAssets, shows it
 * in a Text once at Start, and scrolls that Text upward every frame; each enable moves it back to
 * its anchored origin.
 */
using UnityEngine;
using OddExcel;
using UnityEngine.UI;

public class CreditsManager : MonoBehaviour
{
    private const string fileName = "Credits.xlsx";

    private string creditsString = "";

    public Text creditsDisplay;

    public float scrollSpeed = 7;

    void OnEnable()
    {
        creditsDisplay.rectTransform.anchoredPosition = Vector2.zero;
    }

	// Use this for initialization
	void Start ()
    {
        LoadCreditsFromFile();
        LocalizationDictionary.SetFontForCurrentLanguage(creditsDisplay);
        creditsDisplay.text = creditsString;
    }
	
	// Update is called once per frame
	void Update ()
    {
        RectTransform rt = creditsDisplay.rectTransform;
        // Speed is a share of the canvas height per second: with a 1080-pixel canvas and
        // scrollSpeed 7 the text rises about 154 pixels per second, so a larger scrollSpeed
        // scrolls more slowly.
        rt.position = rt.position + (Vector3.up * Time.deltaTime * creditsDisplay.canvas.pixelRect.height / scrollSpeed);
    }

    private void LoadCreditsFromFile()
    {
        creditsString = string.Empty;

        string path = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        ExcelWorkbook workbook = ExcelWorkbook.LoadFromPath( path );

        for(int i = 0; i < workbook.workSheets.Length; i ++)
        {
            if (!workbook.workSheets[i].empty)
            {
                AddSheetToCreditsString(workbook.workSheets[i]);
            }
        }
    }

    private void AddSheetToCreditsString(ExcelSheet sheet)
    {
        int row = 0;

        // Rows are read down column 0 until the first empty cell, so a blank first cell ends that
        // sheet.
        while( sheet.GetDataFromCoordinate(0, row) != null)
        {
            bool isTitle = false;
            bool isLocalized = false;

            string entryString = sheet.GetDataFromCoordinate(0, row).GetString();
            // A "title" row takes its text from column 1; if that text is itself "localized", the
            // next check goes on to column 2 and treats it as a key.
            if (entryString == "title")
            {
                isTitle = true;
                if (sheet.GetDataFromCoordinate(1, row) != null)
                {
                    entryString = sheet.GetDataFromCoordinate(1, row).GetString();
                }
            }

            if(entryString == "localized")
            {
                isLocalized = true;
                if (sheet.GetDataFromCoordinate(2, row) != null)
                {
                    entryString = sheet.GetDataFromCoordinate(2, row).GetString();
                }
            }

            if (isLocalized)
            {
                entryString = LocalizationDictionary.GetTextFromKey( entryString );
            }

            entryString += System.Environment.NewLine;
            

            // Titles get two line breaks before and one extra after, so "Art" becomes newline,
            // newline, "Art", newline, newline.
            if (isTitle)
            {
                entryString = System.Environment.NewLine + System.Environment.NewLine + entryString;
                entryString += System.Environment.NewLine;
            }

            creditsString += entryString;

            row++;
        }
    }
}
