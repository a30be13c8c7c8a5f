/*
 * Boot-scene setup. It resolves the setting path and player count and builds a six-column coin
 * ledger row per player. It then reads the language and six game-mode values from
 * DRAVALIX_htGameSetting.ini into a hashtable keyed "Root.GameMode.<name>", and finally loads
 * scene index 1. copyAsset2SDcard is a coroutine, not started here, that copies each file named in
 * a semicolon-separated list from StreamingAssets/Setting into the setting path and then loads
 * scene 1.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Framework_InitSetting : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GlobalSetting.GetSettingPath();
        GlobalSetting.GetTotalPlayers();

        // The coin ledger: a row a player, columns 0 to 5 as GlobalSetting reads and writes them.
        GlobalSetting.DRAVALIX_Coins = new Array2DFloat_Manager();
        GlobalSetting.DRAVALIX_Coins.Init(GlobalSetting.iTotalPlayers, 6);

        GlobalSetting.GetLanguage();
        GlobalSetting.DRAVALIX_htGameSetting = new Hashtable();
        foreach (string key in new string[] { "Free Play", "Tickets Out", "AttractMode", "Save Coins", "Volume", "Coins Per Game" })
        {
            GlobalSetting.DRAVALIX_htGameSetting["Root.GameMode." + key] = IniConfig.ReadString("MenuSetting", "Root.GameMode." + key,
                string.Empty, GlobalSetting.GetSettingPath() + "DRAVALIX_htGameSetting.ini");
        }

        // The scene loads only after every global above has been assigned.
        Application.LoadLevel(1);


    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator copyAsset2SDcard()
    {
        WWW www = new WWW(Application.streamingAssetsPath + "/Setting/DRAVALIX_SettingFileList.ini");
        yield return www;

        string strTempt = www.text;

        string[] strTempFileArry = strTempt.Split(';');
        int i; 
        int iFind;
      
        for (i = 0; i < strTempFileArry.Length; i++)
        {
            iFind = strTempFileArry[i].IndexOf("/");
            // Only the first folder segment is created: "a/b/c.ini" creates just "a/". An entry
            // starting with "/" gets no directory.
            if (iFind > 0)
            {
                string strDir = strTempFileArry[i].Substring(0, iFind) + "/";
                if (!Directory.Exists(GlobalSetting.GetSettingPath() + strDir))
                {
                    Directory.CreateDirectory(GlobalSetting.GetSettingPath() + strDir);
                }
            }

            www = new WWW(Application.streamingAssetsPath + "/Setting/" + strTempFileArry[i]);
            yield return www;
            // FileMode.Create overwrites any existing file with the copied bytes.
            FileStream fs = new FileStream(GlobalSetting.strSettingPath + strTempFileArry[i], FileMode.Create,FileAccess.ReadWrite,FileShare.ReadWrite);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Close();
        }
        Application.LoadLevel(1);
    }
}
