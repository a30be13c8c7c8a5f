/*
 * Builds the main menu's options page in code: three row templates (toggle, slider, dropdown), one
 * option asset per requested type, and Apply and Back buttons bound to ApplySettings and
 * DiscardChanges. The tests change rows and check each stage in turn. While previewing, volume and
 * prompt style change at once. On Apply, a resolution change waits on a message that Space
 * confirms and Escape refuses, and other changes save immediately. Saved values are read back from
 * disk. Static event handlers added by rows and prompts are cleared before building and again in
 * Dispose, so no test's destroyed objects receive another test's events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The options menu: rows built from option assets, changed, applied, confirmed, reverted, discarded.</summary>
public class OptionsMenuTests : EngineTest
{
    /// <summary>
    /// The page's manager; its menuOptionInstances holds the rows cloned from the templates, in the
    /// order of optionsInMenu.
    /// </summary>
    OptionsMenuManager menu;

    /// <summary>
    /// A booted game (settings loaded from this test's empty data folder) and the options page of the
    /// main menu with a row per option type, an Apply button and a Back button that discards.
    /// </summary>
    void OptionsScene(params ArrowheadsOptionType[] types)
    {
        MessageTests.InputAsAtBoot();
        // Handlers left by an earlier test are dropped before settings are loaded here.
        UiSceneKit.ClearStaticEvent(typeof(ArrowheadsOptionsManager), "OnSettingsDataUpdated");
        new GameObject("_Audio").AddComponent<AudioMasterVolumeControl>();
        // The data folder is empty, so options start at their defaults; the tests rely on 1920
        // wide, full screen and music at 0.5.
        PersistantData.InitializeSaveData(ArrowheadsOptionsManager.LoadUserSettings);
        Transform canvas = UiSceneKit.Canvas();

        // Row templates get no parent; the manager clones them, which is why the toggle is later
        // clicked as "Toggle Row(Clone)".
        GameObject toggleRow = UiSceneKit.Ui("Toggle Row", null, 400f, 60f, true);
        ToggleOption toggle = toggleRow.AddComponent<ToggleOption>();
        toggle.button = toggleRow.AddComponent<Button>();
        toggle.label = UiSceneKit.Label("Label", toggleRow.transform, true);
        toggle.stateDisplay = UiSceneKit.Label("State", toggleRow.transform, true);
        GameObject sliderRow = UiSceneKit.Ui("Slider Row", null, 400f, 60f, true);
        SliderOption slider = sliderRow.AddComponent<SliderOption>();
        slider.scrollbar = sliderRow.AddComponent<Scrollbar>();
        slider.label = UiSceneKit.Label("Label", sliderRow.transform, true);
        GameObject dropDownRow = UiSceneKit.Ui("DropDown Row", null, 400f, 60f, true);
        DropDownOption dropDown = dropDownRow.AddComponent<DropDownOption>();
        dropDown.dropdown = dropDownRow.AddComponent<Dropdown>();
        dropDown.label = UiSceneKit.Label("Label", dropDownRow.transform, true);

        GameObject page = UiSceneKit.Ui("Options", canvas, 800f, 600f);
        // The page stays inactive while its fields are assigned, so the manager's activation code
        // runs once, with everything set, at page.SetActive(true).
        page.SetActive(false);
        menu = page.AddComponent<OptionsMenuManager>();
        menu.togglePrefab = toggle;
        menu.sliderPrefab = slider;
        menu.dropDownPrefab = dropDown;
        menu.menuParent = UiSceneKit.Ui("Rows", page.transform, 400f, 600f).GetComponent<RectTransform>();
        menu.menuTitleDisplay = UiSceneKit.Label("Title", page.transform);
        menu.aboutTitleDisplay = UiSceneKit.Label("About Title", page.transform);
        menu.aboutDescriptionDisplay = UiSceneKit.Label("About", page.transform);
        menu.menuTitleLocKey = "options";
        // One asset per requested type, with a description key of the type name plus
        // "Description"; the order of types becomes the order of rows.
        menu.optionsInMenu = types.Select(t =>
        {
            OptionDefinitionAsset asset = ScriptableObject.CreateInstance<OptionDefinitionAsset>();
            asset.optionType = t;
            asset.descriptionLocalizationKey = t + "Description";
            return asset;
        }).ToArray();
        UiSceneKit.Ui("Apply", page.transform).AddComponent<Button>().onClick.AddListener(menu.ApplySettings);
        UiSceneKit.Ui("Back", page.transform).AddComponent<Button>().onClick.AddListener(menu.DiscardChanges);
        page.SetActive(true);
        // Two frames let the manager build and place its rows.
        EngineHost.RunFrames(2);
    }

    /// <summary>The rows and prompts of this test stay subscribed to static events; later tests start without them.</summary>
    public override void Dispose()
    {
        // Both events are static: without clearing them, handlers on this test's destroyed rows
        // and prompt would still be called in later tests.
        UiSceneKit.ClearStaticEvent(typeof(ArrowheadsOptionsManager), "OnSettingsDataUpdated");
        UiSceneKit.ClearStaticEvent(typeof(ButtonPromptDictionary), "OnDisplayTypeChanged");
        base.Dispose();
    }

    T Row<T>() where T : MenuOptionBase
    {
        // Returns the first row of the given kind; each test here builds at most one toggle and
        // one slider, so First picks the only one.
        return menu.menuOptionInstances.OfType<T>().First();
    }

    static float Volume(string vca)
    {
        float volume, final;
        // Returns the VCA's own volume and ignores the final value, so the test sees exactly what
        // the slider set.
        FMODUnity.RuntimeManager.GetVCA(vca).getVolume(out volume, out final);
        return volume;
    }

    static ArrowheadsOptionsData Saved()
    {
        // Reloads the settings file first, so the result reflects what was written to disk rather
        // than options held in memory.
        PersistantData.LoadSettingsData(null);
        return ArrowheadsOptionsData.LoadOptionsFromDisk();
    }

    [Fact]
    public void ChangedOptionsAreAppliedAndSavedOnceTheNewResolutionIsKept()
    {
        OptionsScene(ArrowheadsOptionType.ScreenResolution, ArrowheadsOptionType.FullScreen, ArrowheadsOptionType.MusicVolume);
        Assert.Equal(new[] { "Screen Resolution", "Full Screen", "Music Volume" }, menu.menuOptionInstances.Select(r => r.label.text));
        // Rows stack downward by the template height: the second row sits 60 units below the
        // first, checked to three decimals.
        Assert.Equal(-60f, menu.menuOptionInstances[1].transform.localPosition.y - menu.menuOptionInstances[0].transform.localPosition.y, 3);
        Assert.Equal("Options", menu.menuTitleDisplay.text);
        Assert.Equal("On", Row<ToggleOption>().stateDisplay.text);

        UIScreen.Click("Toggle Row(Clone)");
        Assert.Equal("Off", Row<ToggleOption>().stateDisplay.text);
        Assert.Equal("Full Screen", menu.aboutTitleDisplay.text);
        Assert.Equal("Play in a window or on the whole screen.", menu.aboutDescriptionDisplay.text);
        // Moving the scrollbar is enough to preview: 0.8 reaches the music VCA before anything is
        // applied.
        Row<SliderOption>().scrollbar.value = 0.8f;
        Assert.Equal(0.8f, Volume("vca:/Music"), 3);
        // Resolution labels end with a space, so the lookup string must include it or IndexOf
        // returns -1.
        Row<DropDownOption>().dropdown.value = ArrowheadsOptionsManager.GetDropDownOptions(ArrowheadsOptionType.ScreenResolution).IndexOf("1280 x 720 ");
        // Picking a resolution only changes the row; the screen stays 1920 wide until Apply.
        Assert.Equal(1920, Screen.width);

        UIScreen.Click("Apply");
        EngineHost.RunFrame();
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        // While the resolution question is open there is no current event system, so the menu's
        // rows can't be used.
        Assert.Null(EventSystem.current);
        Assert.StartsWith("The resolution has changed.", MessageDisplayer.CurrentMessage.message);

        // Space keeps the new mode, and only then are the options written to disk.
        UiSceneKit.Tap(KeyCode.Space);
        EngineHost.RunFrame();
        Assert.NotNull(EventSystem.current);
        ArrowheadsOptionsData saved = Saved();
        Assert.Equal(1280, saved.screenResolution.width);
        Assert.Equal(720, saved.screenResolution.height);
        Assert.False(saved.fullScreen);
        // The 0..1 slider value is saved on a 0..10 scale: 0.8 is stored as 8.
        Assert.Equal(8, saved.musicVolume);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void RefusedResolutionRevertsAndBackDiscardsPreviewedChanges()
    {
        OptionsScene(ArrowheadsOptionType.ScreenResolution, ArrowheadsOptionType.MusicVolume, ArrowheadsOptionType.ControllerDisplayType);
        // With the display type set to controller before the prompt is activated, the prompt
        // starts on the Xbox 360 sprite.
        ButtonPromptDictionary.SetDisplayTypeToController();
        GameObject promptObject = UiSceneKit.Ui("Prompt", null);
        promptObject.SetActive(false);
        Image prompt = promptObject.AddComponent<Image>();
        ButtonPromptDisplay display = promptObject.AddComponent<ButtonPromptDisplay>();
        display.xbox360Prompt = new Sprite { name = "X360" };
        display.playstation4Prompt = new Sprite { name = "PS4" };
        promptObject.SetActive(true);
        Assert.Equal("X360", prompt.sprite.name);

        // Every mode of the display is offered once, two of the same width too; cancel on the
        // resolution question puts the old mode back, and keeps it saved.
        Assert.Equal(new[] { "1920 x 1080 ", "1600 x 900 ", "1366 x 768 ", "1280 x 1024 ", "1280 x 720 ", "1024 x 768 ", "800 x 600 " },
            ArrowheadsOptionsManager.GetDropDownOptions(ArrowheadsOptionType.ScreenResolution));
        DropDownOption[] dropDowns = menu.menuOptionInstances.OfType<DropDownOption>().ToArray();
        // Index 3 in the list above is 1280 x 1024, so the applied mode changes height as well as
        // width.
        dropDowns[0].dropdown.value = 3;
        UIScreen.Click("Apply");
        EngineHost.RunFrame();
        Assert.Equal(1024, Screen.height);
        // Escape refuses the mode: the old 1920-wide full-screen mode returns and the file still
        // holds 1920.
        UiSceneKit.Tap(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.Equal(1920, Screen.width);
        Assert.True(Screen.fullScreen);
        Assert.Equal(1920, Saved().screenResolution.width);
        Assert.NotNull(EventSystem.current);

        // Volume and pad prompts change at once; Back puts the applied ones back on the sound and the rows.
        Row<SliderOption>().scrollbar.value = 0.2f;
        // The second dropdown is the controller display type; index 2 switches the prompt to the
        // PS4 sprite without Apply.
        dropDowns[1].dropdown.value = 2;
        Assert.Equal(0.2f, Volume("vca:/Music"), 3);
        Assert.Equal("PS4", prompt.sprite.name);
        // Back throws away unapplied changes: the volume returns to the applied 0.5, the slider
        // shows it again, and the prompt and dropdown return to their applied values.
        UIScreen.Click("Back");
        Assert.Equal(0.5f, Volume("vca:/Music"), 3);
        Assert.Equal(0.5f, Row<SliderOption>().scrollbar.value, 3);
        Assert.Equal("X360", prompt.sprite.name);
        Assert.Equal(0, dropDowns[1].dropdown.value);

        // Without a resolution change Apply saves at once, asking nothing.
        Row<SliderOption>().scrollbar.value = 0.3f;
        // Only the volume changed, so Apply raises no message and the file gets 0.3 stored as 3.
        UIScreen.Click("Apply");
        EngineHost.RunFrame();
        Assert.Null(MessageDisplayer.CurrentMessage);
        Assert.Equal(3, Saved().musicVolume);
        Assert.Empty(EngineHost.exceptions);
    }
}
