/*
 * Holds process-wide static settings and the per-player coin and ticket counters. Paths are built
 * lazily and cached in a fixed chain: the setting folder under StreamingAssets, Config.ini inside
 * it, a menu folder chosen by Config.ini's MenuType, and ConfigReadOnly.ini inside that folder.
 * Menu options are read from the DRAVALIX_htGameSetting table through GetMenuSetting. Coin and
 * ticket counts live in numbered columns of DRAVALIX_Coins, indexed by player. Small helpers read
 * and write single tagged values in XML-like strings and copy a directory tree.
 */
using UnityEngine;
using UnityEngine.UI;

using System.IO;
using System.Collections;

public class GlobalSetting : MonoBehaviour {

    public static bool			bDebugMode;
    public static int			isInMenu = 0;
    public static int			mMenuType;
    public static int			iLanguage = -1;
    public static int			iTotalPlayers = -1;

    public static string			strSettingPath		= null;
    public static string			strMenuPath			= null;
    public static string			strConfigPath		= null;
    public static string			strConfigReadOnlyPath = null;

    public static string			strExeCurDirectory = null;	// コマンドラインのカレントディレクトリの格納用
    public static string			strBundleIdentifier = null;

    /// <summary>
    /// Rows are player indexes and numbered columns hold the counters used by the coin and ticket
    /// methods below.
    /// </summary>
    public static Array2DFloat_Manager	DRAVALIX_Coins;

    public static Hashtable		DRAVALIX_htGameSetting;

    public static RenderTexture DRAVALIX_MenuRenderTexture = null;
    public static GameObject[]	DRAVALIX_UART_errorEnt;
    public static string		DRAVALIX_UART_InputState;

    private static int[]		miTicketOutValue;

    //============
    // 指定PATH
    //============

    //----------------
    // Setting
    //----------------

    public static string GetSettingPath()
    {
        if(strSettingPath == null)
        {
            // Also records the working directory on the first call, so strExeCurDirectory stays
            // null until a path getter runs.
            strExeCurDirectory = System.Environment.CurrentDirectory + "/";
            strSettingPath = Application.streamingAssetsPath + "/Setting/";
        }
        return strSettingPath;
    }
            
    public static string GetMenuPath()
    {
        if(strMenuPath == null)
        {
            mMenuType = IniConfig.ReadInt( "GAMEMODE" , "MenuType" , 0 , GetConfigPath() );
            // For example, MenuType 2 gives ".../Setting/Menu2/". The type is read once and cached
            // together with the path.
            strMenuPath = GetSettingPath() + "Menu" + mMenuType + "/";
        }

        return strMenuPath;
    }

    public static string GetConfigPath()
    {
        if(strConfigPath == null)
        {
            strConfigPath = GetSettingPath() + "Config.ini";
        }
        return strConfigPath;
    }

    public static string GetConfigReadOnlyPath()
    {
        if( strConfigReadOnlyPath == null )
        {
            strConfigReadOnlyPath = GetMenuPath() + "ConfigReadOnly.ini";
        }
        return strConfigReadOnlyPath;
    }

    public static int GetTotalPlayers()
    {
        if(iTotalPlayers < 0)
        {
            // A negative value means not loaded yet; when the key is missing the ini default is 1
            // player.
            iTotalPlayers = IniConfig.ReadInt("GAMEMODE", "TotalPlayers", 1, GetConfigPath());
        }
        return iTotalPlayers;
    }

    public static int GetLanguage()
    {
        if( iLanguage < 0)
        {
            iLanguage = IniConfig.ReadInt("MenuSetting", "Root.Language", 0,
                GetSettingPath() + "DRAVALIX_htGameSetting.ini");
        }
        return iLanguage;
    }

    private static string[]		strLangPostfix = null;
    public static string GetLangPath(string path)
    {
        if( strLangPostfix == null)
        {
            strLangPostfix = IniConfig.ReadString("MENU", "LangPostfix", "_EN/,_CN/,_JP/",
                GetConfigReadOnlyPath()).Split(",".ToCharArray()); 
        }
        // The postfix list is read once from the read-only config and indexed by the language. For
        // example, language 1 with the default list gives path + "_CN/".
        return path + strLangPostfix[GetLanguage()];
    }


    /// <summary>
    /// Returns the text between "&lt;Tag{index}&gt;" and "&lt;/Tag{index}&gt;", and a negative
    /// index leaves the number out. For example, ("&lt;Coin2&gt;15&lt;/Coin2&gt;", "Coin", 2) gives
    /// "15". A missing tag gives an empty string.
    /// </summary>
    public static string GetXMLValueString( string strSrc , string strSubCMD , int index )
    {
        string strKeywordBgn = "<";
        strKeywordBgn += strSubCMD;
        if (index >= 0)
            strKeywordBgn += index;
        strKeywordBgn += ">";
		
        string strKeywordEnd = "<";
        strKeywordEnd += "/";
        strKeywordEnd += strSubCMD;
        if (index >= 0)
            strKeywordEnd += index;
        strKeywordEnd += ">";
		
        string strValue = string.Empty;

        int iPosBgn = strSrc.IndexOf(strKeywordBgn);
        int iPosEnd = strSrc.IndexOf(strKeywordEnd);
		
        if (iPosBgn >= 0 && iPosEnd >= 0)
        {
            int iPos = iPosBgn + strKeywordBgn.Length;
            int iLen = iPosEnd - iPos;
            strValue = strSrc.Substring( iPos , iLen );
        }

        return strValue;
    }

    public static int GetXMLValueInt( string strSrc , string strSubCMD , int index )
    {
        int IntVal;
        // Empty or non-numeric text falls back to 0.
        if ((int.TryParse(GetXMLValueString(strSrc, strSubCMD, index), out IntVal)))
        {
            return IntVal;
        }
        return 0;
    }

    /// <summary>
    /// Builds the matching tag pair; for example, ("Coin", 15, 2) gives
    /// "&lt;Coin2&gt;15&lt;/Coin2&gt;", which GetXMLValueInt reads back as 15.
    /// </summary>
    public static string SetXMLValue( string strSubCMD , int iValue , int iIndex )
    {
        string strKeywordBgn = "<";
        strKeywordBgn += strSubCMD;
        if (iIndex >= 0)
            strKeywordBgn += iIndex;
        strKeywordBgn += ">";
		
        strKeywordBgn += iValue;
		
        string strKeywordEnd = "<";
        strKeywordEnd += "/";
        strKeywordEnd += strSubCMD;
        if (iIndex >= 0)
            strKeywordEnd += iIndex;
        strKeywordEnd += ">";

        return strKeywordBgn + strKeywordEnd;

    }

    //==============
    // 投入
    //==============

    public static void InsertCoins(int pcIndex, int iValue)
    {
        // Column 0 is what GetCoinIn reads and SubCoinIn takes from. Column 2 only grows here and
        // is what GetTotalCoinIn returns. The same amount is also passed to the daily record.
        DRAVALIX_Coins.AddCell(pcIndex, 0, (float)iValue);
        DRAVALIX_Coins.AddCell(pcIndex, 2, (float)iValue);
        DRAVALIX_DailyRecord.SetCoin(iValue);
    }

    public static int GetCoinIn( int pcIndex)
    {
        return (int)DRAVALIX_Coins.GetCell(pcIndex, 0);
    }

    public static int SubCoinIn(int pcIndex, int Coins)
    {
        return DRAVALIX_Coins.SubCell(pcIndex, 0, (float)Coins);
    }

    public static int GetTotalCoinIn(int pcIndex)
    {
        return (int)DRAVALIX_Coins.GetCell(pcIndex, 2);
    }

    public static int GetRestTickets(int pcIndex)
    {
        return (int)DRAVALIX_Coins.GetCell(pcIndex, 5);
    }

    public static void PausePlayer()
    {
        // In the editor nothing happens. Elsewhere it toggles between 0 and 1, and any scale below
        // 1 counts as paused and is reset to 1.
        if( !Application.isEditor )
        {
            if (Time.timeScale >= 1.0f)
                Time.timeScale = 0f;
            else
                Time.timeScale = 1f;
        }
    }


    //-----------
    // チケット
    //-----------

    public static void PayTicketsOut(int pcIndex, int iValue)
    {
        // With tickets-out off in the menu settings nothing is counted. Otherwise columns 1, 3 and
        // 5 all grow by the same amount, and column 5 is what GetRestTickets reads.
        if (IsTicketOut() > 0)
        {
            DRAVALIX_Coins.AddCell(pcIndex, 1, (float)iValue);
            DRAVALIX_Coins.AddCell(pcIndex, 3, (float)iValue);
            DRAVALIX_Coins.AddCell(pcIndex, 5, (float)iValue);
            DRAVALIX_DailyRecord.SetTicket(iValue);
        }
    }

    //--------
    // 設定
    //--------

    public static int IsFreePlay()
    {
        // These menu switches and numbers come from the game settings table; the second argument
        // is used only when that table is not loaded.
        return (int)GetMenuSetting("Root.GameMode.Free Play", 0f);
    }

    public static int IsTicketOut()
    {
        return (int)GetMenuSetting("Root.GameMode.Tickets Out", 1f);
    }

    public static int IsAttractMode()
    {
        return (int)GetMenuSetting("Root.GameMode.AttractMode", 0f);
    }

    public static int IsSaveCoins()
    {
        return (int)GetMenuSetting("Root.GameMode.Save Coins" , 1f);
    }

    public static int GetSysVolume()
    {
        return (int)GetMenuSetting("Root.GameMode.Volume" , 10f);
    }

    public static int GetCoinsPerRound()
    {
        return (int)GetMenuSetting("Root.GameMode.Coins Per Game" , 1f);
    }

    //----------
    // 残り
    //-----------
    public static bool bCallSetGameStart = false;
    /// <summary>
    /// Runs once, because bCallSetGameStart blocks later calls. For each player with tickets left
    /// in column 5, column 1 is overwritten with that count.
    /// </summary>
    public static void SetGameStart()
    {
        if (bCallSetGameStart)
            return;
        // Loops over the cached iTotalPlayers, which is -1 until GetTotalPlayers has run. In that
        // case no player is touched, but the flag is still set.
        for (int iPlayer = 0; iPlayer < iTotalPlayers; iPlayer++)
        {
            if( GetRestTickets( iPlayer ) > 0 )
                DRAVALIX_Coins.SetCell(iPlayer, 1, GetRestTickets(iPlayer));
        }
        bCallSetGameStart = true;
    }

    public static bool bMenuTouchMode = false;
    //---------
    // 読込
    //---------
    public static float GetMenuSetting(string Key = "Root.GameMode.Free Play" , float fDefaultValue = -178f)
    {
        string strValue;

        if (DRAVALIX_htGameSetting != null)
            strValue = DRAVALIX_htGameSetting[Key].ToString();
        else
            return fDefaultValue;

        float fVol = 0;

        float.TryParse(strValue, out fVol);


        return fVol;
    }

    //==============
    // ライブラリ
    //==============

    public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
    {
        // Copies every file of the source folder into the destination, creating the destination
        // when needed. With copySubDirs it recurses into each subfolder under the same name.
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);
        DirectoryInfo[] dirs = dir.GetDirectories();

        // If the source directory does not exist, throw an exception.
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        // If the destination directory does not exist, create it.
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }
 
 
        // Get the file contents of the directory to copy.
        FileInfo[] files = dir.GetFiles();
 
        foreach (FileInfo file in files)
        {
            // Create the path to the new copy of the file.
            string temppath = Path.Combine(destDirName, file.Name);
 
            // Copy the file.
			file.CopyTo(temppath, false);
        }
 
        // If copySubDirs is true, copy the subdirectories.
        if (copySubDirs)
        {
 
            foreach (DirectoryInfo subdir in dirs)
            {
                // Create the subdirectory.
                string temppath = Path.Combine(destDirName, subdir.Name);
 
                // Copy the subdirectories.
				DirectoryCopy(subdir.FullName, temppath, copySubDirs);
            }
        }
    }

    public static string GetPackageName()
    {
        return string.Empty;
    }
}
