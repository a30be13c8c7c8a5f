/*
 * Builds a player lobby fitted out for customization, then plays through buying, equipping and
 * saving cosmetics with key taps. CustomizationLobbyTest overrides BuildLobby to add a main
 * camera, colour and armour parts on each of the four slot characters, a customization menu with
 * one panel per player, and a lobby menu whose Customize button opens that menu. The tests store
 * save data first, then drive the UI with Tap and UIScreen.Click. They check the panel text, each
 * slot's customization code, the FMOD and analytics events sent, and the values read back through
 * PersistantData.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The lobby with a main camera, dressable characters, the customization panels and the lobby menu.</summary>
public abstract class CustomizationLobbyTest : LobbyTest
{
    protected GameObject lobbyMenu;
    protected CustomizationUI_MenuManager menu;
    /// <summary>
    /// Index i is the panel for player i + 1; the same array is handed to the menu, so the tests
    /// read the panels the menu fills.
    /// </summary>
    protected CustomizationUI_PlayerPanel[] panels = new CustomizationUI_PlayerPanel[4];
    /// <summary>
    /// This single profile is set as player 1's colours on every character; the first test checks
    /// that player 1's circle gets its base sprite.
    /// </summary>
    protected PlayerColorProfile red;

    protected override void BuildLobby()
    {
        GameObject cam = new GameObject("Main Camera");
        // The MainMainCamera tag makes Camera.main return this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();

        // The characters' look and colours.
        red = ScriptableObject.CreateInstance<PlayerColorProfile>();
        red.playerCircleBase = new Sprite { name = "Red Circle" };
        for (int i = 0; i < 4; i++)
        {
            GameObject c = Slot(i).m_Character.gameObject;
            c.GetComponent<DeathManager>().armourLayers = new DeathManager.ArmourLayer[] { new DeathManager.ArmourLayer { gameObject = Child(c, "Armour") } };
            c.AddComponent<CustomizationApplication>();
            SetPlayerColors colors = c.AddComponent<SetPlayerColors>();
            colors.player1ColorProfile = red;
            colors.playerCircleTarget = Child(c, "Circle").AddComponent<Image>();
            colors.playerReticleTarget = Child(c, "Reticle").AddComponent<Image>();
            colors.playerReticleChargedTarget = Child(c, "Reticle Charged").AddComponent<Image>();
        }

        GameObject menuObject = new GameObject("Customization Menu");
        // The menu stays inactive until every panel and preview reference is wired, so its
        // components wake with a complete setup when it is activated below.
        menuObject.SetActive(false);
        menu = menuObject.AddComponent<CustomizationUI_MenuManager>();
        menu.menuRootObject = Child(menuObject, "Root");
        GameObject previewCamera = Child(menuObject, "Preview Camera");
        menu.previewCamera = previewCamera.AddComponent<CustomizationUI_PreviewCamera>();
        // One preview spot per player, filled by the loop that follows.
        menu.previewCamera.characterPreviewPositions = new Transform[4];
        menu.playerPanels = panels;
        for (int i = 0; i < 4; i++)
        {
            menu.previewCamera.characterPreviewPositions[i] = Child(previewCamera, "Spot " + i).transform;
            GameObject p = Child(menu.menuRootObject, "Panel " + i);
            CustomizationUI_PlayerPanel panel = panels[i] = p.AddComponent<CustomizationUI_PlayerPanel>();
            panel.playerNameDisplay = Child(p, "Name").AddComponent<Text>();
            panel.playerMoneyDisplay = Child(p, "Money").AddComponent<Text>();
            panel.elementPanel = Child(p, "Elements").AddComponent<CustomizationUI_ElementSelection>();
            panel.elementPanel.UIRootObject = panel.elementPanel.gameObject;
            CustomizationUI_ItemSelection items = panel.itemPanel = Child(p, "Items").AddComponent<CustomizationUI_ItemSelection>();
            items.UIRootObject = items.gameObject;
            items.itemImage = Child(items.gameObject, "Icon").AddComponent<Image>();
            items.itemNameDisplay = Child(items.gameObject, "Item Name").AddComponent<Text>();
            items.leftArrow = Child(items.gameObject, "Left").AddComponent<Image>();
            items.rightArrow = Child(items.gameObject, "Right").AddComponent<Image>();
            items.itemEquippedIcon = Child(items.gameObject, "Equipped");
            items.lockPanel = Child(items.gameObject, "Lock");
            items.lockedItemValueDisplay = Child(items.lockPanel, "Price").AddComponent<Text>();
            panel.characterPreview = Child(p, "Preview").AddComponent<CustomizationUI_CharacterPreview>();
            // The preview shows its own CustomizationApplication on a child model, separate from
            // the slot character's; the second test reads that preview's code.
            panel.characterPreview.previewCharacter = Child(panel.characterPreview.gameObject, "Model").AddComponent<CustomizationApplication>();
        }
        menuObject.SetActive(true);

        lobbyMenu = new GameObject("Lobby Menu");
        // The same inactive-until-wired pattern is used for the lobby menu.
        lobbyMenu.SetActive(false);
        UI_PlayerLobbyMenu lobby = lobbyMenu.AddComponent<UI_PlayerLobbyMenu>();
        lobby.PlayerLobbyMenu = Child(lobbyMenu, "Menu");
        lobby.PreviousMatchResults = Child(lobbyMenu, "Results");
        lobby.CustomizationMenu = menu;
        GameObject customize = Child(lobby.PlayerLobbyMenu, "Customize");
        // The object's name, "Customize", is what the tests pass to UIScreen.Click, and the click
        // calls EnableCustomizationMenu.
        customize.AddComponent<Button>().onClick.AddListener(lobby.EnableCustomizationMenu);
        lobby.firstSelectedButton = customize;
        lobbyMenu.SetActive(true);
    }

}

/// <summary>
/// In the player lobby a joined player opens the lobby menu with Start, picks Customize, browses, buys and
/// equips with the menu keys; closing the menu saves the profile and dresses the character.
/// </summary>
public class CustomizationTests : CustomizationLobbyTest
{
    [Fact]
    public void PlayerBuysASkinAndWearsIt()
    {
        // Seeds earned in an earlier session.
        PersistantData.StoreInt(0, SaveDataStorageType.GameData, "customization money", 180);
        // The balance must be saved before the menu reads it; the 180 stored here is the figure
        // the panel shows.
        PersistantData.SaveData(0, SaveDataStorageType.GameData, null);
        Tap(KeyCode.Space);
        // After Space then Return, the lobby menu is open and joining is switched off, as the next
        // two asserts check.
        Tap(KeyCode.Return);
        Assert.True(lobbyMenu.transform.Find("Menu").gameObject.activeSelf);
        Assert.False(GameFlow.animator.GetBool("CanPlayersJoin"));
        Assert.True(UIScreen.Click("Customize"));
        // Two frames give the menu time to open and fill player 1's panel.
        EngineHost.RunFrames(2);
        CustomizationUI_PlayerPanel panel = panels[0];
        Assert.True(panel.gameObject.activeInHierarchy);
        Assert.Equal(Slot(0).m_ArrowHeadsPlayerLink.m_PlayerName, panel.playerNameDisplay.text);
        Assert.Equal("180", panel.playerMoneyDisplay.text);

        // Skins: step to the second one, locked at 150 seeds, and buy it.
        Tap(KeyCode.Space);
        Tap(KeyCode.D);
        Assert.Equal("SHADOW", panel.itemPanel.itemNameDisplay.text);
        Assert.Equal("Shadow Skin Icon Red", panel.itemPanel.itemImage.sprite.name);
        Assert.True(panel.itemPanel.lockPanel.activeSelf);
        Assert.Equal("150", panel.itemPanel.lockedItemValueDisplay.text);
        Tap(KeyCode.Space);
        // 180 minus the 150 price leaves 30, and buying starts the purchase sound and sends an
        // analytics event.
        Assert.Equal("30", panel.playerMoneyDisplay.text);
        Assert.False(panel.itemPanel.lockPanel.activeSelf);
        Assert.Contains("event:/Store/Purchase", FMODUnity.RuntimeManager.startedEvents);
        Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "CustomizationPurchased");

        // Arrows: the feather one (50) costs more than is left, so it stays locked and unequipped.
        Tap(KeyCode.Escape);
        Tap(KeyCode.S);
        Tap(KeyCode.S);
        Tap(KeyCode.Space);
        Tap(KeyCode.D);
        Tap(KeyCode.Space);
        // With 30 left and a price of 50, the balance is unchanged and the lock panel stays shown.
        Assert.Equal("30", panel.playerMoneyDisplay.text);
        Assert.True(panel.itemPanel.lockPanel.activeSelf);

        // Start closes the menu: the loadout (skin 1, bow 0, arrow 0) is saved and worn.
        Tap(KeyCode.Return);
        Assert.False(panel.gameObject.activeInHierarchy);
        Assert.True(GameFlow.animator.GetBool("CanPlayersJoin"));
        // The code 1 stands for skin 1 with bow 0 and arrow 0, and it must reach the player link,
        // the player and the character's look.
        Assert.Equal(1, Slot(0).m_ArrowHeadsPlayerLink.customizationCode);
        Assert.Equal(1, Slot(0).m_ArrowHeadsPlayer.CustomizationCode);
        CustomizationApplication look = Slot(0).m_Character.GetComponent<CustomizationApplication>();
        Assert.Equal(1, look.customizationCode);
        Assert.StartsWith("Blank Character", look.currentCharacter.name);
        Assert.Same(red.playerCircleBase, Slot(0).m_Character.transform.Find("Circle").GetComponent<Image>().sprite);

        // Save data is initialized again before the reads, so the values checked are the ones
        // stored when the menu closed.
        PersistantData.InitializeSaveData(null);
        int money = 0, code = 0;
        int[] skins = new int[0];
        PersistantData.GetInt(0, SaveDataStorageType.GameData, "customization money", ref money);
        PersistantData.GetInt(0, SaveDataStorageType.GameData, "last custom code", ref code);
        PersistantData.GetIntArray(0, SaveDataStorageType.GameData, "owned skins", ref skins);
        Assert.Equal(30, money);
        Assert.Equal(1, code);
        // The owned skins are skin 0, held without buying, and skin 1, the one just bought.
        Assert.Equal(new[] { 0, 1 }, skins);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ThePreviewWearsTheSavedLoadoutWhenTheMenuOpens()
    {
        // A skin bought and worn in an earlier session.
        PersistantData.StoreIntArray(0, SaveDataStorageType.GameData, "owned skins", new[] { 0, 1 });
        PersistantData.StoreInt(0, SaveDataStorageType.GameData, "last custom code", 1);
        // The loadout is saved before the lobby is used, so the menu can pick it up when it opens.
        PersistantData.SaveData(0, SaveDataStorageType.GameData, null);
        Tap(KeyCode.Space);
        Tap(KeyCode.Return);
        Assert.True(UIScreen.Click("Customize"));
        EngineHost.RunFrames(2);
        // The preview wears the saved code 1 as soon as the menu opens, before any key is pressed.
        Assert.Equal(1, panels[0].characterPreview.previewCharacter.customizationCode);
        // No balance was saved: the player starts with 300 seeds.
        Assert.Equal("300", panels[0].playerMoneyDisplay.text);
        Assert.Empty(EngineHost.exceptions);
    }
}
