/*
 * Wraps the native UnityUSB plugin. Each Routine call writes the given frame and reads a reply
 * through USB_Routine, for the device whose hex VID and PID are read from ID.ini in the streaming
 * assets folder. Close passes the handle held in m_iHandle to CloseUSB.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace GarreDor
{
    public class UART
    {
        //
        // DLL Import
        //

        [DllImport("UnityUSB")]
        public static extern void CloseUSB(int iHandle);

        [DllImport("UnityUSB")]
        public static extern int USB_Routine(byte[] lpWriteBuffer, byte[] lpReadBuffer
            , int iWrite, int iRead, int iValue, int[] iHandle);

        private int[] m_iHandle;

        private int WRITE_SIGN = 1;
        private int READ_SIGN = 2;

        private int iAndroidWriteOrRead = 1;

        private float fPassTime;

        int miWriteLen;
        int miReadLen;

        public UART(int iWriteLen, int iReadLen)
        {
            m_iHandle = new int[1];

            miWriteLen = iWriteLen;
            miReadLen = iReadLen;
        }

        public int Routine(byte[] lpWriteBuffer, byte[] lpReadBuffer, out int iReadRetLen)
        {
            // The reported read length is always the configured frame length, not a count returned
            // by the device.
            iReadRetLen = miReadLen;

            // The ID file is read on every call, and its values are parsed as hex, so the defaults
            // "483" and "5750" mean 0x483 and 0x5750.
            int iVID = System.Convert.ToInt32(IniConfig.ReadString("ID", "VID", "483", Application.streamingAssetsPath + "/ID.ini"), 16);
            int iPID = System.Convert.ToInt32(IniConfig.ReadString("ID", "PID", "5750", Application.streamingAssetsPath + "/ID.ini"), 16);

            return USB_Routine(lpWriteBuffer, lpReadBuffer
                , iVID, iPID, 713, m_iHandle);
        }

        public void Close()
        {
            CloseUSB(m_iHandle[0]);
        }

    }
}
