/*
 * Keeps a shared table of counts keyed by ID, or by ID plus name. Start builds and loads the
 * table, so it must run before any AddInfor call. Static AddInfor either finds a row and adds to
 * its count in the last column, or appends a new row, and then marks the table changed. Update
 * writes the primary file once at least 10 seconds have passed and there is a change, and a
 * coroutine writes the backup file 5 seconds after that.
 */
using UnityEngine;
using System.Collections;


public class Framework_GameInformation : MonoBehaviour
{
    public float m_fTimePass = 0.0f;
    static public Array2DString_Manager DRAVALIX_Infor = null;
    static bool bChange = false;
    static int m_iTimesColumn = 0;


    public int m_iTotalColumn = 3;
    void Start()
    {
        string[] aColumn = IniConfig.ReadString("GameInformation", "ColumnNameEn", string.Empty, GlobalSetting.GetConfigReadOnlyPath()).Split(',');
        m_iTotalColumn = aColumn.Length;
        // The count always sits in the last column. For example, "ID,Name,Times" gives 3 columns,
        // and counts go to column 2.
        m_iTimesColumn = m_iTotalColumn - 1;

        DRAVALIX_Infor = new Array2DString_Manager(0, m_iTotalColumn);
        // If the primary file fails to load, the partial result is cleared and the backup is
        // tried. If that also fails, the table starts empty.
        if (!DRAVALIX_Infor.ArrayLoad("DRAVALIX_Statistic.txt"))
        {
            DRAVALIX_Infor.Clear();
            if (!DRAVALIX_Infor.ArrayLoad("DRAVALIX_StatisticBackup.txt"))
            {
                DRAVALIX_Infor.Clear();
            }
        }

        bChange = false;
        m_fTimePass = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        m_fTimePass += Time.deltaTime;
        // The timer keeps running while nothing changes. After a quiet spell longer than 10
        // seconds, the next change is saved on the following frame.
        if ((m_fTimePass >= 10.0f) && bChange)
        {
            DRAVALIX_Infor.ArraySave("DRAVALIX_Statistic.txt");
            bChange = false;
            m_fTimePass = 0.0f;
            StartCoroutine(SaveBackup());
        }
    }

    IEnumerator SaveBackup()
    {
        yield return new WaitForSeconds(5.0f);
        DRAVALIX_Infor.ArraySave("DRAVALIX_StatisticBackup.txt");
    }

    static public void AddInfor(string strID,string strName=null,int iTimes=1)
    {
        int iRowIndex;
        int iTextTimes;
        int iFindRowIndex=-1;

        for (iRowIndex = 0; iRowIndex < DRAVALIX_Infor.iRowCount; iRowIndex++)
        {
            // With no name, the first row whose ID matches is taken whatever its name. With a
            // name, both the ID and column 1 must match.
            if( strName==null&& (DRAVALIX_Infor.GetCell(iRowIndex, 0) == strID))
            {
                iFindRowIndex = iRowIndex;
                break;
            }

           if ((DRAVALIX_Infor.GetCell(iRowIndex, 0) == strID) && (strName!=null)&& (DRAVALIX_Infor.GetCell(iRowIndex, 1) == strName))
            {
                iFindRowIndex = iRowIndex;
                break;
           }
        }

        if (iFindRowIndex < 0)
        {
            Array2DString_Manager DravalixAdd = null;

            // A new row is built as a one-row table and appended with Concat.
            DravalixAdd = new Array2DString_Manager(1, DRAVALIX_Infor.iColumnCount);
            DravalixAdd.SetCell(0, 0, strID);
            
            if(strName!=null)
                DravalixAdd.SetCell(0, 1, strName);
            
            DravalixAdd.SetCell(0, m_iTimesColumn, iTimes.ToString());
            DRAVALIX_Infor.Concat(DravalixAdd);
        }
        else
        {
            // A count cell that does not parse as an int is replaced by iTimes instead of being
            // added to.
            if (System.Int32.TryParse(DRAVALIX_Infor.GetCell(iFindRowIndex, m_iTimesColumn), out iTextTimes))
            {
                iTextTimes = iTextTimes + iTimes;
                DRAVALIX_Infor.SetCell(iFindRowIndex, m_iTimesColumn, iTextTimes.ToString());
            }
            else
            {
                DRAVALIX_Infor.SetCell(iFindRowIndex, m_iTimesColumn, iTimes.ToString());
            }
        }
        bChange=true;
      
    }

    static public void ClearInfor()
    {
        DRAVALIX_Infor.Clear();
    }


}
