/*
 * Connects the game to a USB-attached board by exchanging fixed-length frames whose bit-field
 * layout comes from two tab-separated ini tables, one for outputs and one for inputs. Each Update
 * first applies tagged commands that other code left in UART_strHardWareOutput. It then packs the
 * output fields into a frame with a 0x55 header and a complemented-sum checksum and exchanges it
 * through GarreDor.UART. A reply that starts at 0xAA and passes its checksum is unpacked into
 * UART_ReadManager entries, which turn raw bits into press, pass-through or auto-repeat values.
 * Those values are then published in UART_strHardWareInput and through MessageManager.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// One outgoing bit field, read from one row of the write table. Data is the value packed into the
/// next frame. For accumulating fields, TmpBuf holds a count that still has to be sent.
/// </summary>
[System.Serializable]
public struct UART_WriteManager
{
    public string Name;
    public int Data;
    public int Bits;

    public int TmpBuf;
    public int Accumulation;        //0:将Data赋到buf上   1：加到buf上，通过发送后清除

    /// <summary>
    /// Names starting with Ticket always accumulate, whatever the table says. Data and TmpBuf are
    /// reset to 0, so the values the table gave them are discarded.
    /// </summary>
    public void init()
    {
        if (Name.IndexOf("Ticket") == 0)
        {
            Accumulation = 1;
        }
        if (Bits <= 0)
        {
            Debug.LogError(string.Format("{0}: {1}{2}", GetType().FullName, Name, " Bits is 0!!"));
        }
        Data = 0;
        TmpBuf = 0;
    }
}

/// <summary>
/// One incoming bit field. Data holds the value SetValue derives from the raw bits of each new
/// frame. TmpAccuBuf counts the consecutive frames in which the raw value was nonzero.
/// </summary>
[System.Serializable]
public struct UART_ReadManager
{
    public string Name;
    public int Data;
    public int Bits;

    public int HardWareTest;
    public int TmpAccuBuf;

    public int IOType;
    public int Interval;


    public int Condition;
    public int MessageSign;

    /// <summary>
    /// Key, Coin, Ticketreturn and TicketOver entries are reported only when Data is at least 1.
    /// All other entries keep the table's Condition.
    /// </summary>
    public void init()
    {
        if (Name.Contains("Key") || Name.Contains("Coin") || Name.Contains("Ticketreturn") || Name.Contains("TicketOver"))
        {
            Condition = 1;
        }
        if (Bits <= 0)
        {
            Debug.LogError(string.Format("{0}: {1}{2}", GetType().FullName, Name, " Bits is 0!!"));
        }
        Data = 0;
        TmpAccuBuf = 0;
    }

    /// <summary>
    /// IOType -1 gives 1 only on the first frame of a press. Its counter jumps back to 2 at 200, so
    /// it never returns to 1 while the input is held. IOType -2 passes the raw value through. A
    /// positive IOType auto-repeats: with 30 and Interval 10, Data is 1 on frames 1, 30, 40, 50 and
    /// 60. At 61 the counter drops to 31, so the 10-frame rhythm continues. Any other IOType leaves
    /// Data unchanged. A raw 0 clears both values in every case.
    /// </summary>
    public void SetValue(int iCurValue)
    {
        //循环
        if (IOType == -1)
        {
            TmpAccuBuf++;
            //最大值
            if (TmpAccuBuf >= 200)
            {
                TmpAccuBuf = 2;
            }
            if (TmpAccuBuf == 1)
            {
                Data = 1;
            }
            else
            {
                Data = 0;
            }
        }
        //单发
        else if (IOType == -2)
        {
            Data = iCurValue;
        }
        //连打
        else if (IOType >= 1)
        {
            TmpAccuBuf++;
            //最大值
            if (TmpAccuBuf > IOType * 2)
            {
                TmpAccuBuf -= IOType;
            }
            if (TmpAccuBuf == 1)
            {
                Data = 1;
            }
            else if (TmpAccuBuf >= IOType && (TmpAccuBuf - IOType) % Interval == 0)
            {
                Data = 1;
            }
            else
            {
                Data = 0;
            }
        }

        if (iCurValue == 0)
        {
            Data = TmpAccuBuf = 0;
        }
    }
}

public class Framework_UART_Manager : MonoBehaviour
{

    const int WRITE_SIGN = 1;
    const int READ_SIGN = 2;

    /// <summary>
    /// WRITE_SIGN means the next pass builds a fresh outgoing frame before exchanging. READ_SIGN
    /// means the frame already built is sent again until a valid reply or a timeout.
    /// </summary>
    int iWriteOrRead;
    private byte[] UART_Write_buf;
    private byte[] UART_Read_buf;

    public UART_WriteManager[] UART_Write_ControlData;
    public UART_ReadManager[] UART_Read_ControlData;
    /// <summary>
    /// A copy of the read table as loaded, which EnterMenu uses to restore the repeat settings of
    /// Key entries.
    /// </summary>
    public UART_ReadManager[] UART_Read_ControlDataBak;

    /// <summary>
    /// Set to "0" after a good reply and to "1" after a timeout or repeated checksum failures.
    /// Deal_Input_CMD appends the Data of each Error entry to it.
    /// </summary>
    public static string UART_StrError;

    /// <summary>
    /// Tagged commands for the board, in the form "&lt;Name&gt;5&lt;/Name&gt;", written by other
    /// code and consumed by SetMCUData.
    /// </summary>
    public static string UART_strHardWareOutput;
    /// <summary>
    /// Rebuilt after each newly processed reply as &lt;Name&gt;Data&lt;/Name&gt; pairs followed by
    /// a DeviceState section.
    /// </summary>
    public static string UART_strHardWareInput;

    int iWriteLen;
    int iReadLen;
    int iReadReturnLen;           //实际读取的长度

    float fPassTime;

    int mCheckSumErrorTime;

    /// <summary>
    /// Frame counters carried in bytes 13 and 14 of frames that are 16 bytes or longer. The send
    /// counter cycles from 1 to 250, and the receive counter repeats byte 14 of the last processed
    /// reply.
    /// </summary>
    int miPCsendFrames;
    int miPCReceiveFrames;

    //FPS计数
    public float fTotal;
    /// <summary>
    /// The number of valid replies per second since startup, computed as fTotal divided by
    /// Time.time.
    /// </summary>
    public float fFPS;
    public int fRunFrames;

    GarreDor.UART mUART;

    void Awake()
    {
        UART_Write_buf = new byte[16];
        UART_Read_buf = new byte[32];

        mCheckSumErrorTime = 0;

        DontDestroyOnLoad(this);

        miPCsendFrames = 1;
        miPCReceiveFrames = 1;
    }

    /// <summary>
    /// Only the first iLeft lines of each table are parsed, where iLeft counts the lines longer
    /// than 2 characters, or 3 for the write table; blank lines must therefore come after every
    /// entry. Read columns are Name, Data, Bits, HardWareTest, TmpAccuBuf, IOType, Interval,
    /// Condition and MessageSign. Write columns are Name, Data, Bits, TmpBuf and Accumulation. A
    /// missing file or a non-numeric field throws an exception.
    /// </summary>
    void ReadSetting()
    {
        //Read
        StreamReader sr = new StreamReader(GlobalSetting.strSettingPath + "DRAVALIX_UART_Read.ini");
        string js = sr.ReadToEnd();
        sr.Close();

        string[] str_1 = js.Split("\n"[0]);
        int iLeft = 0;
        foreach (string s in str_1)
        {
            if (s.Length > 2)
            {
                iLeft++;
            }
        }
        UART_Read_ControlData = new UART_ReadManager[iLeft];
        string[] str_2;
        int j;
        for (int i = 0; i < iLeft; i++)
        {
            str_2 = str_1[i].Split("\t"[0]);

            j = 0;
            UART_Read_ControlData[i].Name = str_2[j++];
            UART_Read_ControlData[i].Data = int.Parse(str_2[j++]);
            UART_Read_ControlData[i].Bits = int.Parse(str_2[j++]);
            UART_Read_ControlData[i].HardWareTest = int.Parse(str_2[j++]);       //代表上位机是否测试
            UART_Read_ControlData[i].HardWareTest = 0;     //上位机不监测
            UART_Read_ControlData[i].TmpAccuBuf = int.Parse(str_2[j++]);
            UART_Read_ControlData[i].IOType = int.Parse(str_2[j++]);
            UART_Read_ControlData[i].Interval = int.Parse(str_2[j++]);
            UART_Read_ControlData[i].Condition = int.Parse(str_2[j++]);
            UART_Read_ControlData[i].MessageSign = int.Parse(str_2[j++]);
        }

        // Array.Clone copies the struct values, so later edits to UART_Read_ControlData do not
        // reach this backup.
        UART_Read_ControlDataBak = (UART_ReadManager[])UART_Read_ControlData.Clone();

        //Write
        sr = new StreamReader(GlobalSetting.strSettingPath + "DRAVALIX_UART_Write.ini");
        js = sr.ReadToEnd();
        sr.Close();

        str_1 = js.Split("\n"[0]);
        iLeft = 0;
        foreach (string s in str_1)
        {
            if (s.Length > 3)
            {
                iLeft++;
            }
        }

        UART_Write_ControlData = new UART_WriteManager[iLeft];
        for (int i = 0; i < iLeft; i++)
        {
            str_2 = str_1[i].Split("\t"[0]);

            j = 0;
            UART_Write_ControlData[i].Name = str_2[j++];
            UART_Write_ControlData[i].Data = int.Parse(str_2[j++]);
            UART_Write_ControlData[i].Bits = int.Parse(str_2[j++]);
            UART_Write_ControlData[i].TmpBuf = int.Parse(str_2[j++]);
            UART_Write_ControlData[i].Accumulation = int.Parse(str_2[j++]);
        }
    }

    /// <summary>
    /// Inside the menu, every Key entry auto-repeats: it fires once, then after 30 frames, then
    /// every 10 frames. Leaving the menu restores each entry from the backup by index, which relies
    /// on both arrays keeping the same order.
    /// </summary>
    public void EnterMenu(bool bEnter)
    {
        if (bEnter)
        {
            for (int i = 0; i < UART_Read_ControlData.Length; i++)
            {
                if (UART_Read_ControlData[i].Name.Contains("Key"))
                {
                    UART_Read_ControlData[i].IOType = 30;
                    UART_Read_ControlData[i].Interval = 10;
                }
            }
        }
        else
        {
            for (int i = 0; i < UART_Read_ControlData.Length; i++)
            {
                if (UART_Read_ControlData[i].Name.Contains("Key"))
                {
                    UART_Read_ControlData[i].IOType = UART_Read_ControlDataBak[i].IOType;
                    UART_Read_ControlData[i].Interval = UART_Read_ControlDataBak[i].Interval;
                }
            }
        }
    }

    /// <summary>
    /// ReadSetting must run first because both frame lengths are computed from the tables it loads.
    /// </summary>
    void Start()
    {
        ReadSetting();

        //Write
        iWriteLen = 0;
        for (int i = 0; i < UART_Write_ControlData.Length; i++)
        {
            UART_Write_ControlData[i].init();
            iWriteLen += UART_Write_ControlData[i].Bits;
        }

        if (iWriteLen % 8 != 0)
        {
            Debug.LogError("UART_WriteLength not 8.");
        }
        // The length is the total bits divided by 8, plus one header byte and one checksum byte,
        // so fields totalling 104 bits give a 15-byte frame. Frames must fit the 16-byte and
        // 32-byte buffers made in Awake.
        iWriteLen /= 8;
        iWriteLen += 2;

        //Read
        iReadLen = 0;
        for (int i = 0; i < UART_Read_ControlData.Length; i++)
        {
            UART_Read_ControlData[i].init();
            iReadLen += UART_Read_ControlData[i].Bits;
        }

        if (iReadLen % 8 != 0)
        {
            Debug.LogError("UART_ReadLength not 8.");
        }
        iReadLen /= 8;
        iReadLen += 2;

        UART_StrError = "0";

        UART_strHardWareOutput = string.Empty;

        // Starting in WRITE_SIGN makes the first Update build a frame before exchanging.
        iWriteOrRead = WRITE_SIGN;
        iReadReturnLen = 0;

        mUART = new GarreDor.UART(iWriteLen, iReadLen);
    }

    //===================================================================
    void OnDisable()
    {
        mUART.Close();
    }

    void Read()
    {
    }

    // Update is called once per frame
    void Update()
    {
        fRunFrames++;

        SetMCUData();

        // Keeps exchanging for as long as Routine returns 1, so several frames can be handled in
        // one Update. A good reply or a checksum failure causes a freshly built frame next, and
        // any other return ends the loop for this frame.
        while (true)
        {
            if (iWriteOrRead == WRITE_SIGN)
            {
                iWriteOrRead = READ_SIGN;

                AutoSendTicketsOrCoins();
                SetWriteUARTData();
                fPassTime = 0;
            }

            if (mUART.Routine(UART_Write_buf, UART_Read_buf, out iReadReturnLen) == 1)
            {
                if (UART_ReadDataCheckumOK() == true)
                {
                    fPassTime = 0;
                    mCheckSumErrorTime = 0;
                    UART_StrError = "0";

                    iWriteOrRead = WRITE_SIGN;
                    miPCsendFrames++;
                    if (miPCsendFrames > 250)
                    {
                        miPCsendFrames = 1;
                    }
                    fTotal++;
                    fFPS = fTotal / Time.time;
                    // A reply is decoded only if its byte 14 counter differs from the last one
                    // processed, or is 0, or frames are shorter than 16 bytes; this stops a
                    // repeated reply from being applied twice. Pending ticket and coin counts are
                    // reduced before the new inputs are read.
                    if (iReadLen < 16 || miPCReceiveFrames != UART_Read_buf[14] || UART_Read_buf[14] == 0)
                    {
                        miPCReceiveFrames = UART_Read_buf[14];
                        ClearSendTicketsOrCoins();
                        Read_UART_Analyse();
                        Deal_Input_CMD();
                    }
                    continue;
                }
                else
                {
                    mCheckSumErrorTime++;
                    fPassTime = 0;
                    // More than 6 consecutive checksum failures mark the link as failed, and a
                    // good reply resets the count.
                    if (mCheckSumErrorTime > 6)
                    {
                        UART_StrError = "1";
                    }
                    else
                    {
                        UART_StrError = "0";
                    }
                    iWriteOrRead = WRITE_SIGN;
                    continue;
                }
            }

            break;
        }

        // Two seconds without a new frame or any completed exchange marks the link as failed and
        // forces a rebuilt frame.
        if (fPassTime >= 2.0f)
        {
            UART_StrError = "1";
            fPassTime = 0;

            iWriteOrRead = WRITE_SIGN;
        }

        fPassTime += Time.deltaTime;
    }

    /// <summary>
    /// Finds each write entry's &lt;Name&gt;value&lt;/Name&gt; pair in UART_strHardWareOutput.
    /// Accumulating entries add the value to TmpBuf, and the others take it as Data. For
    /// "&lt;Ticket&gt;3&lt;/Ticket&gt;", iLable lands on the 3 and the substring length iLableEnd -
    /// iLable is 1. The string is cleared afterwards so each command applies once, and a
    /// non-numeric value throws an exception.
    /// </summary>
    void SetMCUData()
    {
        if (UART_strHardWareOutput.Length < 5)
        {
            return;
        }
        for (int i = 0; i < UART_Write_ControlData.Length; i++)
        {
            string strLable = "<";
            strLable += UART_Write_ControlData[i].Name;
            strLable += ">";
            int iLableLen = strLable.Length;

            string strLableEnd;
            strLableEnd = "</";
            strLableEnd += UART_Write_ControlData[i].Name;
            strLableEnd += ">";

            int iLable = UART_strHardWareOutput.IndexOf(strLable);
            int iLableEnd = UART_strHardWareOutput.IndexOf(strLableEnd);

            if (iLable >= 0 && iLableEnd >= 0 && iLableEnd - iLable - iLableLen > 0)
            {
                iLable += iLableLen;
                int iDac;
                string str1 = UART_strHardWareOutput.Substring(iLable, iLableEnd - iLable);
                iDac = int.Parse(str1);
                if (UART_Write_ControlData[i].Accumulation > 0)
                {
                    UART_Write_ControlData[i].TmpBuf += iDac;
                }
                else
                {
                    UART_Write_ControlData[i].Data = iDac;
                }
            }
        }
        UART_strHardWareOutput = string.Empty;
    }

    /// <summary>
    /// Sends no more than the field can hold. With Bits 4 the cap is 2^4 - 1 = 15, so a TmpBuf of
    /// 20 puts 15 in Data, and ClearSendTicketsOrCoins later leaves 5 for the next frame.
    /// </summary>
    void AutoSendTicketsOrCoins()
    {
        for (int i = 0; i < UART_Write_ControlData.Length; i++)
        {
            int iTmpCur = UART_Write_ControlData[i].TmpBuf;
            if (iTmpCur > 0)
            {
                int iSend = (int)Mathf.Pow(2, UART_Write_ControlData[i].Bits) - 1;
                if (iTmpCur > iSend)
                {
                    iTmpCur = iSend;
                }
                UART_Write_ControlData[i].Data = iTmpCur;
            }
        }
    }

    /// <summary>
    /// Runs only after a good reply. It subtracts what was sent from TmpBuf and zeroes Data so the
    /// same amount is not counted twice.
    /// </summary>
    void ClearSendTicketsOrCoins()
    {
        for (int i = 0; i < UART_Write_ControlData.Length; i++)
        {
            int iTmpCur = UART_Write_ControlData[i].TmpBuf;
            if (iTmpCur > 0)
            {
                int iSend = UART_Write_ControlData[i].Data;
                if (iSend > 0)
                {
                    iTmpCur -= iSend;
                    if (iTmpCur < 0)
                    {
                        iTmpCur = 0;
                    }

                    UART_Write_ControlData[i].TmpBuf = iTmpCur;
                    UART_Write_ControlData[i].Data = 0;
                }
            }
        }
    }

    /// <summary>
    /// Packs fields after the 0x55 header, most significant bit first, through a 16-bit window in
    /// which iLeftShift is the free space left. A field ending exactly at bit 8 emits the top byte,
    /// and one ending at bit 0 emits both bytes, so fields must line up with those boundaries.
    /// iData starts at 85, the header's value, and adds every emitted byte for the checksum.
    /// </summary>
    void SetWriteUARTData()
    {
        int iData = 0;
        int iWriteDataLength = 0, iValue;

        UART_Write_buf[iWriteDataLength] = 0x55;

        iWriteDataLength++;

        iData = 85;

        int iSaveData = 0;
        int iSaveDataNum = 0;
        int iLeftShift = 16, iRightShift = 16;

        for (int i = 0; i < UART_Write_ControlData.Length; i++)
        {
            iValue = UART_Write_ControlData[i].Data;
            iSaveDataNum = UART_Write_ControlData[i].Bits;

            // Builds a mask of the low iSaveDataNum bits; for a 4-bit field this is 65535 >> 12 =
            // 0x000F.
            iRightShift = 65535 >> (16 - iSaveDataNum); // 白银虎扩展板MCU是16位的
            iRightShift &= 0xffff;                     // 限制移位不能超过16位

            iValue &= iRightShift;

            iLeftShift -= iSaveDataNum;

            iSaveData |= (iValue << iLeftShift);

            if (iLeftShift == 8)  // 当在高8位时要特殊处理，需进位，并将本次结果发送，初始条件进位位为0
            {
                iSaveData = (iSaveData >> 8);

                iData += iSaveData;
                UART_Write_buf[iWriteDataLength++] = (byte)iSaveData;

                iSaveData = 0;        // 清零,准备下次显存.
                iLeftShift = 16;
            }
            else if (iLeftShift == 0) // 当小于8，且iLeftshift = 0是最小那部分数据又被组成了一个字节家在里面发送，直接发送
            {
                iValue = (iSaveData & 0xff00);
                iValue = (iValue >> 8);
                iValue = (iValue & 0xff);   // 程序多余，但保证，必须

                iData += iValue;
                UART_Write_buf[iWriteDataLength++] = (byte)iValue;

                iValue = (iSaveData & 0xff);
                iValue = (iValue & 0xff);   // 程序多余，但保证，必须

                iData += iValue;
                UART_Write_buf[iWriteDataLength++] = (byte)iValue;

                iSaveData = 0;        // 清零,准备下次显存.
                iLeftShift = 16;
            }
        }

        // Frames of 16 bytes or more carry the send and receive counters in bytes 13 and 14, and
        // both count toward the checksum.
        if (iWriteLen >= 16)
        {
            if (UART_Write_buf[13] != 0 || UART_Write_buf[14] != 0)
            {
                Debug.LogError("UART TongBu!");
            }
            UART_Write_buf[13] = (byte)miPCsendFrames;
            UART_Write_buf[14] = (byte)miPCReceiveFrames;

            iData += UART_Write_buf[13];
            iData += UART_Write_buf[14];
        }

        // Add checksum
        iData = ~iData;
        // The checksum is the low byte of the complemented sum: header 0x55 plus one byte 0x01
        // sums to 0x56, which gives 0xA9.
        iData &= 0xFF;
        UART_Write_buf[iWriteDataLength] = (byte)iData;
    }

    /// <summary>
    /// Aligns the reply so that its first 0xAA byte is at index 0. It then checks that byte
    /// iReadLen - 1 equals the complemented low byte of the sum of all bytes before it. A full
    /// frame length is taken off iReadReturnLen whether the check passes or fails.
    /// </summary>
    bool UART_ReadDataCheckumOK()
    {
        if (iReadReturnLen < iReadLen)
        {
            return false;
        }
        int i, iValue = 0;
        int iZeroLoop = 0;
        for (i = 0; i < iReadReturnLen; i++)
        {
            if (UART_Read_buf[i] == 0xAA)
            {
                iZeroLoop = i;
                break;
            }
        }

        if (iZeroLoop >= iReadReturnLen)
        {
            iReadReturnLen = 0;
            return false;
        }
        
        // Moves the frame left so the bytes before the sync byte are dropped, and subtracts the
        // shift from the received length.
        if (iZeroLoop != 0)
        {
            for (i = 0; i < iReadReturnLen - iZeroLoop; i++)
            {
                UART_Read_buf[i] = UART_Read_buf[i + iZeroLoop];
            }
            iReadReturnLen -= iZeroLoop;
        }
        
        if (iReadReturnLen < iReadLen)
        {
            return false;
        }
        
        iValue = 0;
        for (i = 0; i < iReadLen - 1; i++)
        {
            iValue += UART_Read_buf[i];
        }
        iValue = ~iValue;               // 取反
        iValue &= 0xFF;

        if (UART_Read_buf[i] != iValue)
        {
            iReadReturnLen -= iReadLen;
            return false;
        }
        iReadReturnLen -= iReadLen;
        return true;
    }

    /// <summary>
    /// Unpacks fields most significant bit first, starting after the header and stopping before the
    /// checksum. iLeftShift holds the unread bits of the current window, and iByteCount is the
    /// field index. A byte of 0x83 with fields of 1, 1 and 6 bits yields 1, 0 and 3. A field over 8
    /// bits joins the current and next bytes into a 16-bit window, and reads the second byte as 0
    /// if the next byte is the checksum.
    /// </summary>
    void Read_UART_Analyse()
    {
        int iReadData1, iReadData2;
        int iByteCount = 0, iSaveDataNum;
        int iNowData;
        int iLeftShift = 8;
        int iRightShift, iValue;
        for (int i = 1; i < iReadLen - 1; )
        {
            iReadData1 = UART_Read_buf[i];
            iSaveDataNum = UART_Read_ControlData[iByteCount].Bits;

            if (iSaveDataNum > 8)
            {
                i++;
                if (i < iReadLen - 1)
                {
                    iReadData2 = UART_Read_buf[i];
                }
                else
                {
                    iReadData2 = 0;
                }
                iReadData1 <<= 8;
                iReadData1 &= 0xff00;
                iReadData1 += iReadData2;

                iLeftShift += 8;
            }

            //取出指定位值
            iLeftShift -= iSaveDataNum;

            iNowData = (iReadData1 >> iLeftShift);

            iRightShift = 65535 >> (16 - iSaveDataNum);   // 白银虎扩展板MCU是16位的
            iRightShift &= 0xffff;                        // 限制移位不能超过16位

            iNowData &= iRightShift;

            UART_Read_ControlData[iByteCount].SetValue(iNowData);

            iByteCount++;

            // The window is used up, so the next field starts on the next byte.
            if (iLeftShift == 0)
            {
                i++;
                iLeftShift = 8;
            }
        }
    }

    /// <summary>
    /// Reports every entry whose Data is at least its Condition. A name such as A^B picks one part
    /// by GlobalSetting.isInMenu, A for 0 and B for 1. If MessageSign is above 0, the chosen name
    /// is also sent with Data through MessageManager.
    /// </summary>
    void Deal_Input_CMD()
    {
        UART_strHardWareInput = string.Empty;
        int i;
        string strHardWareInputError = "<DeviceState>";
        for (i = 0; i < UART_Read_ControlData.Length; i++)
        {
            if (UART_Read_ControlData[i].Data >= UART_Read_ControlData[i].Condition)
            {
                string strResult;
                if (UART_Read_ControlData[i].Name.Contains("^"))
                {
                    string[] strInt = UART_Read_ControlData[i].Name.Split("^"[0]);
                    strResult = strInt[GlobalSetting.isInMenu];
                }
                else
                    strResult = UART_Read_ControlData[i].Name;

                UART_strHardWareInput += "<";
                UART_strHardWareInput += strResult;
                UART_strHardWareInput += ">";
                UART_strHardWareInput += UART_Read_ControlData[i].Data;
                UART_strHardWareInput += "</";
                UART_strHardWareInput += strResult;
                UART_strHardWareInput += ">";

                if (UART_Read_ControlData[i].MessageSign > 0)
                    MessageManager.instance.SendMessage(strResult, UART_Read_ControlData[i].Data);
            }

            if (UART_Read_ControlData[i].Name.Contains("Error"))
            {
                UART_StrError += UART_Read_ControlData[i].Data;
            }

            // ReadSetting sets HardWareTest to 0 when the table loads, so entries appear in the
            // DeviceState section only if other code sets it.
            if (UART_Read_ControlData[i].HardWareTest > 0)
            {
                strHardWareInputError += UART_Read_ControlData[i].Name;
                strHardWareInputError += "+";
                strHardWareInputError += UART_Read_ControlData[i].Data;
                strHardWareInputError += "+";
            }
        }
        strHardWareInputError += "</DeviceState>";

        UART_strHardWareInput += strHardWareInputError;
    }
}
