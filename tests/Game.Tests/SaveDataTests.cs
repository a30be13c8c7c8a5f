/*
 * Stores typed values in two separate stores, game data and settings, saves both to disk and
 * re-initializes to show the values come back from the files. It then checks that a missing key
 * returns false without touching the ref argument. Clearing game data must leave settings intact,
 * which a further re-initialization confirms.
 */
using System.IO;
using Xunit;

/// <summary>The game data and settings files kept on disk by PersistantData.</summary>
public class SaveDataTests : EngineTest
{
    [Fact]
    public void SavedValuesReadBackFromDiskAndClearEmptiesTheFile()
    {
        bool loaded = false;
        // The assert right after the call needs the callback to have already run, so
        // initialization invokes it before returning.
        PersistantData.InitializeSaveData(() => loaded = true);
        Assert.True(loaded);

        PersistantData.GameData_StoreInt("customization money", 40);
        // Storing the same key twice overwrites it, which is why the read-back later expects 55,
        // not 40.
        PersistantData.GameData_StoreInt("customization money", 55);
        PersistantData.GameData_StoreIntArray("owned skins", new[] { 0, 3 });
        PersistantData.GameData_StoreString("last custom code", "a1b2");
        PersistantData.GameData_StoreFloatArray("BearHouse_1", new[] { 10.5f, 3f });
        PersistantData.GameData_StoreStringArray("BearHouse_names", new[] { "AAA", "BBB" });
        PersistantData.SettingsData_StoreFloat("fixed payout percentage", 0.25f);
        // Null is accepted as the callback, and each store is written to its own file, as the two
        // existence checks show.
        PersistantData.SaveGameData(null);
        PersistantData.SaveSettingsData(null);
        Assert.True(File.Exists(Path.Combine(dataDir, "ArrowHeads_Save.birb")));
        Assert.True(File.Exists(Path.Combine(dataDir, "ArrowHeads_Settings.chirp")));

        // A later start reads the files back.
        PersistantData.InitializeSaveData(null);
        int money = 0;
        int[] skins = null;
        string code = null;
        float[] scores = null;
        string[] names = null;
        float percentage = 0f;
        // Each getter returns true when the key exists and writes the value through ref; arrays
        // come back element for element.
        Assert.True(PersistantData.GameData_GetInt("customization money", ref money));
        Assert.True(PersistantData.GameData_GetIntArray("owned skins", ref skins));
        Assert.True(PersistantData.GameData_GetString("last custom code", ref code));
        Assert.True(PersistantData.GameData_GetFloatArray("BearHouse_1", ref scores));
        Assert.True(PersistantData.GameData_GetStringArray("BearHouse_names", ref names));
        Assert.True(PersistantData.SettingsData_GetFloat("fixed payout percentage", ref percentage));
        Assert.Equal(55, money);
        Assert.Equal(new[] { 0, 3 }, skins);
        Assert.Equal("a1b2", code);
        Assert.Equal(new[] { 10.5f, 3f }, scores);
        Assert.Equal(new[] { "AAA", "BBB" }, names);
        Assert.Equal(0.25f, percentage);
        // A key never stored leaves the caller's value alone.
        int missing = 7;
        Assert.False(PersistantData.SettingsData_GetInt("volume", ref missing));
        Assert.Equal(7, missing);

        // Clearing the game data writes an empty store; the settings stay.
        PersistantData.ClearGameData();
        // Reloading here, rather than reading at once, checks that the cleared state survives a
        // fresh start.
        PersistantData.InitializeSaveData(null);
        Assert.False(PersistantData.GameData_GetInt("customization money", ref money));
        Assert.True(PersistantData.SettingsData_GetFloat("fixed payout percentage", ref percentage));
    }
}
