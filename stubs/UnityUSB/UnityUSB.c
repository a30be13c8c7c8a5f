/* Stand-in for the cabinet's USB I/O board behind the native library UnityUSB (GarreDor/UART.cs).
 *
 * Frames are 16 bytes both ways. A request starts with 0x55, carries the host's payload in bytes 1..12,
 * the host's send and receive frame counters in bytes 13 and 14, and in byte 15 the checksum
 * ~(sum of bytes 0..14) & 0xFF. The board answers each well-formed request once: byte 0 is 0xAA,
 * bytes 1..13 are the panel's state (buttons, sticks, coin and bill, ticket signals) as the host set
 * them, until then as at power-on: all 0 (released) but bytes 12 and 13, 0x22 (each ticket dispenser
 * idle: its "complete" bit set), byte 14 is the board's own frame counter (1..250, then 1 again)
 * and byte 15 the checksum, by the same rule. A reply is read by the call after the one that sent its
 * request, so a host that polls once per frame gets one reply per frame; a call that finds no reply
 * waiting sends the frame in its write buffer and returns 0. The board's USB ids are 0483:5750. */
#include <string.h>

#define FRAME_LEN 16
#define BOARD_VID 0x0483
#define BOARD_PID 0x5750
#define DISPENSERS_IDLE 0x22

static unsigned char panel[FRAME_LEN] = { [12] = DISPENSERS_IDLE, [13] = DISPENSERS_IDLE }; /* bytes 1..13 are used */
static unsigned char last_request[FRAME_LEN]; /* the last well-formed request taken */
static int request_waiting;                   /* a request was taken and its reply not yet read */
static int board_frames;                      /* counter of the last reply sent, 0 before the first */

static unsigned char checksum(const unsigned char *frame)
{
    int sum = 0;
    for (int i = 0; i < FRAME_LEN - 1; i++)
        sum += frame[i];
    return (unsigned char)(~sum & 0xFF);
}

/* Sends the request in write_buffer and reads a reply into read_buffer (at least 16 bytes).
 * Returns 1 when a reply was read, 0 when none was waiting, -1 when no board has these ids. */
int USB_Routine(unsigned char *write_buffer, unsigned char *read_buffer, int vid, int pid, int value, int *handle)
{
    (void)value;
    if (vid != BOARD_VID || pid != BOARD_PID)
        return -1;
    if (handle != NULL && handle[0] == 0)
        handle[0] = 1;

    if (request_waiting) {
        request_waiting = 0;
        board_frames = board_frames >= 250 ? 1 : board_frames + 1;
        memset(read_buffer, 0, FRAME_LEN);
        read_buffer[0] = 0xAA;
        memcpy(read_buffer + 1, panel + 1, 13);
        read_buffer[14] = (unsigned char)board_frames;
        read_buffer[15] = checksum(read_buffer);
        return 1;
    }

    if (write_buffer != NULL && write_buffer[0] == 0x55 && write_buffer[FRAME_LEN - 1] == checksum(write_buffer)) {
        memcpy(last_request, write_buffer, FRAME_LEN);
        request_waiting = 1;
    }
    return 0;
}

/* Closes the link: a request still waiting gets no reply. */
void CloseUSB(int handle)
{
    (void)handle;
    request_waiting = 0;
}

/* Host side: sets reply byte index (1..13) to value. Returns 0, or -1 for another index. */
int UnityUSB_SetPanelByte(int index, int value)
{
    if (index < 1 || index > 13)
        return -1;
    panel[index] = (unsigned char)value;
    return 0;
}

/* Host side: copies the last well-formed request the board took (16 bytes, zeros before the first). */
void UnityUSB_GetLastRequest(unsigned char *frame)
{
    memcpy(frame, last_request, FRAME_LEN);
}

/* Host side: the board as at power-on: panel released, dispensers idle, no request, counters back to the start. */
void UnityUSB_Reset(void)
{
    memset(panel, 0, sizeof panel);
    panel[12] = panel[13] = DISPENSERS_IDLE;
    memset(last_request, 0, sizeof last_request);
    request_waiting = 0;
    board_frames = 0;
}
