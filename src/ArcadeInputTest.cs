/*
 * Polls a serial link every frame and shows the raw reply as binary text. Awake sizes the buffers
 * and Start creates the UART object. Each Update then builds the 16-byte outgoing frame (header,
 * two counters, checksum) and exchanges it through Routine. When Routine returns 1, the reply is
 * validated and displayed. The read buffer and its returned length are shared by Routine, the
 * checksum check (which realigns and consumes the frame in place) and the display method.
 * OnDisable closes the link.
 */
using UnityEngine;
using GarreDor;
using UnityEngine.UI;


public class ArcadeInputTest : MonoBehaviour
{

    public Text displayText;

    #region 变量




    protected byte[] UART_Write_buf;            //串口写数据
    protected byte[] UART_Read_buf;             //串口读取数据
    UART mUART;

    public UART_WriteManager[] UART_Write_ControlData;
    public UART_ReadManager[] UART_Read_ControlData;
    public UART_ReadManager[] UART_Read_ControlDataBak;




    private int iWriteLen;                      //写长数据
    private int iReadLen;                       //读长数据
    private int iReadReturnLen;                 //读回返长数据
    private float fPassTime;

    private int mCheckSumErrorTime;
    private int BreakTime;

    private const int WRITE_SIGN = 1;           //标志当前为写状态
    private const int READ_SIGN = 2;            //标志当前为读状态
    private int iWriteOrRead;                   //读写标志，

    private int miPCsendFrames;                         //PC机发送帧数
    private int miPCReceiveFrames;                      //PC机接收帧数


    [HideInInspector]
    public float fTotal;

    [HideInInspector]
    public float fFPS;                          //当前FPS

    public int fRunFrames;                      //运行帧数
    public static string UART_StrError;         //记录数据有效性"0" is right
    public static string UART_strHardWareOutput;//记录IO信息
    public static string UART_strHardWareInput; //记录ADC的数值

    #endregion




    #region 运行代码
    protected virtual void Awake()
    {
        UART_Write_buf = new byte[16];
        // The read buffer is twice the frame length, so a whole frame can still fit after leading
        // bytes that the header search skips.
        UART_Read_buf = new byte[2 * 16];
    }

    void Start()
    {
        iWriteLen = 16;
        iReadLen = 16;
        UART_StrError = "0";
        UART_strHardWareOutput = string.Empty;
        iWriteOrRead = WRITE_SIGN;
        iReadReturnLen = 0;


        mUART = new UART(iWriteLen, iReadLen);
        int VID = System.Convert.ToInt32(IniConfig.ReadString("ID", "VID", "483", Application.streamingAssetsPath + "/ID.ini"));
        int PID = System.Convert.ToInt32(IniConfig.ReadString("ID", "PID", "5750", Application.streamingAssetsPath + "/ID.ini"));
    }

    // Update is called once per frame
    private void Update ()
    {
        CommunicationUpdate();
        // Routine takes the prepared write buffer, fills the read buffer and reports the returned
        // byte count; only a result of 1 leads to parsing.
        if (1 == mUART.Routine(UART_Write_buf, UART_Read_buf, out iReadReturnLen))
        {
            if (UART_ReadDataCheckumOK())
            {
                DisplayText();
            }

        }
    }

    void OnDisable()
    {
        mUART.Close();
    }

    bool UART_ReadDataCheckumOK()
    {

        // With fewer bytes than one frame nothing is consumed, so the data is kept for a later
        // call.
        if (iReadReturnLen < iReadLen)
        {
            return false;
        }

        int i;
        int j;
        int StartUpIndex = 0;
        //find head
        StartUpIndex = iReadReturnLen;
        // Looks for the first 0xAA header byte; if none matches, StartUpIndex stays at the
        // returned length.
        for (i = 0; i < iReadReturnLen; i++)
        {
            if (UART_Read_buf[i] == 0xAA)
            {
                StartUpIndex = i;
                break;
            }


        }
        if (StartUpIndex >= iReadReturnLen) //not found head
        {
            // Without a header the whole reply is discarded.
            iReadReturnLen = 0;
            return false;
        }
        if (StartUpIndex != 0)
        {
            // Shifts the frame to index 0, e.g. a header at 3 in 20 returned bytes moves 17 bytes
            // down and leaves a length of 17.
            for (i = 0; i < iReadReturnLen - StartUpIndex; i++)
            {
                UART_Read_buf[i] = UART_Read_buf[i + StartUpIndex];
            }
            iReadReturnLen -= StartUpIndex;
        }
        // Dropping the bytes before the header can leave less than a full frame.
        if (iReadReturnLen < iReadLen)
        {
            return false;
        }
        ///check data valid
        j = 0;
        // Sums bytes 0 to 14, then keeps the low byte of the complement; a sum of 0x55 gives 0xAA.
        for (i = 0; i < iReadLen-1; i++)
        {
                j += UART_Read_buf[i];
        }
        j = ~j;
        j &= 0xFF;
        // After the loop i is iReadLen - 1, so byte 15 is the checksum; pass or fail, one frame
        // length is consumed.
        if (UART_Read_buf[i] != j)
        {
            iReadReturnLen -= iReadLen;
            return false;
        }
        iReadReturnLen -= iReadLen;
        return true;




    }
    /// <summary>
    /// 显示读取的数据
    /// </summary>
    void DisplayText()
    {

        string tempString = "Arcade Stick Input:";

    

        //show joystick data
        for (int i = 0; i < 16; i++)
        {
            // Convert gives no leading zeros, so the value 5 becomes "101" and is padded to
            // "00000101".
            string s = System.Convert.ToString(UART_Read_buf[i], 2);
            while (s.Length < 8)  //Binary to 8 bit string.
            {
                s = "0" + s;
            }
            tempString += "FrameData " + i + ": " + s +" ";
           
        }
        displayText.text = tempString;
    }
    void CommunicationUpdate()
    {
        // The outgoing frame starts with 0x55; bytes 13 and 14 carry the low byte of each frame
        // counter.
        UART_Write_buf[0] = 0x55;
        UART_Write_buf[13] = (byte)miPCsendFrames;
        UART_Write_buf[14] = (byte)miPCReceiveFrames;
        int iSum = 0;
        for (int i = 0; i < iWriteLen - 1; i++)
        {
            iSum += UART_Write_buf[i];
        }
        // The last byte is the complemented low byte of the sum of the first 15 bytes; the read
        // check uses the same rule.
        UART_Write_buf[iWriteLen - 1] = (byte)(~iSum & 0xff);
    }
    #endregion

}
