/*
 * Boots the DRAVALIX cabinet framework from a copy of the repository's settings and checks its
 * parts end to end. BootFramework copies the Setting folder and ID.ini into the test data
 * directory and points the engine there. It clears the GlobalSetting and UnityUSBPanel statics
 * left by earlier tests, then runs Framework_InitSetting until it switches to the Menu scene. That
 * scene's callback is where each test adds the components under test. The tests then feed input
 * through the USB panel, simulated keys and GlobalSetting calls. They read the results back from
 * the menu text, the message bus, the written files and the SQLite coin table.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityUSB;
using Xunit;

/// <summary>The DRAVALIX cabinet framework: settings boot, board keys over the message bus to the Yes/No
/// menu, keyboard coins into the coin ledger, daily record, statistics file and SQLite coin table.</summary>
public class DravalixFrameworkTests : EngineTest
{
    /// <summary>
    /// Set by BootFramework before the Menu scene callback runs, so callbacks and asserts can read
    /// and write files there.
    /// </summary>
    string settingDir;

    /// <summary>A copy of the repository's StreamingAssets, since the framework writes its files beside its settings.</summary>
    void BootFramework(Action menuScene)
    {
        string assets = Path.Combine(dataDir, "StreamingAssets");
        settingDir = Path.Combine(assets, "Setting");
        string source = Path.Combine(RepoRoot, "Assets", "StreamingAssets");
        // A recursive copy that keeps each file's path relative to Setting, so subfolders are
        // recreated under settingDir.
        foreach (string f in Directory.GetFiles(Path.Combine(source, "Setting"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(settingDir, Path.GetRelativePath(Path.Combine(source, "Setting"), f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        File.Copy(Path.Combine(source, "ID.ini"), Path.Combine(assets, "ID.ini"));
        // Makes the engine's streaming-assets path the copy, so the framework reads and writes
        // beside these settings files.
        EngineHost.SetPaths(assets, dataDir);
        // Cleared so the framework cannot reuse paths from an earlier test's data directory.
        GlobalSetting.strSettingPath = GlobalSetting.strMenuPath = GlobalSetting.strConfigPath = GlobalSetting.strConfigReadOnlyPath = null;
        // Set to -1 so the asserts below, 4 players and language 0, show the values were read
        // during this boot.
        GlobalSetting.iLanguage = GlobalSetting.iTotalPlayers = -1;
        GlobalSetting.isInMenu = 0;
        GlobalSetting.DRAVALIX_Coins = null;
        // Clears any key state the USB panel kept from a previous test.
        UnityUSBPanel.Reset();

        // Init is registered as an empty scene. Only the Menu scene runs the test's callback.
        EngineHost.RegisterScene("Init", () => { });
        EngineHost.RegisterScene("Menu", menuScene);
        // The message manager is created before InitSetting, so messages sent while booting have
        // somewhere to go.
        new GameObject("_MessageManager").AddComponent<MessageManager>();
        new GameObject("InitSetting").AddComponent<Framework_InitSetting>();
        // Two frames are enough for InitSetting to read the settings and load the Menu scene.
        EngineHost.RunFrames(2);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(4, GlobalSetting.iTotalPlayers);
        Assert.Equal(0, GlobalSetting.iLanguage);
    }

    /// <summary>
    /// Adds a keyboard test component that reacts to the given keys. Its held-key and auto-message
    /// lists are set to empty arrays.
    /// </summary>
    static Framework_Keyboard_Test KeyboardTest(params KeyCode[] keys)
    {
        Framework_Keyboard_Test k = new GameObject("KeyboardTest").AddComponent<Framework_Keyboard_Test>();
        k.ManualTestKeys = keys;
        k.ManualTestGetKeys = new KeyCode[0];
        k.AutoTestMessage = new Framework_Keyboard_Test.AutoTestMessage_Struct[0];
        return k;
    }

    /// <summary>
    /// A key pressed on the USB panel reaches the Yes/No menu through the UART manager and the
    /// message bus. Then a keyboard key, RightArrow, confirms the menu.
    /// </summary>
    [Fact]
    public void BoardKeyMovesYesNoMenuAndKeyboardConfirms()
    {
        Framework_Menu_YesNo menu = null;
        GameObject hotBox = null;
        BootFramework(() =>
        {
            new GameObject("UART").AddComponent<Framework_UART_Manager>();
            KeyboardTest(KeyCode.RightArrow);
            GameObject root = new GameObject("YesNo");
            // Kept inactive until the value text and hot box are assigned, so the menu starts
            // fully wired.
            root.SetActive(false);
            menu = root.AddComponent<Framework_Menu_YesNo>();
            menu.Menu_entYesNoValue = new GameObject("Value");
            menu.Menu_entYesNoValue.AddComponent<TextMesh>();
            hotBox = new GameObject("HotBox");
            hotBox.AddComponent<MeshRenderer>();
            menu.Menu_entYesNoHotBox = hotBox;
            root.SetActive(true);
        });
        EngineHost.RunFrames(3);
        // At first No is selected, shown by the colour tags around it.
        Assert.Equal("Are you sure?\n[FF9933]No[-]\nYes\n", menu.Menu_entYesNoValue.GetComponent<TextMesh>().text);
        // The hot box position on the No row, compared after the move.
        Vector3 noRow = hotBox.transform.localPosition;

        UnityUSBPanel.Set(2, 0x80);                  // the panel's M key, held: one message on the press
        EngineHost.RunFrame();
        // In the first frame of the hold, the hardware input string carries the key as pressed.
        Assert.Contains("<KeyM>1</KeyM>", Framework_UART_Manager.UART_strHardWareInput);
        EngineHost.RunFrames(3);
        // Three more frames with the key still held add no second KeyM entry, so one press gives
        // one message.
        Assert.DoesNotContain("<KeyM>", Framework_UART_Manager.UART_strHardWareInput);
        UnityUSBPanel.Set(2, 0);
        Assert.Equal("0", Framework_UART_Manager.UART_StrError.Substring(0, 1));
        Assert.NotEqual(noRow, hotBox.transform.localPosition);   // the Yes row is selected
        Assert.Equal("Are you sure?\nNo\n[FF9933]Yes[-]\n", menu.Menu_entYesNoValue.GetComponent<TextMesh>().text);

        bool yes = false, no = false;
        // RightArrow is held for the first polled frame only, then released. The flags collect any
        // confirm message over four frames.
        EngineHost.SetKey(KeyCode.RightArrow, true);
        for (int i = 0; i < 4; i++)
        {
            EngineHost.RunFrame();
            EngineHost.SetKey(KeyCode.RightArrow, false);
            yes |= MessageManager.instance.WaitMessage("Menu_Confirm_Yes");
            no |= MessageManager.instance.WaitMessage("Menu_Confirm_No");
        }
        Assert.True(yes);
        Assert.False(no);
        // Confirming closes the menu's GameObject.
        Assert.False(menu.gameObject.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// Two keyboard coins and a ticket payout for player 1 should reach the coin ledger, the daily
    /// record, the statistics file, the SQLite table and a saved coin array.
    /// </summary>
    [Fact]
    public void KeyboardCoinsGoToLedgerDailyRecordAndCoinTable()
    {
        BootFramework(() =>
        {
            KeyboardTest();
            new GameObject("DailyRecord").AddComponent<DRAVALIX_DailyRecord>();
            new GameObject("GameInformation").AddComponent<Framework_GameInformation>();
        });
        // Before any coin is inserted, loading the 4-by-6 coin table gives an empty string.
        Assert.Equal("", DRAVALIX_CoinsSave.SqlLoadCoin(4, 6));
        EngineHost.RunFrame();

        // KeypadPlus and Alpha2 are each held for one frame, and each adds one coin for player
        // index 1.
        EngineHost.SetKey(KeyCode.KeypadPlus, true);
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.KeypadPlus, false);
        EngineHost.SetKey(KeyCode.Alpha2, true);
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.Alpha2, false);
        EngineHost.RunFrame();
        GlobalSetting.PayTicketsOut(1, 5);
        // Two coins in and one taken off leave GetCoinIn at 1, while the total stays 2. The 5
        // tickets paid out are counted as rest tickets.
        GlobalSetting.SubCoinIn(1, 1);
        Assert.Equal(1, GlobalSetting.GetCoinIn(1));
        Assert.Equal(2, GlobalSetting.GetTotalCoinIn(1));
        Assert.Equal(5, GlobalSetting.GetRestTickets(1));
        Framework_GameInformation.AddInfor("Stage1", "Forest");
        // The same stage info is added twice, so its row's count becomes 2.
        Framework_GameInformation.AddInfor("Stage1", "Forest");

        // 31 seconds of game time pass before the daily record and statistics files are read.
        EngineHost.RunSeconds(31f);
        string day = File.ReadAllText(Path.Combine(settingDir, "DRAVALIX_Counter_EachDay_Coins_" + LOGFORMAT.GetYearAndMonthByNow() + ".txt"));
        // The day's line holds 2 coins and 5 tickets. The last column is tickets per coin: 5 / 2 =
        // 2.50.
        Assert.Contains(LOGFORMAT.GetDateByNow() + "\t" + LOGFORMAT.GetWeekByNow() + "\t00:00\t2\t5\t2.50", day);
        Assert.Equal("Stage1\tForest\t2", File.ReadAllText(Path.Combine(settingDir, "DRAVALIX_Statistic.txt")).Trim());
        Assert.True(File.Exists(Path.Combine(settingDir, "DRAVALIX_StatisticBackup.txt")));

        string[] row = new string[6];
        for (int c = 0; c < 6; c++)
            row[c] = GlobalSetting.DRAVALIX_Coins.GetCell(1, c).ToString();
        // Saves player 1's six ledger cells as row "1" of the SQLite table.
        DRAVALIX_CoinsSave.SqlSaveCoin(row, "1", 6);
        // The load joins rows with "_" and cells with ",". Only row 1 holds data; the other three
        // rows are zeros.
        Assert.Equal("0,0,0,0,0,0_1,5,2,5,0,5_0,0,0,0,0,0_0,0,0,0,0,0", DRAVALIX_CoinsSave.SqlLoadCoin(4, 6));
        DRAVALIX_CoinsSave.CloseDB();

        // The ledger is saved to a text file and loaded into a fresh 4-by-6 array. The round trip
        // must give equal contents.
        GlobalSetting.DRAVALIX_Coins.ArraySave("DRAVALIX_Coins.txt", 0, 6, false);
        Array2DFloat_Manager loaded = new Array2DFloat_Manager();
        loaded.Init(4, 6);
        Assert.True(loaded.ArrayLoad("DRAVALIX_Coins.txt", false, 0));
        Assert.True(loaded.IsEqual(GlobalSetting.DRAVALIX_Coins));
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// A blank line between rows is skipped, not taken as the end of the file. Adding Stage2/Cave
    /// raises the existing row's count from 1 to 2 rather than adding a third row.
    /// </summary>
    [Fact]
    public void StatisticsFileWithABlankLineKeepsEveryRow()
    {
        BootFramework(() =>
        {
            // Written inside the Menu callback, after settingDir is set and before
            // Framework_GameInformation is added, so its load sees this file.
            File.WriteAllText(Path.Combine(settingDir, "DRAVALIX_Statistic.txt"), "Stage1\tForest\t2\n\nStage2\tCave\t1\n");
            new GameObject("GameInformation").AddComponent<Framework_GameInformation>();
        });
        EngineHost.RunFrame();
        Framework_GameInformation.AddInfor("Stage2", "Cave");
        Assert.Equal(2, Framework_GameInformation.DRAVALIX_Infor.iRowCount);
        // Row 1 is Stage2/Cave, and column 2 is its count, now "2".
        Assert.Equal("2", Framework_GameInformation.DRAVALIX_Infor.GetCell(1, 2));
    }

    [Fact]
    public void DailyRecordKeepsTheDayOverARestartUnderACommaCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as the decimal separator. The daily file must still be
        // written and reread with "0.50".
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            DRAVALIX_DailyRecord record = null;
            // The callback assigns the record so the test can destroy it later.
            BootFramework(() => record = new GameObject("DailyRecord").AddComponent<DRAVALIX_DailyRecord>());
            EngineHost.RunFrame();
            // 4 coins and 2 tickets make the ratio 2 / 4 = 0.50.
            DRAVALIX_DailyRecord.SetCoin(4);
            DRAVALIX_DailyRecord.SetTicket(2);
            EngineHost.RunSeconds(31f);
            UnityEngine.Object.Destroy(record.gameObject);   // the cabinet restarts
            // A new record loads the day's totals from the file. The line must still show 4 and 2
            // after it runs.
            new GameObject("DailyRecord").AddComponent<DRAVALIX_DailyRecord>();
            EngineHost.RunFrame();
            string day = File.ReadAllText(Path.Combine(settingDir, "DRAVALIX_Counter_EachDay_Coins_" + LOGFORMAT.GetYearAndMonthByNow() + ".txt"));
            Assert.Contains("\t00:00\t4\t2\t0.50", day);
        }
        finally
        {
            // Restored in finally, so later tests run under the original culture even when an
            // assert fails.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void MenuSettingsComeFromTheSettingsFile()
    {
        BootFramework(() => { });
        string ini = Path.Combine(settingDir, "DRAVALIX_htGameSetting.ini");
        // Edits the copied settings file in place, changing Free Play from 0 to 1 and Volume from
        // 10 to 7.
        File.WriteAllText(ini, File.ReadAllText(ini).Replace("Free Play = 0", "Free Play = 1").Replace("Volume = 10", "Volume = 7"));
        new GameObject("InitSetting").AddComponent<Framework_InitSetting>();   // the cabinet restarts
        EngineHost.RunFrames(2);
        Assert.Equal(1, GlobalSetting.IsFreePlay());
        Assert.Equal(7, GlobalSetting.GetSysVolume());
    }
}
