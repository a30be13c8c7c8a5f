/*
 * Builds the key rebind page of the options menu with UiSceneKit and drives KeyRebindMenu with
 * simulated keys. RebindScene installs the default keyboard bindings and loads any saved ones over
 * them. It builds a button prefab and an inactive page whose private fields are set by name, then
 * activates the page so the menu creates its buttons. Each button is renamed after its label so
 * UIScreen.Click can find it. The tests check that a chosen key replaces a binding, drives the
 * action and is saved and reloaded. They also check that refused keys, cancelling and reset leave
 * the bindings as expected.
 */
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Keyboard rebinding from the key rebind menu.</summary>
public class KeyRebindTests : EngineTest
{
    KeyRebindMenu menu;
    /// <summary>
    /// The "press a key" overlay. Its active state shows whether the menu is waiting for a key.
    /// </summary>
    GameObject listening;
    Text prompt;

    /// <summary>A booted game's keyboard listener and saved bindings, and the rebind page of the options menu.</summary>
    void RebindScene()
    {
        PlayerInputManager.keyboardListener = PlayerActions.CreateWithDefaultKeyboardBindings();
        // LoadBindings is passed as the callback, so saved bindings are applied to the default
        // listener once save data is initialized.
        PersistantData.InitializeSaveData(PlayerInputManager.LoadBindings);
        Transform canvas = UiSceneKit.Canvas();

        GameObject buttonPrefab = UiSceneKit.Ui("Rebind Button", null, 300f, 40f, true);
        KeyRebindButton button = buttonPrefab.AddComponent<KeyRebindButton>();
        // The prefab's private fields are set by name through UiSceneKit.Set.
        UiSceneKit.Set(button, "targetButton", buttonPrefab.AddComponent<Button>());
        button.nameDisplay = UiSceneKit.Label("Name", buttonPrefab.transform, true);
        button.boundKeyDisplay = UiSceneKit.Label("Key", buttonPrefab.transform, true);

        GameObject page = UiSceneKit.Ui("Key Rebind", canvas, 800f, 600f);
        // The page stays inactive until every field is set. Activating it below then builds the
        // rows.
        page.SetActive(false);
        menu = page.AddComponent<KeyRebindMenu>();
        listening = UiSceneKit.Ui("Listening", page.transform);
        listening.SetActive(false);
        prompt = UiSceneKit.Label("Prompt", listening.transform);
        UiSceneKit.Set(menu, "rebindButtonPrefab", button);
        UiSceneKit.Set(menu, "menuParent", UiSceneKit.Ui("Rows", page.transform, 300f, 600f).GetComponent<RectTransform>());
        UiSceneKit.Set(menu, "listeningForButtonMenu", listening);
        UiSceneKit.Set(menu, "listeingForButtonMenuText", prompt);
        UiSceneKit.Ui("Reset", page.transform).AddComponent<Button>().onClick.AddListener(menu.ResetBindings);
        UiSceneKit.Ui("Cancel", page.transform).AddComponent<Button>().onClick.AddListener(menu.CancelListening);
        page.SetActive(true);
        // Two frames let the menu create one button per rebindable action under Rows.
        EngineHost.RunFrames(2);
        // Each button is named after its action, so that it can be clicked.
        foreach (KeyRebindButton b in Object.FindObjectsOfType<KeyRebindButton>())
            b.gameObject.name = b.nameDisplay.text;
    }

    /// <summary>
    /// Reloads the settings data and returns the saved "keyboardBindings" string. It stays null
    /// when nothing has been saved.
    /// </summary>
    static string SavedBindings()
    {
        string saved = null;
        PersistantData.LoadSettingsData(null);
        PersistantData.SettingsData_GetString("keyboardBindings", ref saved);
        return saved;
    }

    [Fact]
    public void ChosenKeyReplacesTheBindingIsUsedAndIsLoadedAtTheNextStart()
    {
        // Rebinding Jump to K makes K jump and frees Space. The new binding is saved and loaded
        // over fresh defaults at the next start.
        RebindScene();
        // One button per action but those players do not rebind (submit, cancel, start, aim, fire, taunts 2-4).
        Assert.Equal(new[] { "Dash", "Interact", "Jump", "Move Down", "Move Left", "Move Right", "Move Up", "Taunt" },
            Object.FindObjectsOfType<KeyRebindButton>().Select(b => b.nameDisplay.text).OrderBy(n => n, System.StringComparer.Ordinal));
        GameObject jump = GameObject.Find("Jump");
        Assert.Equal("Space", jump.GetComponent<KeyRebindButton>().boundKeyDisplay.text);
        // The page is closed and opened again before the rebind.
        menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);

        // The keyboard's submit (Space) presses the button: Space is still held as listening starts.
        EventSystem.current.SetSelectedGameObject(jump);
        EngineHost.SetKey(KeyCode.Space, true);
        UIScreen.Submit();
        Assert.True(listening.activeSelf);
        Assert.Equal("Press a key to bind...Jump", prompt.text);
        // Space stays held for one frame of listening and is released before K is tapped. The
        // binding ending up as K shows the held submit key was not taken.
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.RunFrame();
        UiSceneKit.Tap(KeyCode.K);

        Assert.False(listening.activeSelf);
        Assert.Equal("K", jump.GetComponent<KeyRebindButton>().boundKeyDisplay.text);
        PlayerActions keys = PlayerInputManager.keyboardListener;
        EngineHost.SetKey(KeyCode.K, true);
        EngineHost.RunFrame();
        Assert.True(keys.Jump.IsPressed);
        EngineHost.SetKey(KeyCode.K, false);
        // Space no longer presses Jump but still presses Submit, which is not rebindable.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.RunFrame();
        Assert.False(keys.Jump.IsPressed);
        Assert.True(keys.Submit.IsPressed);

        // Next start: fresh defaults, then the saved bindings.
        Assert.NotNull(SavedBindings());
        PlayerInputManager.keyboardListener = PlayerActions.CreateWithDefaultKeyboardBindings();
        PlayerInputManager.LoadBindings();
        // After loading, Jump has exactly one binding, K.
        Assert.Equal("K", PlayerInputManager.keyboardListener.Jump.Bindings.Single().Name);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// Escape cancels listening without saving. Reset is ignored while a key is awaited and works
    /// once Cancel ends the wait, saving the defaults. A key already bound to another action is
    /// refused.
    /// </summary>
    [Fact]
    public void EscapeAndKeysOfOtherActionsAreRefusedAndResetRestoresTheDefaults()
    {
        RebindScene();
        PlayerActions keys = PlayerInputManager.keyboardListener;

        // Escape ends listening for Dash, leaves its Left Shift binding and writes nothing to
        // settings.
        UIScreen.Click("Dash");
        UiSceneKit.Tap(KeyCode.Escape);
        Assert.False(listening.activeSelf);
        Assert.False(keys.Dash.IsListeningForBinding);
        Assert.Equal("Left Shift", keys.Dash.Bindings[0].Name);
        Assert.Null(SavedBindings());

        // Reset waits while a key is awaited; the Cancel button ends the wait.
        UIScreen.Click("Move Up");
        UiSceneKit.Tap(KeyCode.I);
        Assert.Equal("I", keys.MoveUp.Bindings[0].Name);
        UIScreen.Click("Jump");
        UIScreen.Click("Reset");
        Assert.Equal("I", keys.MoveUp.Bindings[0].Name);
        UIScreen.Click("Cancel");
        Assert.False(keys.Jump.IsListeningForBinding);
        Assert.False(listening.activeSelf);
        UIScreen.Click("Reset");
        Assert.Equal("W", keys.MoveUp.Bindings[0].Name);
        // The saved string equals a fresh default set's Save() output, so reset also saved.
        Assert.Equal(PlayerActions.CreateWithDefaultKeyboardBindings().Save(), SavedBindings());

        // A key another action has is refused.
        UIScreen.Click("Jump");
        // After reset, W belongs to MoveUp. Tapping it while Jump listens changes neither binding.
        UiSceneKit.Tap(KeyCode.W);
        Assert.Equal("Space", keys.Jump.Bindings[0].Name);
        Assert.Equal("W", keys.MoveUp.Bindings[0].Name);
        Assert.Empty(EngineHost.exceptions);
    }
}
