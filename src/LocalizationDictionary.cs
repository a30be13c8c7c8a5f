using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  This class loads localization strings from an excel localization definition and stores them in a dictionary
/// </summary>

public static class LocalizationDictionary {
  /// <summary>
  /// Zero-based column (x) and row (y) of a cell in a sheet.
  /// </summary>
  private struct ExcelCoordinate {
    public int x, y;
  }
  private const string fileName = "LocalizationDefinition.xlsx";
  private const string folderName = "Localization";

  private static Dictionary <string, string> localizationDictionaryDefinitions;

  public static bool initialized {
    get;
    private set;
  }

  private static Dictionary<string, int> columnValues;
  private static GameLanguage currentLanguage = GameLanguage.English;

  private static FontDictionary fontDictionary;

  //load the dictionary
  public static void LoadLocalizationDefinaitions() {
    // The language must be set before sheets are read, since it picks the column taken from each
    // sheet.
    SetGameLanguage();
    LoadFontDictionary();

    string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, folderName), fileName);

    // load and add key value strings
    OddExcel.ExcelWorkbook workBook = OddExcel.ExcelWorkbook.LoadFromPath(path);


    localizationDictionaryDefinitions = new Dictionary<string, string>();
    for (int i = 0; i < workBook.workSheets.Length; i++) {
      // Each non-empty sheet is merged into one dictionary, so keys must be unique across all
      // sheets.
      if (!(workBook.workSheets[i].empty)) {
        AddSheetToDictionary(workBook.workSheets[i], localizationDictionaryDefinitions);
      }
    }

    initialized = true;
  }

  // add each matching language
  private static void AddSheetToDictionary(OddExcel.ExcelSheet sheet, Dictionary<string, string> dict) {
    //find the key header
    ExcelCoordinate localizationKeyCoordinate = FindLocalizationKeyCoordinate(sheet);
    ExcelCoordinate localizationStringCoordinate = new ExcelCoordinate();
    localizationStringCoordinate.y = localizationKeyCoordinate.y + 1;//y location of localization keys

    int keyCol = localizationKeyCoordinate.x;//get bottom left (row 1)   
    // Language columns sit to the right of the key column in GameLanguage order; with the key in
    // column 2 and a language value of 3, strings are read from column 5.
    int strCol = localizationKeyCoordinate.x + (int)currentLanguage;//where the string is, now + 1 for each additional language

    // each row of available Key Strings
    for (int i = localizationStringCoordinate.y; i < sheet.sizeY; i++) {
      string keyStr = string.Empty;
      string valueStr = string.Empty;

      // gets each key string
      OddExcel.ExcelData keyExcelData = sheet.GetDataFromCoordinate(keyCol, i);
      if (keyExcelData != null) {
        keyStr = keyExcelData.GetString();
      }

      // gets string of the correct language
      OddExcel.ExcelData valueExcelData = sheet.GetDataFromCoordinate(strCol, i);
      if (valueExcelData != null) {
        valueStr = valueExcelData.GetString();
      }

      // Rows with no key or no text for this language are skipped, so lookups for them fall back
      // to the key.
      if (keyStr != string.Empty && valueStr != string.Empty) {
        //add to dictionary, Keys Must by Unique
        if (dict.ContainsKey(keyStr)) {
          // The first occurrence of a duplicate key wins; later ones are logged and dropped.
          Debug.LogError("KEY " + keyStr + " ALREADY EXISTS!!");
        }
        else {
          dict.Add(keyStr, valueStr);
        }
      }
    }
  }

  //find where the localization key area is
  private static ExcelCoordinate FindLocalizationKeyCoordinate(OddExcel.ExcelSheet sheet) {
    ExcelCoordinate coordinate = new ExcelCoordinate();
    // The search goes column by column, so the leftmost header cell containing the text is used.
    for (int x = 0; x < sheet.sizeX; x++) {
      for (int y = 0; y < sheet.sizeY; y++) {
        if (sheet.GetDataFromCoordinate(x, y) != null) {
          string targetStr = sheet.GetDataFromCoordinate(x, y).GetString();
          if (targetStr.Contains("Localization Key")) {
            coordinate.x = x; // where localization key area is 
            coordinate.y = y;
            return coordinate;
          }
        }
      }
    }
    Debug.LogError("NO LOCALIZATION KEYS FOUND");
    // With no header found, column 0 row 0 is used, so parsing starts from row 1.
    return coordinate;
  }

  // when called gets text from strings
  public static string GetTextFromKey(string key) {
    if (!initialized) {
      // The first lookup loads the workbook lazily, which needs Steam to be up for the language to
      // be picked.
      LoadLocalizationDefinaitions();
    }
      
    if (localizationDictionaryDefinitions.ContainsKey(key)) {
      return localizationDictionaryDefinitions[key];
    }
    else {
      Debug.LogError("KEY NOT FOUND: " + key);
      // A missing key returns the key itself, so the UI shows the key rather than nothing.
      return key;
    }
  }

  //font for language, should not be needed 
  public static void SetFontForCurrentLanguage(Text targetText) {
    if (fontDictionary != null) {
      targetText.font = fontDictionary.GetFont(currentLanguage);
    }
  }

  //font for currently used language
  private static void LoadFontDictionary() {
    if (fontDictionary == null) {
      // Loads every FontDictionary in any Resources folder; only the first is used.
      FontDictionary[] possibleDictionaries = Resources.LoadAll<FontDictionary>(string.Empty);
      if (possibleDictionaries == null || possibleDictionaries.Length < 1) {
        Debug.LogError("No Font Dictionary Found");
        return;
      }
      else if (possibleDictionaries.Length > 1) {
        Debug.LogError("More than one Font Dictionary in Resources (Please use only one)");
      }

      fontDictionary = possibleDictionaries[0];
    }
  }

  //get the language from steam
  private static void SetGameLanguage() {
    if (!SteamManager.Initialized) {
      Debug.LogError("Dictionary accessed too soon");
      // Without Steam the language stays at its previous value, English by default.
      return;
    }

    string language = Steamworks.SteamApps.GetCurrentGameLanguage();
    // An empty game language falls back to the Steam client UI language.
    if (language == string.Empty) {
      language = Steamworks.SteamUtils.GetSteamUILanguage();
    }

    switch (language) {
      case "schinese":
        currentLanguage = GameLanguage.Chinese;
        break;
      case "english":
        currentLanguage = GameLanguage.English;
        break;
      case "french":
        currentLanguage = GameLanguage.French;
        break;
      case "german":
        currentLanguage = GameLanguage.German;
        break;
      case "italian":
        currentLanguage = GameLanguage.Italian;
        break;
      case "russian":
        currentLanguage = GameLanguage.Russian;
        break;
      case "spanish":
        currentLanguage = GameLanguage.Spanish;
        break;
      default:
        Debug.LogError("" + language + " is an unsupported language");
        break;
    }
  }
}
