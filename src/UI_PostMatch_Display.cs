/*
 * Drives one player's panel on the post-match screen, chosen by m_PlayerColour. Each frame it
 * fills the name, pose, header and place-badge sprites from that player's slot and from the places
 * read in Awake. It counts each statistic up from zero to its value and lets the player page
 * through content with horizontal movement. The player's submit skips the current count-up; after
 * the last statistic, submit readies the player in arcade setups, and cancel can undo that.
 * Subclasses supply the statistic values, last index, paging and game-mode sprites through virtual
 * hooks, which return zero or do nothing here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_PostMatch_Display : MonoBehaviour {
    protected enum Statistic { Placeholder, Going, To, Be, Changed, In, Children } //The order of this doesn't really matter, as long as it's in sync with the text displayer, which get's placed in the inspector.
    public PlayerColour m_PlayerColour;

    public List<Sprite> PlayerHeaders = new List<Sprite>();
    /// <summary>
    /// Filled in Awake in red, blue, yellow, green order and indexed by the colour's integer value,
    /// so the lookup is right only if PlayerColour orders its values the same way.
    /// </summary>
    public List<List<Sprite>> PlayerHeaderIcons = new List<List<Sprite>>();
    public List<Sprite> RedPlayerHeaderIcons = new List<Sprite>();
    public List<Sprite> GreenPlayerHeaderIcons = new List<Sprite>();
    public List<Sprite> YellowPlayerHeaderIcons = new List<Sprite>();
    public List<Sprite> BluePlayerHeaderIcons = new List<Sprite>();
    public List<Sprite> PlaceBadges = new List<Sprite>();

    public List<Sprite> Currencies = new List<Sprite>();

    public Text playerNameDisplay;
    public Image m_Pose;
    public Image m_PlayerHeader;
    public Image m_PlayerHeaderIcon;
    public Image m_PlaceBadge;
    public Image m_Currency;
    public RectTransform m_Content;

    private PlayerActions m_PlayerActions;

    public List<Text> StatisticTexts = new List<Text>();
    /// <summary>
    /// Its integer value is the index into StatisticTexts; nothing in this class changes it.
    /// </summary>
    protected Statistic m_CurrentStatistic = Statistic.Placeholder;
    private float current = 0.0f;
    private float lerpPercentage = 0.0f;
    public float statDelay = 0.8f;
    /// <summary>
    /// Zero means "not fetched yet", so a statistic whose value is 0 is fetched again each frame.
    /// Its count still finishes, because lerpPercentage keeps rising.
    /// </summary>
    private int target = 0;
    private bool statsComplete = false;
    private bool skipStat;

    /// <summary>
    /// Copied from the slot's m_Ready every Update; while it is true, paging is blocked.
    /// </summary>
    protected bool ready = false;

    [HideInInspector]
    protected int[] PlayerPlaces;

    public List<Image> ScrollDots = new List<Image>();
    protected int contentScroll = 0;
    public int numberOfPages = 3;
    /// <summary>
    /// Last frame's horizontal input, used to detect the frame the stick leaves zero.
    /// </summary>
    private float scrollInput = 0;
    private float scrollRate = 0.5f;
    private float timeLastScrolled = 0;

    private float startTime;

    public float AM_timeToInsertCoin = 20f;
    public float AM_minimumTimeInScreen = 10f;

    public UnityEvent onReadyUp;

    public Image[] imagesToColor;
    public Color[] playerColours;

    //==========================================

    private void Awake() {
        PlayerHeaderIcons.Add(RedPlayerHeaderIcons);
        PlayerHeaderIcons.Add(BluePlayerHeaderIcons);
        PlayerHeaderIcons.Add(YellowPlayerHeaderIcons);
        PlayerHeaderIcons.Add(GreenPlayerHeaderIcons);

        // Places are read in Awake, so StatsManager.instance must exist before this object wakes.
        PlayerPlaces = StatsManager.instance.GetPlayerPlaces();

        LocalizationDictionary.SetFontForCurrentLanguage(playerNameDisplay);

        for (int i = 0; i < StatisticTexts.Count; i++)
        {
            LocalizationDictionary.SetFontForCurrentLanguage(StatisticTexts[i]);
        }
    }

    protected virtual void Start() {
        startTime = Time.time;

        ColorImages();

        // Only these four colours map to an action set; any other value leaves m_PlayerActions
        // null, so no scroll input is read.
        switch (m_PlayerColour) {
            case PlayerColour.Red:
                m_PlayerActions = SubmitCancelSystem.red;
                break;
            case PlayerColour.Green:
                m_PlayerActions = SubmitCancelSystem.green;
                break;
            case PlayerColour.Yellow:
                m_PlayerActions = SubmitCancelSystem.yellow;
                break;
            case PlayerColour.Blue:
                m_PlayerActions = SubmitCancelSystem.blue;
                break;
        }

        // Submit first only skips count-ups; ReadyPlayer is added once the last statistic
        // finishes.
        AddFunctionToSubmitAction(SkipStatistic);
    }

    //If this shit gets turned off, it's probably cause the game shut down for some reason.
    private void OnDisable() {
        RemoveManualPlayerProgression();
    }

    /// <summary>
    /// Removes all three listeners whether or not each was added; UnityEvent.RemoveListener leaves
    /// the event unchanged when the listener is absent.
    /// </summary>
    protected void RemoveManualPlayerProgression() {
        RemoveFunctionFromSubmitAction(SkipStatistic);
        RemoveFunctionFromSubmitAction(ReadyPlayer);
        RemoveFunctionFromCancelAction(UnReadyPlayer);
    }

    //==========================================

    protected virtual void Update() {
        CheckForReady();
        UpdateImageSprites();
        UpdateContentScrolling();

        if (!statsComplete) {
            UpdateStatisticTexts();
        }

        // ready is refreshed after the scroll update, so this frame's scrolling uses last frame's
        // ready state.
        if(PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayerLink != null)
            ready = PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer.m_Ready;
        else
            ready = false;
    }

    public void UpdateImageSprites() {
        int tempCustomizationCodeChoice = 0;
        // GetHashCode on an int-based enum returns its integer value, the same index the (int)
        // casts give.
        if(PlayerManager.instance.PlayerSlots[m_PlayerColour.GetHashCode()].m_ArrowHeadsPlayer) {
            tempCustomizationCodeChoice =PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayer.CustomizationCode;
            playerNameDisplay.text = PlayerManager.instance.PlayerSlots[m_PlayerColour.GetHashCode()].m_ArrowHeadsPlayer.m_PlayerName;
        }
        else {
            // With no player, the name falls back to localized text keyed by the lowercase colour,
            // e.g. PlayerColour.Red gives the key "red".
            playerNameDisplay.text = LocalizationDictionary.GetTextFromKey(m_PlayerColour.ToString().ToLower());
        }

        // The customization code stays 0 when the slot has no player.
        m_Pose.sprite = CustomizationDictionary.GetPlaceImage(tempCustomizationCodeChoice, m_PlayerColour, PlayerPlaces[m_PlayerColour.GetHashCode()]);
        m_PlayerHeader.sprite = PlayerHeaders[m_PlayerColour.GetHashCode()];
        if (m_PlayerHeaderIcon)
            m_PlayerHeaderIcon.sprite = PlayerHeaderIcons[m_PlayerColour.GetHashCode()][0];
        // Places are zero-based, so first place shows PlaceBadges[0].
        m_PlaceBadge.sprite = PlaceBadges[PlayerPlaces[m_PlayerColour.GetHashCode()]];

        UpdateGameModeSprites();

        m_Currency.sprite = Currencies[0];
    }
    protected virtual void UpdateGameModeSprites() {
        
    }
    private void UpdateContentScrolling() {
        float currentScrollInput = 0;
        if (m_PlayerActions != null) {
            currentScrollInput = m_PlayerActions.Move.X;
        }

        int scrollDirection = 0;
        // A step happens on the frame the stick leaves zero, then repeats while it is held
        // whenever more than scrollRate has passed. Holding right from t = 0 steps at 0, then at
        // about 0.51 s, and so on.
        if (scrollInput == 0 && currentScrollInput != 0 ||
            currentScrollInput != 0 && (Time.time - timeLastScrolled) > scrollRate)
        {
            scrollDirection = currentScrollInput > 0 ? 1 : -1;
            timeLastScrolled = Time.time;
        }

        scrollInput = currentScrollInput;
        // Steps are ignored while ready and are clamped to 0..numberOfPages-1; with 3 pages,
        // contentScroll stays between 0 and 2.
        if (scrollDirection != 0 && !ready) {
            if (scrollDirection > 0) {
                if (contentScroll < numberOfPages - 1)
                    contentScroll++;
            }
            else {
                if (contentScroll > 0)
                    contentScroll--;
            }
        }

        for (int i = 0; i < ScrollDots.Count; i++) {
            if (i == contentScroll)
                ScrollDots[i].color = new Color(0.8f, 0.8f, 0.8f, 0.7f);
            else
                ScrollDots[i].color = new Color(0.6f, 0.6f, 0.6f, 0.3f);
        }

        Vector2 pos = m_Content.anchoredPosition;
        // Target x is -(xMax / numberOfPages * page): with xMax 900 and 3 pages, page 2 gives
        // -600. The 0.2 lerp per frame eases toward it, so the speed depends on frame rate.
        pos.x = Mathf.Abs(m_Content.rect.xMax / numberOfPages * contentScroll) * -1f;
        m_Content.anchoredPosition = Vector2.Lerp(m_Content.anchoredPosition, pos, 0.2f);
    }

    private void UpdateStatisticTexts() {
        // StatisticTexts must have an entry at the current statistic's index.
        Text t = StatisticTexts[m_CurrentStatistic.GetHashCode()];

        if (target == 0) {
            target = GetStatistic(m_CurrentStatistic.GetHashCode());
        }


        if (!skipStat) {
            // Adds 1/statDelay per second; the default 0.8 gives 1.25 per second, so a count-up
            // takes 0.8 s. Mathf.Lerp clamps at 1, so current never passes target.
            lerpPercentage += (1f / statDelay) * Time.deltaTime;
            current = Mathf.Lerp(0.0f, (float)target, lerpPercentage);
        }
        else {
            // A skip jumps straight to the target and ends the count this frame; the flag is
            // consumed.
            current = target;
            lerpPercentage = 1f;
            skipStat = false;
        }

        
        t.text = ((int)current).ToString();


        // When a count finishes, the text is punched. If this was the last statistic, ReadyPlayer
        // is hooked to submit and counting stops. The state is then reset for the next statistic,
        // and paging is offered before target is cleared.
        if (lerpPercentage >= 1f) {

            iTween.PunchScale(t.gameObject, Vector3.one * 3f, 1f);

            int lastStat = GetLastStatisticIndex();

            // Here both the last index and Placeholder are 0, so the first finished count ends the
            // sequence unless a subclass overrides GetLastStatisticIndex.
            if (m_CurrentStatistic.GetHashCode() == lastStat) {
                AddFunctionToSubmitAction(ReadyPlayer);
                statsComplete = true;
            }

            current = 0.0f;
            lerpPercentage = 0.0f;
            CheckForPageAdvancement(lastStat);
            target = 0;
        }
    }

    protected virtual int GetLastStatisticIndex() {
        int lastStat = 0;
        return lastStat;
    }
    protected virtual int GetStatistic(int _statistic) {
        int stat = 0;
        return stat;
    }
    protected virtual void CheckForPageAdvancement(int lastStat) {

    }

    private void SkipStatistic() {
        skipStat = true;
    }

    private void CheckForReady() {
    }
    /// <summary>
    /// Only in arcade mode, or when the animator's isArcadeMachine is set, does this mark the slot
    /// ready, stop listening to submit and fire onReadyUp. Cancel is wired to UnReadyPlayer only in
    /// arcade mode. Outside both cases the method changes nothing and stays subscribed.
    /// </summary>
    protected void ReadyPlayer() {
        if (GameFlow.isArcadeMode || GameFlow.animator.GetBool("isArcadeMachine")) {
            if (PlayerManager.instance.PlayerSlots[m_PlayerColour.GetHashCode()].m_ArrowHeadsPlayerLink != null)
                PlayerManager.instance.PlayerSlots[m_PlayerColour.GetHashCode()].m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer.m_Ready = true;

            RemoveFunctionFromSubmitAction(ReadyPlayer); 
        }

        if (GameFlow.isArcadeMode)
            AddFunctionToCancelAction(UnReadyPlayer);


        if (GameFlow.isArcadeMode || GameFlow.animator.GetBool("isArcadeMachine")) {
            if (onReadyUp != null)
                onReadyUp.Invoke();
        }
    }
    /// <summary>
    /// Clears ready and swaps the cancel listener back for the submit one, so submit and cancel
    /// alternate between ready and not ready.
    /// </summary>
    protected void UnReadyPlayer() {
        if (PlayerManager.instance.PlayerSlots[m_PlayerColour.GetHashCode()].m_ArrowHeadsPlayerLink != null)
            PlayerManager.instance.PlayerSlots[m_PlayerColour.GetHashCode()].m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer.m_Ready = false;

        RemoveFunctionFromCancelAction(UnReadyPlayer);
        AddFunctionToSubmitAction(ReadyPlayer);
    }

    /// <summary>
    /// Each colour has its own submit event; any other colour adds nothing.
    /// </summary>
    private void AddFunctionToSubmitAction(UnityAction _function) {
        switch (m_PlayerColour) {
            case PlayerColour.Red:
                SubmitCancelSystem.RedSubmit.AddListener(_function);
                break;
            case PlayerColour.Green:
                SubmitCancelSystem.GreenSubmit.AddListener(_function);
                break;
            case PlayerColour.Yellow:
                SubmitCancelSystem.YellowSubmit.AddListener(_function);
                break;
            case PlayerColour.Blue:
                SubmitCancelSystem.BlueSubmit.AddListener(_function);
                break;
        }
    }
    private void RemoveFunctionFromSubmitAction(UnityAction _function) {
        switch (m_PlayerColour) {
            case PlayerColour.Red:
                SubmitCancelSystem.RedSubmit.RemoveListener(_function);
                break;
            case PlayerColour.Green:
                SubmitCancelSystem.GreenSubmit.RemoveListener(_function);
                break;
            case PlayerColour.Yellow:
                SubmitCancelSystem.YellowSubmit.RemoveListener(_function);
                break;
            case PlayerColour.Blue:
                SubmitCancelSystem.BlueSubmit.RemoveListener(_function);
                break;
        }
    }

    private void AddFunctionToCancelAction(UnityAction _function) {
        switch (m_PlayerColour) {
            case PlayerColour.Red:
                SubmitCancelSystem.RedCancel.AddListener(_function);
                break;
            case PlayerColour.Green:
                SubmitCancelSystem.GreenCancel.AddListener(_function);
                break;
            case PlayerColour.Yellow:
                SubmitCancelSystem.YellowCancel.AddListener(_function);
                break;
            case PlayerColour.Blue:
                SubmitCancelSystem.BlueCancel.AddListener(_function);
                break;
        }
    }
    private void RemoveFunctionFromCancelAction(UnityAction _function) {
        switch (m_PlayerColour) {
            case PlayerColour.Red:
                SubmitCancelSystem.RedCancel.RemoveListener(_function);
                break;
            case PlayerColour.Green:
                SubmitCancelSystem.GreenCancel.RemoveListener(_function);
                break;
            case PlayerColour.Yellow:
                SubmitCancelSystem.YellowCancel.RemoveListener(_function);
                break;
            case PlayerColour.Blue:
                SubmitCancelSystem.BlueCancel.RemoveListener(_function);
                break;
        }
    }
    /// <summary>
    /// Converts the zero-based place to one-based, e.g. index 0 gives 1.
    /// </summary>
    public int GetPlace() {
        return PlayerPlaces[m_PlayerColour.GetHashCode()] + 1;
    }

    protected void GivePlayerCurrency(int amount) {
        if(PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayerLink != null) {
            CustomizationProfileManager.GivePlayerCurrency(PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayerLink.m_UserId, amount);
            // Currency is always granted when the slot has a link, but analytics are only sent
            // when that link's photon view is local, split by arena or arcade mode.
            if (PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayerLink.m_PhotonView != null && PlayerManager.instance.PlayerSlots[(int)m_PlayerColour].m_ArrowHeadsPlayerLink.m_PhotonView.isMine) {
                if(GameFlow.isArenaMode)
                    AnalyticsCall.SeedsEarned_Arena(amount);
                else
                    AnalyticsCall.SeedsEarned_Arcade(amount);
            }
        }
    }

    private void ColorImages() {
        if (imagesToColor.Length > 0) {
            // Needs a playerColours entry at the colour's index; otherwise the images keep their
            // current colours.
            if (playerColours.Length > (int)m_PlayerColour) {
                Color newColor = playerColours[(int)m_PlayerColour];
                for (int i = 0; i < imagesToColor.Length; i++) {
                    imagesToColor[i].color = newColor;
                }
            }
        }
    }
}
