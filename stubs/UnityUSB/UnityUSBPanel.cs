// Host side of the stand-in for the cabinet's USB I/O board (the native library UnityUSB, built from
// UnityUSB.c): sets the panel state that the board's replies carry and shows the last request it took.
using System.Runtime.InteropServices;

namespace UnityUSB
{
    public static class UnityUSBPanel
    {
        [DllImport("UnityUSB")] private static extern int UnityUSB_SetPanelByte(int index, int value);
        [DllImport("UnityUSB")] private static extern void UnityUSB_GetLastRequest(byte[] frame);
        [DllImport("UnityUSB")] private static extern void UnityUSB_Reset();

        /// <summary>
        /// Sets byte index (1..13) of the board's replies; each bit is one signal, 0 is released.
        /// ArcadeMachineCommunication reads byte 2 as the operator buttons, 3..10 as each player's stick and
        /// buttons, 11 as coins and bills, 12 and 13 as the ticket dispensers.
        /// </summary>
        public static void Set(int index, byte value)
        {
            if (UnityUSB_SetPanelByte(index, value) != 0)
            {
                throw new System.ArgumentOutOfRangeException("index", index, "panel bytes are 1..13");
            }
        }

        /// <summary>The last well-formed 16-byte request the board took (all zero before the first).</summary>
        public static byte[] LastRequest()
        {
            byte[] frame = new byte[16];
            UnityUSB_GetLastRequest(frame);
            return frame;
        }

        /// <summary>The board as at power-on: every signal released but each ticket dispenser idle, no request waiting, counters restarted.</summary>
        public static void Reset()
        {
            UnityUSB_Reset();
        }
    }
}
