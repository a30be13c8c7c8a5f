/*
 * Test input driver with two modes, toggled by Right Alt+F9, by the DRAVALIX_AutoTest message, or
 * by an on-screen button. In manual mode, number keys insert coins per player, ManualTestKeys send
 * "Key<name>" messages with auto-repeat, and ManualTestGetKeys send one every frame while held. In
 * auto mode, each player below a coin threshold in one ledger column is topped up, and each
 * AutoTestMessage key is sent at random intervals. Keypad plus and minus change coins per insert,
 * shown for 2 seconds. A click in the top-right 8-pixel corner toggles a touch button panel.
 */
using UnityEngine;

public class Framework_Keyboard_Test : MonoBehaviour
{
    [System.Serializable]
    public class AutoTestMessage_Struct
    {
        public KeyCode strKeyName;
        public float DelayMinSeconds;
        public float DelayMaxSeconds;
    }
    /// <summary>
    /// Ledger column compared in auto mode. Start reads it from ClearCoinsColumn, defaulting to 0.
    /// </summary>
    int mTestCoinColumn = 0;
    /// <summary>
    /// Auto mode inserts coins while a player's value in that column is below this.
    /// </summary>
    public int mTestCoinGreater = 5;

    public KeyCode[] ManualTestKeys;
    public KeyCode[] ManualTestGetKeys;

    public AutoTestMessage_Struct[] AutoTestMessage;

    bool bAutoTest = false;
    /// <summary>
    /// Index i maps to player i, so Alpha1 is player 0.
    /// </summary>
    KeyCode[] CoinInputKeys = new KeyCode[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, };

    /// <summary>
    /// Coins added per insert, kept at 1 or more.
    /// </summary>
    int iEachTimeCoinIns = 1;
    int iTotalPlayer;
    float[] fPassTime;
    /// <summary>
    /// Set to 1 while the CoinIns label should show. bShowCoinInsTime below counts down its
    /// remaining seconds.
    /// </summary>
    int bShowCoinIns = 0;
    float bShowCoinInsTime = 0.0f;

    /// <summary>
    /// Per-key repeat timer and state: 0 released, 1 first message sent, 2 repeating.
    /// </summary>
    float[] fPassTimeKeyPress;
    int[] iKeyPressFirst;

    /// <summary>
    /// Seconds each auto entry waits before its next message. It starts at 0.5, then takes a random
    /// value in that entry's range.
    /// </summary>
    float[] DelaySeconds;
    bool bShowTouchButton;

    void Awake()
    {
        
    }
    // Use this for initialization
    void Start()
    {
        iTotalPlayer = GlobalSetting.iTotalPlayers;
        bAutoTest = false;
        // Timer arrays are sized once from the inspector arrays, so their lengths must not change
        // after Start.
        fPassTime = new float[AutoTestMessage.Length];
        fPassTimeKeyPress = new float[ManualTestKeys.Length]; ;
        iKeyPressFirst=new int[ManualTestKeys.Length];

        DelaySeconds = new float[AutoTestMessage.Length];
        for (int i = 0; i < AutoTestMessage.Length; i++)
        {
            DelaySeconds[i] = 0.5f;
        }

        mTestCoinColumn = IniConfig.ReadInt("MENU", "ClearCoinsColumn", 0, GlobalSetting.GetConfigReadOnlyPath());
    }

    // Update is called once per frame
    void Update()
    {

      
        // Right Alt+F9 or the DRAVALIX_AutoTest message toggles between auto and manual test.
        if ((Input.GetKey(KeyCode.RightAlt) && Input.GetKeyDown(KeyCode.F9)) || MessageManager.instance.WaitMessage("DRAVALIX_AutoTest"))
        {
            bAutoTest = !bAutoTest;
            if (bAutoTest)
                Debug.Log("Start Auto Test.");
            else
                Debug.Log("Start Manual Test.");
        }

        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            iEachTimeCoinIns--;
            // From 1 it drops to 0 and is reset to 1, so the minimum is 1.
            if (iEachTimeCoinIns <= 0)
                iEachTimeCoinIns = 1;

            bShowCoinIns = 1;
            bShowCoinInsTime = 2.0f;
        }
        else if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            iEachTimeCoinIns++;
            bShowCoinIns = 1;
            bShowCoinInsTime = 2.0f;
        }
        // The label stays up until the 2-second countdown passes zero.
        if (bShowCoinInsTime > 0)
        {
            bShowCoinInsTime -= Time.deltaTime;
        }
        else
        {
            bShowCoinIns = 0;
        }

        if (!bAutoTest)
        {
            for (int i = 0; i < iTotalPlayer; i++)
            {
                // Coins are only inserted while isInMenu is 0 or less.
                if (Input.GetKeyDown(CoinInputKeys[i]) && GlobalSetting.isInMenu<=0)
                {
                    GlobalSetting.InsertCoins(i, iEachTimeCoinIns);
                    DRAVALIX_SoundManage.PlaySoundInstance("DRAVALIX_SoundTest", "01", 1.0f);
                }
            }

            for (int i = 0; i < ManualTestKeys.Length; i++)
            {
                if (Input.GetKey(ManualTestKeys[i]))
                {
                    // Holding a key sends a message on the first frame. After at least 0.5 s it
                    // sends a second, and then one every 0.1 s or more. The timer is zeroed on
                    // each send and advanced after the check, so intervals round up to whole
                    // frames.
                    if (iKeyPressFirst[i] <=0)
                    {
                        MessageManager.instance.SendMessage("Key" + ManualTestKeys[i].ToString());
                        iKeyPressFirst[i] = 1;
                        fPassTimeKeyPress[i] = 0.0f;
                    }
                    else if (fPassTimeKeyPress[i] >= 0.5f && iKeyPressFirst[i] == 1)
                    {
                        MessageManager.instance.SendMessage("Key" + ManualTestKeys[i].ToString());
                        iKeyPressFirst[i] = 2;
                        fPassTimeKeyPress[i] = 0.0f;
                    }
                    else if (fPassTimeKeyPress[i] >= 0.1f && iKeyPressFirst[i] == 2)
                    {
                        MessageManager.instance.SendMessage("Key" + ManualTestKeys[i].ToString());
                        iKeyPressFirst[i] = 2;
                        fPassTimeKeyPress[i] = 0.0f;
                    }

                    fPassTimeKeyPress[i] += Time.deltaTime;
                }
                else
                {
                    iKeyPressFirst[i] = 0;
                }
            }

            // These have no repeat delay, so one message is sent every frame the key is down.
            for (int i = 0; i < ManualTestGetKeys.Length; i++)
            {
                if (Input.GetKey(ManualTestGetKeys[i]))
                {
                    MessageManager.instance.SendMessage("Key" + ManualTestGetKeys[i].ToString());
                }
            }
        }

        if (bAutoTest==true)
        {
            for (int i = 0; i < iTotalPlayer; i++)
            {
                // For example, with threshold 5 and 1 coin per insert, a player at 3 gets a coin
                // on each of the next two frames.
                if (GlobalSetting.DRAVALIX_Coins.GetCell(i,mTestCoinColumn) < mTestCoinGreater)
                {
                    GlobalSetting.InsertCoins(i, iEachTimeCoinIns);
                }
            }

            for (int i = 0; i < AutoTestMessage.Length; i++)
            {
                fPassTime[i] += Time.deltaTime;
                
                // After firing, the entry waits a new random span; for min 0.2 and max 1, it waits
                // between 0.2 and 1 seconds.
                if (fPassTime[i] >= DelaySeconds[i])
                {
                    fPassTime[i] = 0.0f;
                    MessageManager.instance.SendMessage(("Key" + AutoTestMessage[i].strKeyName.ToString()));
                    DelaySeconds[i] = Random.Range(AutoTestMessage[i].DelayMinSeconds, AutoTestMessage[i].DelayMaxSeconds);
                }
            }
        }


        if (Input.GetMouseButtonDown(0))
        {
            // Mouse origin is bottom-left, so these checks pick the 8-pixel strip at the top-right
            // corner.
            if (Input.mousePosition.x > Screen.width - 8)
            {
                if (Input.mousePosition.x < Screen.width)
                {
                    if (Input.mousePosition.y > Screen.height - 8)
                    {
                        if (Input.mousePosition.y < Screen.height)
                        {
                            bShowTouchButton = !bShowTouchButton;
                        }
                    }
                }
            }
        }
    }

    void OnGUI()
    {
        if ((bShowCoinIns) > 0)
        {
            GUI.Label(new Rect(10, 10, 100, 20), "CoinIns: " + iEachTimeCoinIns.ToString());
        }

        if (bShowTouchButton == true )
        {
            string strTest;

            // Counts buttons in the current row. It starts at 2 for the mode and Coin buttons, and
            // a new row starts after 10.
            int i = 0;

            GUILayout.BeginHorizontal();

            if (bAutoTest == false)
                strTest = "A_Test";
            else
                strTest = "M_Test";

            // The button sends the same message Update listens for, instead of flipping bAutoTest
            // directly.
            if (GUILayout.Button(strTest, GUILayout.Width(60), GUILayout.Height(60)))
            {
                MessageManager.instance.SendMessage("DRAVALIX_AutoTest");
            }
            if (!bAutoTest)
            {
                if (GUILayout.Button("Coin", GUILayout.Width(60), GUILayout.Height(60)))
                {
                    // Always credits player 0 with one coin, whatever iEachTimeCoinIns is.
                    GlobalSetting.InsertCoins(0, 1);
                }

                i = 2;
                for (int k = 0; k < ManualTestKeys.Length; k++)
                {
                    // Labels drop "Arrow", so UpArrow shows as "Up".
                    if (GUILayout.Button(ManualTestKeys[k].ToString().Replace("Arrow",string.Empty), GUILayout.Width(60), GUILayout.Height(60)))
                    {
                        MessageManager.instance.SendMessage("Key" + ManualTestKeys[k].ToString());
                    }
                    i++;
                    if (i >= 10)
                    {
                        GUILayout.EndHorizontal();
                        // The next row is pushed Screen.height minus 130 pixels down.
                        GUILayout.Space(Screen.height - 130);
                        GUILayout.BeginHorizontal();
                        i = 0;
                    }
                }

                for (int k = 0; k < ManualTestGetKeys.Length; k++)
                {
                    // RepeatButton reports true while held, so like the keys these send
                    // repeatedly.
                    if (GUILayout.RepeatButton(ManualTestGetKeys[k].ToString().Replace("Arrow", string.Empty), GUILayout.Width(60), GUILayout.Height(60)))
                    {
                        MessageManager.instance.SendMessage("Key" + ManualTestGetKeys[k].ToString());
                    }
                    i++;
                    if (i >= 10)
                    {
                        GUILayout.EndHorizontal();
                        GUILayout.Space(Screen.height - 130);
                        GUILayout.BeginHorizontal();
                        i = 0;
                    }
                }
            }
            GUILayout.EndHorizontal();
        }
    }
}
