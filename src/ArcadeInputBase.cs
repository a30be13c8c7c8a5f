/*
 * Runs a framed serial exchange with a board through a GarreDor.UART object and serves as a base
 * for subclasses that handle the data. Each frame, Update builds a 16-byte packet from the hex
 * strings in WriteArray and polls mUART.Routine. For each reply that passes the start-byte and
 * checksum test, it calls the virtual InputDataUpdate and OutputDataUpdate hooks. The ChangeInput
 * coroutine refills WriteArray every frame from CurrentState, and Awake must allocate the buffers
 * before Start, so overrides must call the base.
 */
using UnityEngine;
using System.Collections;
using GarreDor;
using System;

public class ArcadeInputBase : MonoBehaviour {

	/// <summary>
	/// Write layout as filled by SetWriteUARTData: byte 0 is 0x55, bytes 1 to 12 come from
	/// WriteArray[0..11], bytes 13 and 14 carry the frame counters, and byte 15 is the checksum.
	/// </summary>
	protected byte[] UART_Write_buf;
	protected byte[] UART_Read_buf;

	GarreDor.UART mUART;
	public UART_WriteManager[] UART_Write_ControlData;
	public UART_ReadManager[] UART_Read_ControlData;
	public UART_ReadManager[] UART_Read_ControlDataBak;

	private int iWriteLen;
	private int iReadLen;
	private int iReadReturnLen;
	private float fPassTime;

	private int mCheckSumErrorTime;
	private int BreakTime;

	public enum State
	{
		Height,
		Low,
		Input,
	}
	
	/// <summary>
	/// Selects how ChangeInput fills WriteArray: Input from myInputString, Height with FF bytes,
	/// and Low with zeros.
	/// </summary>
	public State CurrentState = State.Input;
	private string myInputString=string.Empty;

	private const int WRITE_SIGN = 1;
	private const int READ_SIGN = 2;
	private int iWriteOrRead;

	int miPCsendFrames;
	int miPCReceiveFrames;

	[HideInInspector]
	public   float fTotal ;
	[HideInInspector]
	public   float fFPS ;
	public   int fRunFrames ;
	
	/// <summary>
	/// Holds "0" while replies arrive intact, and "1" after more than six consecutive checksum
	/// failures or two seconds without any reply.
	/// </summary>
	public static string UART_StrError;	//传输错误信息
	public static string UART_strHardWareOutput;
	public static string UART_strHardWareInput;

	protected virtual void Awake()
	{
		UART_Write_buf = new byte[16];
		UART_Read_buf = new byte[32];
		
	}

	// Use this for initialization
	void Start () {
		iWriteLen = 16;
		iReadLen = 16;

		UART_StrError = "0";

		UART_strHardWareOutput = string.Empty;

		iWriteOrRead = WRITE_SIGN;
		iReadReturnLen = 0;
		
		mUART = new GarreDor.UART(iWriteLen, iReadLen);
		// StartCoroutine runs ChangeInput up to its first yield at once, so WriteArray is filled
		// before the first Update builds a packet.
		StartCoroutine (ChangeInput ());


		// Convert.ToInt32 throws a FormatException if the INI value is not a decimal integer.
		int tempVid = System.Convert.ToInt32(IniConfig.ReadString("ID", "VID", "483", Application.streamingAssetsPath+ "/ID.ini"));
		int tempPid = System.Convert.ToInt32(IniConfig.ReadString("ID", "PID", "5750", Application.streamingAssetsPath+ "/ID.ini"));

	}

	void Update()
	{
		fRunFrames++;

		// Loops within one frame as long as Routine keeps returning 1, so several packets can be
		// exchanged per frame; any other result ends the loop.
		while (true) 
		{
			if (iWriteOrRead == WRITE_SIGN) 
			{
				iWriteOrRead = READ_SIGN;

				SetWriteUARTData ();
				
				fPassTime = 0;
			}

			int iTemp = mUART.Routine (UART_Write_buf, UART_Read_buf, out iReadReturnLen);
			if (iTemp == 1)
			{
				if (UART_ReadDataCheckumOK()) 
				{
					InputDataUpdate();
					OutputDataUpdate();
					OutputDataCheck();

					PcWriteTime += 1 ;

					fPassTime = 0;
					mCheckSumErrorTime = 0;
					
					UART_StrError = "0";
					iWriteOrRead = WRITE_SIGN;
					
					miPCsendFrames += 1;
					if (miPCsendFrames > 250) 
					{
						miPCsendFrames = 1;
					}
					
					fTotal += 1;
					fFPS = fTotal / (Time.time);
					
					// When this test is false the counter already equals byte 14, so afterwards it
					// always holds the board's last counter, which is echoed in write byte 14.
					if (iReadLen < 16 || miPCReceiveFrames != UART_Read_buf [14] || UART_Read_buf [14] == 0) 
					{
						miPCReceiveFrames = UART_Read_buf [14];
					}

					continue;
				} 
				else 
				{
					mCheckSumErrorTime += 1;
					fPassTime = 0;

					// A failure does not break the loop: the flag is reset to write, so a new
					// packet is built and Routine is polled again.
					if (mCheckSumErrorTime > 6) 
					{
						UART_StrError = "1";
					} 
					else 
					{
						UART_StrError = "0";
					}
					iWriteOrRead = WRITE_SIGN;
				}
			}
			else
			{
				break;
			}
		}
		
		
		// fPassTime is zeroed whenever Routine returns data, so this fires only after two seconds
		// with no data and forces a new packet.
		if (fPassTime >= 2) {
			UART_StrError = "1";
			
			fPassTime = 0;
			iWriteOrRead = WRITE_SIGN;
			BreakTime +=1;
			
		}
		fPassTime += Time.deltaTime;
	}

	void OnDisable()
	{
	}

	bool UART_ReadDataCheckumOK()
	{
		if (iReadReturnLen < iReadLen) 
		{
			return false;
		}
		
		int i = 0;
		int iSum;
		int iDataStartFlag = 0;//数据包的起始位
		
		//前导码定位   同步设置   锁定读取包的开始位置
		for (i = 0; i < iReadReturnLen; i++) 
		{
			if (UART_Read_buf[i] == 0xaa) 
			{
				iDataStartFlag = i;
				break;
			}
		}
		if (iDataStartFlag >= iReadReturnLen) 
		{
			iReadReturnLen = 0;
			return false;
		}
		
		//若数据已有乱码存在   就移掉乱码数据
		if (iDataStartFlag != 0) 
		{
			// Moves the packet to index 0. For example, a start at index 3 with 20 bytes leaves 17
			// counted bytes.
			for (i = 0; i < iReadReturnLen - iDataStartFlag; i++) 
			{
				UART_Read_buf[i] = UART_Read_buf[i + iDataStartFlag];
			}
			iReadReturnLen -= iDataStartFlag;     
		}
		
		if (iReadReturnLen < iReadLen) 
		{
			return false;
		}

		iSum = 0;
		// Sums bytes 0 to 14, and i stops at 15, the checksum byte. For example, a sum of 0x3C2
		// gives ~0x3C2 & 0xff = 0x3D.
		for(i=0;i<(iReadLen-1);i++)
		{
			iSum += UART_Read_buf[i];
		}
		
		iSum = ~iSum;
		iSum = iSum & 0xff;
		
		if(UART_Read_buf[i]!=iSum)
		{
			iReadReturnLen -= iReadLen;
			return false;
		}
		
		iReadReturnLen -= iReadLen;
		
		return true;
	}


	void SetWriteUARTData()
	{
		int iSum;

		int UARTindex = 0;
		UART_Write_buf[UARTindex] = 0x55; UARTindex++;
		iSum = 0x55;

		int WriteBitsOut=0;
		int iBits;

		int templen = 16;
		int iMask;

		int index;
		// With a mask of 0xff and templen dropping to 8 on each pass, every iteration emits one
		// byte. WriteArray[0..11] becomes bytes 1 to 12, and the last two passes write zeros to
		// bytes 13 and 14.
		for (index = 0; index <14; index++) 
		{
			if (index < 12) {
				iBits = System.Convert.ToInt32 (WriteArray [index], 16);

			} else {
				iBits = 0;
			}
			
			iMask = 16 - 8;
			iMask = 0xffff >> iMask;
			iMask = iMask & 0xffff;
			
			iBits = iBits & iMask;
			
			templen = templen - 8;
			WriteBitsOut = WriteBitsOut | (iBits << templen);
			
			//寄存器满8位，进行上报
			if (templen == 8) {
				WriteBitsOut = WriteBitsOut >> 8;
				iSum += WriteBitsOut;
				UART_Write_buf [UARTindex] = (byte)WriteBitsOut;UARTindex++;
				
				WriteBitsOut = 0;
				templen = 16;
			}

				//模拟联动写出：双字节优先高位，需高位先上报，
				
			else if (templen == 0) 
			{
				iBits = WriteBitsOut & 0xff00;
				iBits = iBits >> 8;
				iBits = iBits & 0xff;
				iSum += iBits;
				UART_Write_buf [UARTindex] = (byte)iBits;UARTindex++;
				
				iBits = WriteBitsOut & 0x00ff;
				iSum += iBits;
				UART_Write_buf [UARTindex] = (byte)iBits;UARTindex++;
				
				WriteBitsOut = 0;
				templen = 16;
			}
				
			
		}
		
		//PC侧:FRAMES的数据交换--仅16位命令交换（x板）有，主控板配置命令版没有
		if (iWriteLen >=16)
		{
			
			if (UART_Write_buf [13] != 0 || UART_Write_buf [14] != 0) 
			{
				Debug.LogError("UART TongBu!");
			}
			
			
			UART_Write_buf [13] = (byte)miPCsendFrames;
			UART_Write_buf [14] = (byte)miPCReceiveFrames;
			
			
			iSum += UART_Write_buf [13];
			iSum += UART_Write_buf [14];
			
		}
		//checksum
		iSum = ~iSum;
		iSum = iSum & 0xff;
		UART_Write_buf[UARTindex] = (byte)iSum;
	}
	
	protected virtual void InputDataUpdate()
	{

	}
	
	protected virtual void OutputDataUpdate()
	{

	}

	void OutputDataCheck()
	{
		byte CheckSum = 0 ;
		// Recomputes byte 15 as the inverted byte sum of bytes 0 to 14. Byte wrap-around matches
		// the masked sum in SetWriteUARTData, and the result also covers any buffer changes a
		// subclass makes in OutputDataUpdate.
		for (int i=0; i<UART_Write_buf.Length-1; i++) 
		{
			CheckSum += UART_Write_buf[i];
		}
		CheckSum = (byte)~CheckSum;
		UART_Write_buf[UART_Write_buf.Length-1] = CheckSum;
	}
	int PcWriteTime = 0 ;
	protected string[] WriteArray;
	int TotalTime = 0;
	/// <summary>
	/// Loops once per frame via yield return 0. TotalTime counts roughly whole seconds, because the
	/// time past one second is dropped on reset.
	/// </summary>
	public IEnumerator ChangeInput()
	{
		float tempTime = 0;
		while (true) 
		{
			tempTime += Time.deltaTime;
			if(tempTime>1)
			{
				TotalTime++;
				tempTime = 0;
			}


			if (CurrentState == State.Input) 
			{

				if (myInputString.Length <= 2) 
				{
					string tempDataToDisplay = string.Empty;
					
					WriteArray = new string[15]; 
					tempDataToDisplay="0x55 ";
					
					for (int i=0; i<15; i++) 
					{
						tempDataToDisplay+="0x00 ";
						
						WriteArray[i] = "00";
					}
				} 
				else 
				{
					string tempDataToDisplay = string.Empty;
					WriteArray = new string[15];
					
					
					int iTemp = 0;
					// Hex pairs after the first fill WriteArray from index 0, and "00" pads up to
					// index 14. For example, "A1B2C3" gives B2, C3 and thirteen "00"; an odd
					// "A1B2C" gives B2, C0 and thirteen "00".
					if(myInputString.Length%2==0)
					{
						iTemp = -1;
						for (int i=0; i<(myInputString.Length)/2; i++) 
						{
							tempDataToDisplay += "0x"+ myInputString[i*2].ToString().ToUpper() + myInputString[i*2+1].ToString().ToUpper() +" ";
							if(i>0)
							{
								iTemp += 1;
								WriteArray[iTemp] = myInputString[i*2].ToString().ToUpper() + myInputString[i*2+1].ToString().ToUpper();
							}
							
						}
						
						for (int i =0 ;i<16-(myInputString.Length)/2; i++) 
						{
							tempDataToDisplay += "0x00 ";
							iTemp +=1;
							WriteArray[iTemp] = "00";
						}
					}
					else
					{
						
						iTemp = -1;
						for (int i=0; i<(myInputString.Length/2); i++) 
						{
							tempDataToDisplay += "0x" + myInputString[i*2].ToString().ToUpper()+ myInputString[i*2+1].ToString().ToUpper() +" ";
							if(i>0)
							{
								iTemp +=1;
								WriteArray[iTemp] = myInputString[i*2].ToString().ToUpper() + myInputString[i*2+1].ToString().ToUpper();

							}
							
						}
						tempDataToDisplay += "0x" + myInputString[myInputString.Length-1].ToString().ToUpper() + "0 ";
						iTemp +=1;
						WriteArray[iTemp] =myInputString[myInputString.Length-1].ToString().ToUpper() + "0";

						
						for (int i =0 ;i<16-(myInputString.Length/2+1); i++) 
						{
							tempDataToDisplay += "0x00 ";
							
							iTemp +=1;
							WriteArray[iTemp] = "00";

						}
					}
					
				}
			}
			
			if (CurrentState == State.Height) 
			{
				// Only indices 0 to 11 reach the packet, so this sends 0x00 followed by eleven
				// 0xFF bytes.
				WriteArray = new string[15]; 
				WriteArray[0] = "00";
				for (int i=1; i<15; i++) 
				{
					WriteArray[i] = "FF";
				}
			}
			
			if (CurrentState == State.Low) 
			{
				WriteArray = new string[15]; 
				WriteArray[0] = "00";
				for (int i=1; i<15; i++) 
				{
					WriteArray[i] = "00";
				}
			}
			yield return 0;
		}


	}

}
