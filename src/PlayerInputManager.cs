/*
 * A singleton that watches a shared controller listener and a shared keyboard listener for a
 * Submit press. It creates a local player link only when the game flow animator allows joining and
 * the client is in a Photon room with an open player slot. Each controller player gets its own
 * PlayerActions bound to its device and added to playerControls. The keyboard player reuses the
 * shared keyboard listener. The class also sends timed vibration to players by slot, records which
 * player number has the keyboard, and loads saved keyboard bindings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;

public class PlayerInputManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to be enabled; the listeners and playerControls are static and
    /// shared through it.
    /// </summary>
    public static PlayerInputManager instance;
    public static PlayerActions joystickListener;
    public static PlayerActions keyboardListener;
    public static List<PlayerActions> playerControls;

    public delegate void PlayerJoined();
    public static event PlayerJoined OnPlayerJoined;

    public delegate void PlayerLeft();
    public static event PlayerLeft OnPlayerLeft;

    /// <summary>
    /// Mirrors playerControls.Count each frame, so it counts controller players only. Keyboard
    /// players are never added to that list.
    /// </summary>
    public int players = 0;

    public bool playerCreationDisabledForDebugging = false;

    public bool debugLogPlayerCreation = false;

    private static bool vibrationEnabled = true;
    private static int currentKeyboardPlayer;

	private void OnEnable ()
    {
        // The first enable builds the listeners and an empty control list, and a later duplicate
        // destroys its own GameObject. Re-enabling the singleton rebuilds the listeners destroyed
        // in OnDisable and reloads saved keyboard bindings, while playerControls keeps its
        // contents.
        if (instance == null)
        {
            joystickListener = PlayerActions.CreateWithDefaultControllerBindings();
            keyboardListener = PlayerActions.CreateWithDefaultKeyboardBindings();
            playerControls = new List<PlayerActions>();
            instance = this;
        }
        else
        {
            if (instance != this)
                Destroy(gameObject);
            else
            {
                joystickListener = PlayerActions.CreateWithDefaultControllerBindings();
                keyboardListener = PlayerActions.CreateWithDefaultKeyboardBindings();
                LoadBindings();
            }
        }
    }

    /// <summary>
    /// Destroys the shared listeners only when this is the singleton; they are rebuilt when it is
    /// enabled again.
    /// </summary>
    private void OnDisable()
    {
        if (instance != this)
            return;
        joystickListener.Destroy();
        keyboardListener.Destroy();
    }

    void Update()
    {
        players = playerControls.Count;
        PlayerCreationCheck();
    }

    private void PlayerCreationCheck()
    {
        //test for device joins
        if (JoinButtonWasPressedOnListener(joystickListener))
        {
            if (debugLogPlayerCreation)
                Debug.Log("Join button pressed on a device...");
            // GameFlow.animator must be set, since its "CanPlayersJoin" bool gates both controller
            // and keyboard joins.
            if (GameFlow.animator.GetBool("CanPlayersJoin"))
            {
                if (debugLogPlayerCreation)
                    Debug.Log("Players can join...");
                CreateJoystickPlayer();
            }
            else
                if (debugLogPlayerCreation)
                Debug.Log("Players cannot join.  Not creating a player.");
        }

        // The keyboard is checked separately, so a controller press and a keyboard press can each
        // create a player in the same Update.
        if (JoinButtonWasPressedOnListener(keyboardListener))
        {
            if (debugLogPlayerCreation)
                Debug.Log("Join button pressed on a device...");
            if (GameFlow.animator.GetBool("CanPlayersJoin"))
            {
                if (debugLogPlayerCreation)
                    Debug.Log("Players can join...");
                CreateKeyboardPlayer();
            }
            else
            if (debugLogPlayerCreation)
                Debug.Log("Players cannot join.  Not creating a player.");
        }
    }

    void CreateJoystickPlayer()
    {
        // The joining device is taken to be InControl's active device.
        InputDevice device = InputManager.ActiveDevice;
        if (ThereIsNoPlayerUsingJoystick(device))
        {
            if (debugLogPlayerCreation)
                Debug.Log("There is no player using this device...");

            if (PhotonNetwork.inRoom)
            {
                if (debugLogPlayerCreation)
                    Debug.Log("We are in a room...");

                bool openSlotFound = false;

                // The loop stops at the first open slot and makes one creation request. The slot's
                // index is not passed on.
                for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; ++i)
                {
                    if (PlayerManager.instance.PlayerSlots[i].m_Open)
                    {
                        if (debugLogPlayerCreation)
                            Debug.Log("There is an open PlayerSlot.  Creating player...");
                        openSlotFound = true;
                        // Passing the device skips the active-device fallback in
                        // RequestCreatePlayer, and 0 is the controller id argument.
                        RequestCreatePlayer(device, 0);

                        // OnPlayerJoined fires right after the request, even when the request only
                        // reattached the device to an existing player.
                        if (OnPlayerJoined != null)
                            OnPlayerJoined();
                        break;
                    }
                }

                if (!openSlotFound && debugLogPlayerCreation)
                    Debug.Log("No open PlayerSlot found.  Not creating a player. ");
            }
            else
            {
                if (debugLogPlayerCreation)
                    Debug.Log("We are not in a room. Not creating a player.");
            }
        }
        else
        {
            if (debugLogPlayerCreation)
                Debug.Log("There is a player using this device.  Not creating a player.");
        }
    }

    void CreateKeyboardPlayer()
    {
        if (ThereIsNoPlayerUsingKeyboard())
        {
            if (debugLogPlayerCreation)
                Debug.Log("There is no player using keyboard");

            if (PhotonNetwork.inRoom)
            {

                if (debugLogPlayerCreation)
                    Debug.Log("We are in a room...");

                bool openSlotFound = false;

                for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; ++i)
                {
                    if (PlayerManager.instance.PlayerSlots[i].m_Open)
                    {
                        if (debugLogPlayerCreation)
                            Debug.Log("There is an open PlayerSlot.  Creating player...");
                        openSlotFound = true;

                        // The keyboard player is built here from the "Arrow Heads Player Link"
                        // resource. It is bound to the shared keyboardListener and never added to
                        // playerControls.
                        GameObject ahplGO = Instantiate(Resources.Load("Arrow Heads Player Link", typeof(GameObject))) as GameObject;
                        ArrowHeadsPlayerLink ahpl = ahplGO.GetComponent<ArrowHeadsPlayerLink>();
                        PlayerManager.instance.LocalPlayers.Add(ahpl);
                        ahpl.m_PlayerActions = keyboardListener;
                        ahpl.m_UserId = 0;

                        if (OnPlayerJoined != null)
                            OnPlayerJoined();
                        break;
                    }
                }

                if (!openSlotFound && debugLogPlayerCreation)
                    Debug.Log("No open PlayerSlot found.  Not creating a player. ");
            }
            else
            {
                if (debugLogPlayerCreation)
                    Debug.Log("We are not in a room. Not creating a player.");
            }
        }
        else
        {
            if (debugLogPlayerCreation)
                Debug.Log("There is a player using keyboard.  Not creating a player.");
        }
    }

    bool ThereIsNoPlayerUsingJoystick(InputDevice inputDevice)
    {
        // A device counts as used when any local player's actions are bound to that exact device.
        // Players without actions are skipped.
        if (PlayerManager.instance.LocalPlayers.Count > 0)
        {
            foreach (ArrowHeadsPlayerLink ahpl in PlayerManager.instance.LocalPlayers)
            {
                if (ahpl.m_PlayerActions != null)
                    if (ahpl.m_PlayerActions.Device == inputDevice)
                        return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The keyboard counts as taken when any local player's actions report IsKeyboard.
    /// </summary>
    bool ThereIsNoPlayerUsingKeyboard()
    {
        if (PlayerManager.instance.LocalPlayers.Count > 0)
        {
            foreach (ArrowHeadsPlayerLink ahpl in PlayerManager.instance.LocalPlayers)
            {
                if (ahpl.m_PlayerActions != null)
                    if (ahpl.m_PlayerActions.IsKeyboard())
                        return false;
            }
        }
        return true;
    }

    bool JoinButtonWasPressedOnListener(PlayerActions actions)
    {
        // WasPressed is true only on the frame Submit goes down, so holding the button makes one
        // request.
        return actions.Submit.WasPressed;
    }

    /// <summary>
    /// Reads Unity joystick button 0 for joysticks 1 to 4 in order. It returns the first joystick
    /// held down, or 0 when none is; GetKey reports held, not newly pressed.
    /// </summary>
    int PS4JoinButtonWasPressed()
    {
        if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), "Joystick" + 1 + "Button0", true)))
            return 1;
        if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), "Joystick" + 2 + "Button0", true)))
            return 2;
        if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), "Joystick" + 3 + "Button0", true)))
            return 3;
        if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), "Joystick" + 4 + "Button0", true)))
            return 4;

        return 0;
    }

    public void RequestCreatePlayer(InputDevice overrideDevice, int ps4ControllerId)
    {
        InputDevice inputDevice;

        if (overrideDevice == null)
            inputDevice = InputManager.ActiveDevice;
        else
            inputDevice = overrideDevice;

        // A request is refused when any local player is already bound to this device.
        if (PlayerManager.instance.LocalPlayers.Count > 0)
        {
            foreach (ArrowHeadsPlayerLink ahpl in PlayerManager.instance.LocalPlayers)
            {
                if (ahpl.m_PlayerActions != null)
                    if (ahpl.m_PlayerActions.Device == inputDevice)
                    {
                        Debug.Log("A player is already using this device, player creation request denied.");
                        return;
                    }
            }

            //If a detatched device is repluged in, assign it to the first player whose device is detached
            foreach (ArrowHeadsPlayerLink ahpl in PlayerManager.instance.LocalPlayers)
            {
                // Keyboard players are excluded, so a reconnected device goes only to a controller
                // player whose device is detached, and no new player is made.
                if (ahpl.m_PlayerActions != null && !ahpl.m_PlayerActions.IsKeyboard() && !ahpl.m_PlayerActions.Device.IsAttached)
                {
                    Debug.Log("Found Player with detatched device, will attach this device to it");
                    ahpl.m_PlayerActions.Device = inputDevice;
                    return;
                }
            }
        }

        Debug.Log("No players are already using this device, starting CreatePlayer coroutine...");

        // All the coroutine's work runs before its first yield, so the player exists by the time
        // StartCoroutine returns.
        StartCoroutine(CreatePlayerCoroutine(inputDevice, ps4ControllerId));
    }

    private IEnumerator CreatePlayerCoroutine(InputDevice inputDevice, int ps4ControllerId)
    {
        // Each controller player gets its own default-bound PlayerActions tied to one device,
        // separate from the shared listener.
        PlayerActions playerActions = PlayerActions.CreateWithDefaultControllerBindings();
        playerActions.Device = inputDevice;

        // Controller players get user id 0, as the keyboard player does.
        int userId = 0;

        GameObject ahplGO = Instantiate(Resources.Load("Arrow Heads Player Link", typeof(GameObject))) as GameObject;
        ArrowHeadsPlayerLink ahpl = ahplGO.GetComponent<ArrowHeadsPlayerLink>();
        PlayerManager.instance.LocalPlayers.Add(ahpl);

        playerControls.Add(playerActions);

        ahpl.m_PlayerActions = playerActions;
        ahpl.m_UserId = userId;

        Debug.Log("Created player.");

        yield return 1;
    }

    public static void SetVibrateEnabled(bool state)
    {
        vibrationEnabled = state;
    }

    public static bool IsVibrateEnabled()
    {
        return vibrationEnabled;
    }

    public static void VibratePlayer(int playerNumber, float intensity, float time)
    {
        // Vibration needs the singleton to run the stop coroutine, and the global switch must be
        // on.
        if (instance && vibrationEnabled)
        {
            PlayerActions ph = null;

            // Player numbers 1 to 4 map to the slot at number minus one, so player 2 uses slot 1.
            // That slot needs a link whose actions have a device.
            if (playerNumber > 0 && playerNumber < 5 && PlayerManager.instance.PlayerSlots[playerNumber - 1].m_ArrowHeadsPlayerLink
                && PlayerManager.instance.PlayerSlots[playerNumber - 1].m_ArrowHeadsPlayerLink.m_PlayerActions != null &&
                PlayerManager.instance.PlayerSlots[playerNumber - 1].m_ArrowHeadsPlayerLink.m_PlayerActions.Device != null)
            {
                ph = PlayerManager.instance.PlayerSlots[playerNumber - 1].m_ArrowHeadsPlayerLink.m_PlayerActions;

                ph.Device.Vibrate(intensity);

                // Each call schedules its own stop on the singleton, independent of any earlier
                // call.
                instance.StartCoroutine(StopVibration(ph, time));
            }
        }
    }

    public static IEnumerator StopVibration(PlayerActions target, float delay)
    {
        // WaitForSeconds counts scaled time, so a time scale of zero holds the vibration on.
        WaitForSeconds wait = new WaitForSeconds(delay);

        yield return wait;

        target.Device.StopVibration();
    }

    /// <summary>
    /// Keyboard ownership is stored as a player number, with 0 meaning no player has the keyboard.
    /// </summary>
    public static void KeyboardPlayerJoined(int playerNumber)
    {
        currentKeyboardPlayer = playerNumber;
    }

    public static void KeyboardPlayerLeft()
    {
        currentKeyboardPlayer = 0;
    }

    public static int GetKeyboardPlayer()
    {
        return currentKeyboardPlayer;
    }

    public static PlayerActions GetKeyboardActions()
    {
        return keyboardListener;
    }

    public static void LoadBindings()
    {
        if (keyboardListener != null)
        {
            // Saved bindings are read from settings under "keyboardBindings" and applied only if
            // found; otherwise the default keyboard bindings stay.
            string bindings = string.Empty;
            if (PersistantData.SettingsData_GetString("keyboardBindings", ref bindings))
            {
                keyboardListener.Load(bindings);
            }
        }
        else
        {
            Debug.LogError("No Keyboard Actions");
        }
    }
}
