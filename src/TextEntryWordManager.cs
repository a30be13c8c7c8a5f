/*
 * Lets a player spell a name from a row of letter slots with directional input: horizontal input
 * moves the selection and vertical input cycles the selected letter, each with a hold-to-repeat
 * delay. Holding submit fills a bar over submitTime seconds; when it is full, the word is checked
 * against a blocklist and either passed to onSubmitted or rejected and cleared. With
 * enforceTimeLimit set, the bar also fills by itself after timeLimit, and a blocked word at that
 * point is replaced by a preset name. Update runs input, selection, letter, submit, display and
 * time-limit steps in that order each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TextEntryWordManager : UI_BaseManualInputHandler {
  public TextEntryLetter[] letters;

  public float timeLimit = 10;
  public float timeLimitEnforcementRate = 1;
  public bool enforceTimeLimit;
  /// <summary>
  /// Set in OnEnable, so the time limit restarts each time the object is enabled.
  /// </summary>
  private float startTime;

  /// <summary>
  /// Captured in Start from the scene setup, so UpdateDisplay can restore letters and arrows that
  /// are not selected.
  /// </summary>
  private Color[] letterColors;
  private Sprite[] upArrowSprites;
  private Sprite[] downArrowSprites;

  public Image[] upArrows;
  public Image[] downArrows;
  public Sprite selectedArrowSprite;

  public Color selectedColor;
  private int currentSelectedLetter;

  public float letterSelectChangeRate = 0.2f;
  private float timeLetterSelectedChanged;

  public float letterIterateRate = 0.3f;
  private float timeLetterIterated;

  public Image submitFillImage;
  public UnityEvent onSubmitted;
  public float submitTime = 2;
  private float submitPercentage;
  private bool submitted;
  private bool manualButtonDown;

  /// <summary>
  /// Compared with the whole word by exact, case-sensitive equality; a blocklisted sequence inside
  /// a longer word does not match.
  /// </summary>
  private string[] inappropriateNames = { "ASS", "BUM", "FUK", "FUX", "FUC", "GAY", "FAG", "TIT", "PEE", "POO", "SEX", "SUK", "SUX", "SUC", "DIE", "KIL", "CUM", "GIZ", "JIZ", "COK", "DIK", "DIX", "DIC", "SHT", "KKK", "VAG", "NIG", "GUN" };
  /// <summary>
  /// Only its length is read, as the range of the random case passed to SetFriendlyName; an index
  /// with no case in that switch leaves the letters unchanged.
  /// </summary>
  private string[] happyNames = { "LUV", "JOY", "AWE", "YAY", "FUN", "ILU", "WOW"};

  void Start() {
    GetColors();
    GetSprites();
  }
  private void OnEnable() {
    startTime = Time.time;
  }
  // Update is called once per frame
  void Update() {
    // Input is read first so every later step in this frame sees the same values.
    GetInput();
    UpdateSelectedLetter();
    UpdateLetterValue();
    UpdateWordEntrySubmit();
    UpdateDisplay();
    TimeLimitCheck();
  }
  //submit word even if name is not offensive
  private void TimeLimitCheck() {
    if (enforceTimeLimit && Time.time - startTime > timeLimit) {
      // Once past the limit, the bar fills on its own at 1/timeLimitEnforcementRate per second,
      // e.g. a rate of 2 fills it in 2 s.
      submitPercentage += (1 / timeLimitEnforcementRate) * Time.deltaTime;
    }
  }

  // update sleecte letter index
  private void UpdateSelectedLetter() {
    // Acts only when the input is more horizontal than vertical, so a diagonal moves either the
    // selection or the letter, never both, and exactly equal axes do neither.
    if (Mathf.Abs(moveInput.y) < Mathf.Abs(moveInput.x)) { // if x value is higher than y value
      // Moves on the first frame of a press, then repeats every letterSelectChangeRate seconds
      // while held; the index stops at both ends instead of wrapping.
      if ((prevMoveInput.x == 0 && moveInput.x != 0) ||
        (prevMoveInput.x != 0 && Time.time - timeLetterSelectedChanged > letterSelectChangeRate)) {

        if (moveInput.x > 0) {
          if (currentSelectedLetter < letters.Length - 1) {
            currentSelectedLetter++;
            timeLetterSelectedChanged = Time.time;
          }
        }
        else if (currentSelectedLetter > 0) {
          currentSelectedLetter--;
          timeLetterSelectedChanged = Time.time;
        }
      }
    }
  }

  //update the number of each letter
  private void UpdateLetterValue() {
    if (Mathf.Abs(moveInput.x) < Mathf.Abs(moveInput.y)) {
      // The same press-then-repeat pattern as the selection, timed by letterIterateRate; up steps
      // the letter by -1 and down by +1.
      if ((prevMoveInput.y == 0 && moveInput.y != 0) ||
          (moveInput.y != 0 && Time.time - timeLetterIterated > letterIterateRate)) {
        if (moveInput.y > 0) {
          letters[currentSelectedLetter].IncrementLetter(-1); // decrease letter
          timeLetterIterated = Time.time;
        }
        else {
          letters[currentSelectedLetter].IncrementLetter(1);// increase letter
          timeLetterIterated = Time.time;
        }
      }
    }
  }

  //press submit on controler
  public void SubmitButtonPushDown() {
    manualButtonDown = true;
  }

  public void SubmitButtonPushUp() {
    manualButtonDown = false;
  }

  //event trigger for arrow key and image display
  public void IncrementLetterUp(int letterIndex) {
    // Also moves the selection to that slot, so the highlight follows the arrow that was used.
    currentSelectedLetter = letterIndex;
    letters[letterIndex].IncrementLetter(-1);
  }

  public void IncrementLetterDown(int letterIndex) {
    currentSelectedLetter = letterIndex;
    letters[letterIndex].IncrementLetter(1);
  }

  //update letter submit
  private void UpdateWordEntrySubmit() {
    //track the time that the key is down
    if (submitButtonDown || manualButtonDown) {
      // Fills at 1/submitTime per second, e.g. with submitTime 2 the bar is full after 2 s of
      // holding.
      submitPercentage += (1 / submitTime) * Time.deltaTime;
    }
    else if (!enforceTimeLimit || Time.time - startTime < timeLimit) {
      submitted = false;
      submitPercentage = 0;
    }
    //if past the submit limit and word is not submitted
    if (submitPercentage >= 1 && !submitted) {
      if (NameIsAppropriate(GetWord())) {
        submitted = true;
        Submit();
      }
      //if submit time expires, assign a friendly name
      else if (Time.time - startTime > timeLimit && submitPercentage >= 1 && !submitted) {
        SetFriendlyName(Random.Range(0, happyNames.Length));
        submitted = true;
        Submit();
      }
      else {
        // A blocked word before the limit empties the bar and sets every slot back to index 0, so
        // the name must be entered again.
        FMODUnity.RuntimeManager.PlayOneShot("event:/Commentator/Post Match Results/Inappropriate Name");
        CalloutManager.PlayerEnteredInappropriateName();
        submitPercentage = 0;
        ResetLetterDisplay();
      }
    }
  }

  //pick a name that is not in our list from a list of friendly names
  private void SetFriendlyName(int happyNameIndex) {


    // Each case writes fixed indices into slots 0 to 2 directly, so letters must hold at least
    // three entries.
    switch (happyNameIndex) {
      case 0: {
          letters[0].SetLetterIndex(11);
          letters[1].SetLetterIndex(20);
          letters[2].SetLetterIndex(21);
          break;
        }
      case 1: {
          letters[0].SetLetterIndex(9);
          letters[1].SetLetterIndex(14);
          letters[2].SetLetterIndex(24);
          break;
        }
      case 2: {
          letters[0].SetLetterIndex(0);
          letters[1].SetLetterIndex(22);
          letters[2].SetLetterIndex(4);
          break;
        }
      case 3: {
          letters[0].SetLetterIndex(24);
          letters[1].SetLetterIndex(0);
          letters[2].SetLetterIndex(24);
          break;
        }
      case 4: {
          letters[0].SetLetterIndex(5);
          letters[1].SetLetterIndex(20);
          letters[2].SetLetterIndex(13);
          break;
        }
      case 5: {
          letters[0].SetLetterIndex(8);
          letters[1].SetLetterIndex(11);
          letters[2].SetLetterIndex(20);
          break;
        }
             case 6: {
          letters[0].SetLetterIndex(22);
          letters[1].SetLetterIndex(14);
          letters[2].SetLetterIndex(22);
          break;
        }
    }
  }



  private bool NameIsAppropriate(string nameEntry) {
    for (int i = 0; i < inappropriateNames.Length; i++) {
      if (nameEntry == inappropriateNames[i]) {
        return false;
      }
    }
    return true;
  }

  private void Submit() {
    if (onSubmitted != null) {
      onSubmitted.Invoke();
    }
  }

  private void GetColors() {
    // Indexed by slot, so letters must not change length after Start.
    letterColors = new Color[letters.Length];
    for (int i = 0; i < letters.Length; i++) {
      letterColors[i] = letters[i].GetColor();
    }
  }

  private void GetSprites() {
    upArrowSprites = new Sprite[upArrows.Length];
    for (int i = 0; i < upArrows.Length; i++) {
      upArrowSprites[i] = upArrows[i].sprite;
    }

    downArrowSprites = new Sprite[downArrows.Length];
    for (int i = 0; i < downArrows.Length; i++) {
      downArrowSprites[i] = downArrows[i].sprite;
    }
  }

  private void ResetLetterDisplay() {
    for (int i = 0; i < letters.Length; i++) {
      letters[i].SetLetterIndex(0);
    }
  }

  //change colors/sprites of display
  private void UpdateDisplay() {
    for (int i = 0; i < letters.Length; i++) {
      if (i == currentSelectedLetter) {
        letters[i].SetColor(selectedColor);
      }
      else {
        letters[i].SetColor(letterColors[i]);
      }
    }

    // Every arrow is first restored to its original sprite; then only the selected slot's arrow is
    // highlighted while vertical input is past half.
    for (int i = 0; i < upArrows.Length; i++) {
      upArrows[i].sprite = upArrowSprites[i];
    }
    for (int i = 0; i < downArrows.Length; i++) {
      downArrows[i].sprite = downArrowSprites[i];
    }

    // upArrows and downArrows are indexed by the selected slot, so each needs at least as many
    // entries as letters.
    if (moveInput.y > 0.5f) {
      upArrows[currentSelectedLetter].sprite = selectedArrowSprite;
    }
    else if (moveInput.y < -0.5f) {
      downArrows[currentSelectedLetter].sprite = selectedArrowSprite;
    }

    if (submitFillImage) {
      // submitPercentage can rise above 1, but Image clamps its fill amount to the 0 to 1 range.
      submitFillImage.fillAmount = submitPercentage;
    }
  }

  //make string from individual letters
  public string GetWord() {
    string wordEntry = string.Empty;

    if (letters.Length > 0) {
      for (int i = 0; i < letters.Length; i++) {
        // Joins each slot's current letter in slot order to form the word that is checked and
        // submitted.
        wordEntry += letters[i].GetLetter();
      }
    }
    return wordEntry;
  }
  public void SetWord(Text targetText) {
    targetText.text = GetWord();
  }
}
