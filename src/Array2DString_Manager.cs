/*
 * Holds a grid of strings that can start unsized, with both counts at -1, and take its shape from
 * the first file it loads. Init allocates the grid, and Copy and Concat move rows between grids.
 * ArrayLoad either overwrites the top rows or appends the file's lines below the existing rows.
 * ArraySave writes every row back as tab-separated text.
 */
using UnityEngine;
using System.IO;

public class Array2DString_Manager
{
    public string[,] cellData;
    public int iRowCount, iColumnCount;

    /// <summary>
    /// With the default arguments both counts stay -1 and cellData stays null. ArrayLoad reads that
    /// pair as the signal to size the grid from the file.
    /// </summary>
    public Array2DString_Manager(int iRows = -1, int iColumns = -1)
    {
        iRowCount = iRows;
        iColumnCount = iColumns;

        if (iRows >= 0 && iColumns > 0)
        {
            Init(iRows, iColumns);
        }
    }

    public void Init(int iRows, int iColumns)
    {
        iRowCount = iRows;
        iColumnCount = iColumns;
        cellData = new string[iRowCount, iColumnCount];
    }

    public string GetCell(int iRow, int iColoumn)
    {
        return cellData[iRow, iColoumn];
    }

    public int SetCell(int iRow, int iColoumn, string strValue)
    {
        cellData[iRow, iColoumn] = strValue;

        return 1;
    }

    public void Copy(Array2DString_Manager srcArray)
    {
        for (int j = 0; j < iRowCount; j++)
        {
            for (int i = 0; i < iColumnCount; i++)
            {
                cellData[j, i] = srcArray.GetCell(j, i);
            }
        }
    }

    /// <summary>
    /// Copies every row of srcArray into this grid from iStartRow down, across this grid's column
    /// count only. The target therefore needs room for iStartRow plus the source's row count.
    /// </summary>
    public void Copy(string[,] srcArray, int iStartRow)
    {
        for (int j = 0; j < srcArray.GetLength(0); j++)
        {
            for (int i = 0; i < iColumnCount; i++)
            {
                cellData[j + iStartRow, i] = srcArray[j, i];
            }
        }
    }

    /// <summary>
    /// The result puts srcArray's rows first and the old rows after them. A 2-row grid joined with
    /// a 3-row source becomes 5 rows, with the source in rows 0 to 2 and the old rows in 3 and 4.
    /// Both grids need the same column count.
    /// </summary>
    public void Concat(Array2DString_Manager srcArray)
    {
        string[,] strTmpArray = cellData;
        iRowCount += srcArray.iRowCount;
        cellData = new string[iRowCount, iColumnCount];

        Copy(srcArray.cellData, 0);
        Copy(strTmpArray, srcArray.iRowCount);
    }

    /// <summary>
    /// Returns 1 when every cell within this grid's bounds matches by string value, and 0
    /// otherwise.
    /// </summary>
    public int IsEqual(Array2DString_Manager srcArray)
    {
        for (int j = 0; j < iRowCount; j++)
        {
            for (int i = 0; i < iColumnCount; i++)
            {
                if (cellData[j, i] != srcArray.GetCell(j, i))
                {
                    return 0;
                }
            }
        }
        return 1;
    }

    public void Memset(string strValue)
    {
        for (int j = 0; j < iRowCount; j++)
        {
            for (int i = 0; i < iColumnCount; i++)
            {
                cellData[j, i] = strValue;
            }
        }
    }

    public void Clear()
    {
        if (iColumnCount > 0)
        {
            Init(0, iColumnCount);
        }
    }

    public bool ArrayLoad(string path, bool Append = true, int FirstColumn = 0)
    {
        string strFile = GlobalSetting.strSettingPath + path;
        if (!File.Exists(strFile)) return false;

        StreamReader sr = new StreamReader(strFile);
        string js = sr.ReadToEnd();
        sr.Close();

        string[] str_1 = js.Split("\n"[0]);

        int iLines = 0, iColoums = 0;
        for (int i = 0; i < str_1.Length; i++)
        {
            str_1[i] = str_1[i].Trim('\r');
            if (str_1[i].Length >= 1)
            {
                str_1[iLines++] = str_1[i];
            }
        }
        if (iLines <= 0)
        {
            return false;
        }

        // k is the target row for the file's first line.
        int k;
        string[] str_2;
        // Appending to an unsized grid sizes it from the line count and the first line's field
        // count. Appending to a sized grid keeps its columns, grows it by the line count and
        // copies the old rows to the top. For example, 3 rows plus a 2-line file gives 5 rows,
        // with the file in rows 3 and 4.
        if (Append)
        {
            if (iRowCount < 0 && iColumnCount < 0)
            {
                k = 0;
                str_2 = str_1[0].Split("\t"[0]);
                iColoums = str_2.Length;
                Init(iLines, iColoums);
            }
            else
            {
                k = iRowCount;
                string[,] strTmpArray = cellData;
                iRowCount += iLines;
                cellData = new string[iRowCount, iColumnCount];

                Copy(strTmpArray, 0);
            }
        }
        else
        {
            if (iRowCount < 0 && iColumnCount < 0)
            {
                k = 0;
                str_2 = str_1[0].Split("\t"[0]);
                iColoums = str_2.Length;
                Init(iLines, iColoums);
            }

            // Overwriting starts at row 0 and never grows a sized grid, so lines past iRowCount
            // are dropped.
            k = 0;
            if (iLines > iRowCount)
            {
                iLines = iRowCount;
            }
        }

        for (int i = 0; i < iLines; i++)
        {
            str_1[i] = str_1[i].Trim('\r');
            str_2 = str_1[i].Split("\t"[0]);

            iColoums = str_2.Length;

            // Extra tab fields are ignored. A shorter line leaves its remaining cells as they
            // were, which is null in a newly made grid.
            if (iColoums > iColumnCount)
            {
                iColoums = iColumnCount;
            }

            for (int j = 0; j < iColoums; j++)
            {
                // An empty field, or one containing a NUL character, stops the load with false;
                // rows already written are kept.
                if (!string.IsNullOrEmpty(str_2[j]) && !str_2[j].Contains("\0"))
                {
                    cellData[i + k, j] = str_2[j];
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Replaces any existing file, and null cells are written as empty fields.
    /// </summary>
    public int ArraySave(string path, int FirstColumn = 0, int NumberOfColumn = 0, bool Append = false)
    {
        StreamWriter sw;

        sw = new StreamWriter(GlobalSetting.strSettingPath + path);

        for (int j = 0; j < iRowCount; j++)
        {
            string strSave = string.Empty;
            for (int i = 0; i < iColumnCount; i++)
            {
                strSave += string.Format("{0}", cellData[j, i]);

                if (i + 1 < iColumnCount)
                {
                    strSave += ("\t");
                }
            }
            sw.WriteLine(strSave);
        }
        sw.Close();

        return 1;
    }
}
