/*
 * Small static helpers for paths, string parsing, file listing and debug output.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class UnityHelper
{
    public static string GetApplicationPath()
    {
        // In the Windows editor this returns the data folder itself. Elsewhere it returns that
        // folder followed by /../, which points at its parent.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
                return Application.dataPath;
            default:
                break;
        }
        return Application.dataPath + "/../";
    }

    public static Vector3 ToVector3(string strVector)
    {
        strVector = strVector.Replace("(", string.Empty);
        strVector = strVector.Replace(")", string.Empty);
        string[] str = strVector.Split(",".ToCharArray());
        // Parentheses are stripped first, so "(1, 2, 3)" becomes (1, 2, 3). The string needs at
        // least three comma-separated parts, and each is parsed in the current culture.
        Vector3 v = new Vector3(float.Parse(str[0]), float.Parse(str[1]), float.Parse(str[2]));

        return v;
    }

    public static string[] GetFiles(string dirPath)
    {
        string[] Files = Directory.GetFiles(dirPath);
        for(int i = 0; i < Files.Length; i++){
            // Backslashes are turned into forward slashes so paths look the same on every
            // platform.
            Files[i] = Files[i].Replace("\\", "/");
        }
        return Files;
    }

    public static void DebugPrint(Hashtable table)
    {
        foreach (DictionaryEntry entry in table)
        {
            Debug.Log(entry.Key + "=" + entry.Value);
        }
    }

    public static bool IsNumeric(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        for (int i = 0; i < str.Length; i++)
        {
            // char.IsNumber also accepts non-ASCII numeric characters, while a sign or decimal
            // point makes the result false; "-1" returns false.
            if (!char.IsNumber(str, i))
            {
                return false;
            }
        }
        return true;
    }
}
