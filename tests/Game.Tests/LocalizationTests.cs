/*
 * Checks that the localization dictionary fills labels with text and a font from the spreadsheet,
 * picks the column of the Steam client's language, and that language components and the credits
 * screen take their content from files and the sheet. The dictionary loads only once per process,
 * so tests that need a load in their own engine clear its static "initialized" flag first. Each
 * test ends by asserting that the engine host recorded no exceptions.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Localized text and fonts, and the credits screen.</summary>
public class LocalizationTests : EngineTest
{
    /// <summary>The dictionary loads once, on first use; these tests make it load in their own engine.</summary>
    static void ForgetLoadedDictionary()
    {
        // The target is null because the property is static. Setting it to false makes the next
        // lookup load the sheet again, from whatever paths the current engine has.
        typeof(LocalizationDictionary).GetProperty("initialized").SetValue(null, false);
    }

    [Fact]
    public void LabelsTakeTheirTextAndFontFromTheLocalizationSheet()
    {
        // Cleared before any label exists, so the first lookup these labels make loads the sheet
        // in this test's engine.
        ForgetLoadedDictionary();
        new GameObject("SteamManager").AddComponent<SteamManager>();
        Transform canvas = UiSceneKit.Canvas();
        LocalizeUIText title = UiSceneKit.Ui("Title", canvas).AddComponent<LocalizeUIText>();
        title.targetText = title.GetComponent<Text>();
        title.key = "backToTitle";
        // The prefix goes in front of the translated text, which gives "> Go back to the title
        // screen?" under the path "Canvas/Title".
        title.prefix = "> ";
        LocalizeUIText unknown = UiSceneKit.Ui("Unknown", canvas).AddComponent<LocalizeUIText>();
        unknown.targetText = unknown.GetComponent<Text>();
        unknown.key = "noSuchKey";

        // One frame lets both components start and write their text; TakeChangedTexts reports each
        // change as "path: text".
        EngineHost.RunFrame();

        Assert.Contains("Canvas/Title: > Go back to the title screen?", UIScreen.TakeChangedTexts());
        // The font also comes from the sheet, not from the Text component's default.
        Assert.Equal("Blank Font", title.targetText.font.name);
        // A key the sheet lacks shows as itself, with an error.
        Assert.Equal("noSuchKey", unknown.targetText.text);
        Assert.Contains(EngineHost.log, l => l.Contains("KEY NOT FOUND: noSuchKey"));
        // A direct lookup, with no component involved, reads the same loaded dictionary.
        Assert.Equal("Keep these changes?", LocalizationDictionary.GetTextFromKey("keepChanges"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TextsComeFromTheColumnOfTheSteamClientsLanguage()
    {
        // The sheet's language columns all hold the English text: a copy gives German one text of its own.
        string assets = Path.Combine(dataDir, "StreamingAssets");
        // The repository's sheet is copied into this test's data folder, so the edit below never
        // touches the repository's file.
        string sheet = Path.Combine(assets, "Localization", "LocalizationDefinition.xlsx");
        Directory.CreateDirectory(Path.GetDirectoryName(sheet));
        File.Copy(Path.Combine(RepoRoot, "Assets", "StreamingAssets", "Localization", "LocalizationDefinition.xlsx"), sheet);
        // An xlsx file is a zip archive, so its first worksheet's XML can be rewritten in place in
        // update mode.
        using (ZipArchive zip = ZipFile.Open(sheet, ZipArchiveMode.Update))
        {
            ZipArchiveEntry entry = zip.GetEntry("xl/worksheets/sheet1.xml");
            string xml;
            using (StreamReader reader = new StreamReader(entry.Open()))
                xml = reader.ReadToEnd();
            // The old entry is deleted and a new one is created, so the new entry holds exactly
            // the new XML and none of the old entry's bytes.
            entry.Delete();
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet1.xml").Open()))
                writer.Write(xml.Replace("r=\"E5\" t=\"inlineStr\"><is><t xml:space=\"preserve\">Keep these changes?", "r=\"E5\" t=\"inlineStr\"><is><t xml:space=\"preserve\">Änderungen behalten?"));
        }
        // Streaming assets now point at the folder that holds the edited copy.
        EngineHost.SetPaths(assets, dataDir);
        // Cleared after the paths change and before the load, so the load reads the edited copy
        // under German.
        ForgetLoadedDictionary();
        Steamworks.SteamApps.SetLanguage("german");
        new GameObject("SteamManager").AddComponent<SteamManager>();

        Assert.Equal("Änderungen behalten?", LocalizationDictionary.GetTextFromKey("keepChanges"));
        // Cleared again so that later tests do not start with the German dictionary already
        // loaded.
        ForgetLoadedDictionary();
    }

    [Fact]
    public void LanguageAssetsReplaceSoundAndTextureFromTheLanguageFolder()
    {
        GlobalSetting.GetLangPath("");  // the cabinet's settings are read from the repository's files
        // A Resources tree with Sounds_EN and Textures_EN folders is built beside StreamingAssets
        // under the data folder. The files are empty, because the assertions only check that a new
        // object with the file's name replaced the original.
        string root = Path.Combine(dataDir, "Assets");
        Directory.CreateDirectory(Path.Combine(root, "StreamingAssets"));
        Directory.CreateDirectory(Path.Combine(root, "Resources", "Sounds_EN"));
        Directory.CreateDirectory(Path.Combine(root, "Resources", "Textures_EN"));
        File.WriteAllText(Path.Combine(root, "Resources", "Sounds_EN", "Intro.wav"), "");
        File.WriteAllText(Path.Combine(root, "Resources", "Textures_EN", "Sign.png"), "");
        EngineHost.SetPaths(Path.Combine(root, "StreamingAssets"), dataDir);

        AudioClip original = AudioClip.Create("Intro", 10, 1, 10, false);
        GameObject voice = new GameObject("Voice");
        // Kept inactive until all its components are attached, so the language component runs only
        // when activated below, with the clip already set.
        voice.SetActive(false);
        voice.AddComponent<AudioSource>().clip = original;
        voice.AddComponent<DRAVALIX_LanguageSound>();
        Texture2D sign = new Texture2D { name = "Sign" };
        GameObject board = new GameObject("Board");
        board.SetActive(false);
        board.AddComponent<MeshFilter>();
        // A material with a null shader is enough here, because only its main texture, named
        // "Sign", matters.
        board.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = sign };
        board.AddComponent<DRAVALIX_LanguageTexture>();
        voice.SetActive(true);
        board.SetActive(true);

        AudioClip clip = voice.GetComponent<AudioSource>().clip;
        // A different object with the same name shows that the clip was loaded from Intro.wav
        // rather than left as it was.
        Assert.NotSame(original, clip);
        Assert.Equal("Intro", clip.name);
        Texture texture = board.GetComponent<Renderer>().sharedMaterial.mainTexture;
        Assert.NotSame(sign, texture);
        Assert.Equal("Sign", texture.name);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void CreditsShowTheSheetAndScrollUpAScreenPerScrollSpeedSeconds()
    {
        Transform canvas = UiSceneKit.Canvas();
        GameObject credits = UiSceneKit.Ui("Credits", canvas);
        // Inactive while building, so creditsDisplay is set before CreditsManager first runs on
        // activation.
        credits.SetActive(false);
        Text text = UiSceneKit.Label("Credits Text", credits.transform);
        credits.AddComponent<CreditsManager>().creditsDisplay = text;
        credits.SetActive(true);

        EngineHost.RunFrame();
        string nl = System.Environment.NewLine;
        // The credits text comes from the sheet, joined with the platform's newline, with two
        // blank lines before the heading.
        Assert.Equal(nl + nl + "Credits" + nl + nl + "Arrow Heads" + nl + "Example Game Studio" + nl + "Thanks for playing!" + nl, text.text);
        float start = text.rectTransform.anchoredPosition.y;

        // Half of the seven-second period: 3.5 × 1080 / 7 = 540 units upward, checked to one
        // decimal place.
        EngineHost.RunSeconds(3.5f);
        // scrollSpeed 7: one screen height (1080) every 7 seconds.
        Assert.Equal(540f, text.rectTransform.anchoredPosition.y - start, 1);

        // Disabling and enabling the credits object puts the text back at the origin, so the
        // scroll starts again from zero.
        credits.SetActive(false);
        credits.SetActive(true);
        Assert.Equal(Vector2.zero, text.rectTransform.anchoredPosition);
        Assert.Empty(EngineHost.exceptions);
    }
}
