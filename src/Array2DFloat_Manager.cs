/*
 * Holds a fixed-size grid of floats, and callers must call Init before any other member because
 * cellData stays null until then. The cell helpers and the Copy, IsEqual and Memset loops all stay
 * within the current iRowCount by iColumnCount bounds. ArrayLoad and ArraySave move the grid to
 * and from a tab-separated text file under GlobalSetting.strSettingPath, with one row per line.
 */
using UnityEngine;
using System.IO;

public class Array2DFloat_Manager
{
    public float[,] cellData;
    public int iRowCount, iColumnCount;
    // Use this for initialization
    public Array2DFloat_Manager()
    {

    }

    public void Init(int iRows, int iColumns)
    {
        iRowCount = iRows;
        iColumnCount = iColumns;
        // Init allocates a new array instead of resizing the old one, so all earlier contents are
        // lost.
        cellData = new float[iRowCount, iColumnCount];
    }

    public float GetCell(int iRow, int iColoumn)
    {
        return cellData[iRow, iColoumn];
    }

    public int SetCell(int iRow, int iColoumn, float fValue)
    {
        cellData[iRow, iColoumn] = fValue;
        return 1;
    }

    public int AddCell(int iRow, int iColoumn, float fValue)
    {
        cellData[iRow, iColoumn] += fValue;

        return 1;
    }

    public int SubCell(int iRow, int iColoumn, float fValue)
    {
        cellData[iRow, iColoumn] -= fValue;

        return 1;
    }

    /// <summary>
    /// The loop uses this grid's own bounds, so srcArray needs at least as many rows and columns; a
    /// larger source only has its top-left part read.
    /// </summary>
    public void Copy(Array2DFloat_Manager srcArray)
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
    /// Uses exact float equality within this grid's bounds and returns false at the first cell that
    /// differs.
    /// </summary>
    public bool IsEqual(Array2DFloat_Manager srcArray)
    {
        for (int j = 0; j < iRowCount; j++)
        {
            for (int i = 0; i < iColumnCount; i++)
            {
                if (cellData[j, i] != srcArray.GetCell(j, i))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void Memset(float fValue)
    {
        for (int j = 0; j < iRowCount; j++)
        {
            for (int i = 0; i < iColumnCount; i++)
            {
                cellData[j, i] = fValue;
            }
        }
    }

    /// <summary>
    /// Leaves a grid with zero rows and the same column count; a grid with no columns is not
    /// changed.
    /// </summary>
    public void Clear()
    {
        if (iColumnCount > 0)
        {
            Init(0, iColumnCount);
        }
    }

    /// <summary>
    /// Fills the grid at its current size without resizing it. Lines past iRowCount and fields past
    /// iColumnCount are ignored, and cells beyond the end of a short line keep their old values.
    /// </summary>
    public bool ArrayLoad(string path, bool Append, int FirstColumn)
    {
        string strFile = GlobalSetting.strSettingPath + path;
        if (!File.Exists(strFile)) return false;

        StreamReader sr = new StreamReader(strFile);
        string js = sr.ReadToEnd();
        sr.Close();

        // Splitting on '\n' and trimming '\r' accepts either line ending. Non-empty lines are
        // moved to the front of the same array, so the lines "1\t2", "" and "3\t4" give iLines 2.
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

        if (iLines > iRowCount)
        {
            iLines = iRowCount;
        }

        for (int i = 0; i < iLines; i++)
        {
            string[] str_2 = str_1[i].Split("\t"[0]);
            iColoums = str_2.Length;

            if (iColoums > iColumnCount)
            {
                iColoums = iColumnCount;
            }

            for (int j = 0; j < iColoums; j++)
            {
                if (str_2[j] != null && str_2[j].Length > 0)
                {
                    float fValue;
                    // The parse uses the current culture's number format. An unparsable or empty
                    // field returns false, and cells already overwritten stay changed.
                    if (float.TryParse(str_2[j], out fValue))
                    {
                        cellData[i, j] = fValue;
                    }
                    else
                    {
                        return false;
                    }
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
    /// The writer replaces any existing file. A 2 by 2 grid holding 1, 2.5, 3 and 4 is written as
    /// the lines "1\t2.5" and "3\t4".
    /// </summary>
    public int ArraySave(string path, int FirstColumn, int NumberOfColumn, bool Append)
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
