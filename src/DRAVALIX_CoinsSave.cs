/*
 * Keeps a table of coin counters in a SQLite file under the setting folder and hands it to callers
 * as one delimited string. SqlLoadCoin opens the database into the shared static sqlCoins, creates
 * the table if needed, seeds or pads it with zero rows, and then serializes it. SqlSaveCoin and
 * CloseDB reuse that same connection, so SqlLoadCoin has to run first.
 */
using UnityEngine;

using System.Data;
using Mono.Data.Sqlite;

public class DRAVALIX_CoinsSave : MonoBehaviour {

    public static SQLHelper sqlCoins;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Columns are joined by ',' and rows by '_' in ID order, and the ID itself is left out. For
    /// example, iColumns 3 with two stored rows gives "1,0,5_2,0,0". A freshly created table gets
    /// iRows zero rows and returns an empty string.
    /// </summary>
    public static string SqlLoadCoin(int iRows, int iColumns )
    {
        string strData = string.Empty;

        int i;
        int iRow;

        int iColumnsNew = iColumns + 1;

        sqlCoins = new SQLHelper();

        // Reads strSettingPath directly, so GlobalSetting.GetSettingPath must already have filled
        // it.
        sqlCoins.OpenDB(GlobalSetting.strSettingPath + "DRAVALIX_Coins.db");

        string[] fieldsName = new string[iColumnsNew];
        string[] fieldsType = new string[iColumnsNew];

        for (i = 0; i < iColumns; i++)
        {
            fieldsName[i] = "Col" + i.ToString();
            fieldsType[i] = "TEXT";
        }

        // After the loop i equals iColumns, so ID is the last column; that same slot later
        // receives each row's ID.
        fieldsName[i] = "ID";
        fieldsType[i] = "TEXT";

        sqlCoins.CreateTable("DRAVALIX_Coins", fieldsName, fieldsType);

        if (sqlCoins.IsTableEmpty("DRAVALIX_Coins"))
        {
            UnityEngine.Debug.Log("TableEmpty");

            for (i = 0; i < iColumns; i++)
            {
                fieldsType[i] = "0";
            }

            iRow = 0;
            for (; iRow < iRows; iRow++)
            {
                fieldsType[i] = iRow.ToString();
                // fieldsType is reused as the row values, and a string[] passes straight through
                // params object[]. Each row is therefore "0",…,"0" followed by its ID as text.
                sqlCoins.Insert("DRAVALIX_Coins", fieldsType);
            }

            return strData;
        }

        IDataReader reader = sqlCoins.ReadFullTableByAsc("DRAVALIX_Coins");

        if (false == reader.Read())
            return string.Empty;

        iRow = 0;

        while (true)
        {
            for (int iColumn = 0; iColumn < iColumnsNew - 1 ; )
            {
                strData += reader.GetValue(iColumn);
                iColumn++;
                if (iColumn < iColumnsNew - 1)
                    strData += ",";
            }

            iRow++;
            if (reader.Read())
            {
                strData += "_";
            }
            else
                break;
        }
        /// <remarks> 这里会出现没数据的情况 </remarks>
        if (iRow >= iRows)
        {
            // Rows beyond iRows are still included in the result.
            return strData;
        }

        for (i = 0; i < iColumns; i++)
            fieldsType[i] = "0";

        // Missing rows are padded with zeros and appended to the rows already read.
        for (; iRow < iRows; iRow++)
        {
            // IDs continue from the number of rows read; for example, 3 stored rows and iRows 5
            // add IDs "3" and "4".
            fieldsType[i] = iRow.ToString();
            sqlCoins.Insert("DRAVALIX_Coins", fieldsType);
            strData += "_" + string.Join(",", fieldsType, 0, iColumns);
        }

        return strData;
    }

    public static void SqlSaveCoin( string[] strValue , string strID , int iColumns )
    {
        int i;
        string[] fieldsName = new string[iColumns];
        for (i = 0; i < iColumns; i++)
            fieldsName[i] = "Col" + i.ToString();
        // strValue needs at least iColumns entries, and only the row whose ID equals strID
        // changes.
        sqlCoins.Update("DRAVALIX_Coins", fieldsName, strValue, "ID", strID);
    }

    public static void CloseDB()
    {
        if (sqlCoins != null)
            sqlCoins.CloseDB();
    }
}
