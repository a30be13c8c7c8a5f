/*
 * Runs a two-row yes/no prompt drawn in a single TextMesh, with the title and row texts read per
 * language from ini settings. Awake makes two invisible collider boxes under this object, one per
 * row. OnEnable resets the selection and reloads the texts from mStrYesNoSection. Each Update
 * moves the highlight on arrow keys, KeyM or clicks, redraws the text and moves the visible hot
 * box. On left or right arrow it sends Menu_Confirm_Yes or Menu_Confirm_No and then deactivates
 * the object.
 */
using UnityEngine;

public class Framework_Menu_YesNo : MonoBehaviour
{
    static string[] mStrYesNoTitle = null;
    public GameObject Menu_entYesNoValue;
    public GameObject Menu_entYesNoHotBox;

    int iYesiCurrentRow;                //位置
    static string[] mStrYesNo;
    /// <summary>
    /// Other code sets this before enabling the prompt. OnEnable replaces it with "MENUTIP" when
    /// the chosen section has no usable title.
    /// </summary>
    public static string mStrYesNoSection;

    float fHotBox_H;
    float fHotBox_T;
    Vector3[] v3HotBoxPos;

    // Use this for initialization
    void Awake()
    {
        //字体设置
        int iFontSize = IniConfig.ReadInt("MENU", "FontSize", 40, GlobalSetting.GetConfigReadOnlyPath());
        TextMesh YesNo = Menu_entYesNoValue.GetComponent<TextMesh>();
        YesNo.fontSize = iFontSize;
        // Scales the hot box height by fontSize / 40, so a font size of 60 makes it 1.5 times as
        // tall; this happens before the copies below are made.
        Menu_entYesNoHotBox.transform.localScale = new Vector3(Menu_entYesNoHotBox.transform.localScale.x, Menu_entYesNoHotBox.transform.localScale.y * (float)iFontSize / 40.0f, Menu_entYesNoHotBox.transform.localScale.z);

        //热区
        fHotBox_H = IniConfig.ReadFloat("MENU", "HotBox_H", 4.6f, GlobalSetting.GetConfigReadOnlyPath());
        fHotBox_T = IniConfig.ReadFloat("MENU", "HotBox_T", 2.5f, GlobalSetting.GetConfigReadOnlyPath());
        v3HotBoxPos = new Vector3[2];

        for (int i = 0; i < 2; i++)
        {
            //generate
            GameObject hb = (GameObject)Instantiate(Menu_entYesNoHotBox);
            //hierarchy
            hb.transform.parent = gameObject.transform;
            //Position
            v3HotBoxPos[i] = new Vector3(Menu_entYesNoHotBox.transform.localPosition.x, Menu_entYesNoValue.transform.position.y - fHotBox_T - (i + 1) * fHotBox_H, Menu_entYesNoHotBox.transform.localPosition.z);
            hb.transform.localPosition = v3HotBoxPos[i];
            //Colider
            hb.AddComponent<BoxCollider>();
            // Each copy is named after its row index, 0 or 1, and keeps only its collider because
            // its renderer is removed.
            hb.name = (i).ToString();
            //Visible
            Destroy(hb.GetComponent<MeshRenderer>());
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        iYesiCurrentRow = 0;

        //默认文本
        if (IniConfig.ReadString(mStrYesNoSection, "YesNOTitle", "e", GlobalSetting.GetConfigReadOnlyPath()).Length <= 2)
        {
            mStrYesNoSection = "MENUTIP";
        }
        // Both keys hold one comma-separated entry per language, chosen by
        // GlobalSetting.iLanguage. Within the row entry, a literal backslash-n separates the two
        // rows.
        mStrYesNoTitle = IniConfig.ReadString(mStrYesNoSection, "YesNOTitle", string.Empty, GlobalSetting.GetConfigReadOnlyPath()).Split(","[0]);
        mStrYesNo = IniConfig.ReadString(mStrYesNoSection, "YesNO", string.Empty, GlobalSetting.GetConfigReadOnlyPath()).Split(","[0]);

        for (int i = 0; i < mStrYesNo.Length; i++)
        {
            mStrYesNo[i] = mStrYesNo[i].Replace("\\n", "\n");
        }

        Menu_entYesNoValue.GetComponent<TextMesh>().text = mStrYesNoTitle[GlobalSetting.iLanguage] + "\n" + mStrYesNo[GlobalSetting.iLanguage];
    }

    // Update is called once per frame
    void Update()
    {
        int iNewRow;
        // Clicking the row that is already highlighted confirms it by sending KeyLeftArrow.
        // Clicking the other row only moves the highlight there.
        if (MessageManager.instance.WaitMessage("Click", gameObject, out iNewRow))
        {
            if (iYesiCurrentRow == iNewRow)
            {
                MessageManager.instance.SendMessage("KeyLeftArrow", null);
            }
            iYesiCurrentRow = iNewRow;
        }
        if (MessageManager.instance.WaitMessage("KeyDownArrow") || MessageManager.instance.WaitMessage("KeyM"))
        {
            iYesiCurrentRow++;
        }
        else if (MessageManager.instance.WaitMessage("KeyUpArrow"))
        {
            iYesiCurrentRow--;
        }

        // Wraps the selection around in both directions between rows 0 and 1.
        if (iYesiCurrentRow >= 2)
        {
            iYesiCurrentRow = 0;
        }
        else if (iYesiCurrentRow < 0)
        {
            iYesiCurrentRow = 1;
        }

        //文字颜色
        string str = mStrYesNoTitle[GlobalSetting.iLanguage] + "\n" + mStrYesNo[GlobalSetting.iLanguage];
        string[] strArray = str.Split("\n"[0]);
        // The text is title line then row lines, so row r is at index r + 1. It is rebuilt from the
        // ini rows each frame, so only the current row carries the colour tag.
        if (!strArray[iYesiCurrentRow + 1].Contains("[FF9933]"))
        {
            strArray[iYesiCurrentRow + 1] = "[FF9933]" + strArray[iYesiCurrentRow + 1] + "[-]";
        }

        string strResult = string.Empty;
        for (int i = 0; i < strArray.Length; i++)
        {
            strResult += strArray[i];
            strResult += "\n";
        }
        Menu_entYesNoValue.GetComponent<TextMesh>().text = strResult;

        //热区
        Menu_entYesNoHotBox.transform.localPosition = v3HotBoxPos[iYesiCurrentRow];

        //选中
        if (MessageManager.instance.WaitMessage("KeyLeftArrow") || MessageManager.instance.WaitMessage("KeyRightArrow"))
        {
            // Row 1, the lower row, sends the yes message, and row 0 sends no.
            if (iYesiCurrentRow > 0)
            {
                MessageManager.instance.SendMessage("Menu_Confirm_Yes", null);
            }
            else
            {
                MessageManager.instance.SendMessage("Menu_Confirm_No", null);
            }

            gameObject.SetActive(false);
        }
    }
}
