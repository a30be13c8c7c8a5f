/*
 * Drives one player's item carousel on the customization screen, for whichever of skin, bow or
 * arrow is in focus. UpdateItemSelection must run first: it loads the three entry arrays from
 * CustomizationDictionary and finds the equipped index of each, and every later lookup indexes
 * into those arrays. Activate picks the element category, and UpdateItemVisuals then redraws icon,
 * name, equipped badge and lock panel for a candidate index, playing a slide and arrow punch when
 * the index changes. SelectItem equips an owned item or buys and equips an affordable one,
 * updating the stored equipped index that GetSelectedLoadout and GetSelectedCustomizationCode read
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CustomizationUI_ItemSelection : MonoBehaviour {
    // Variables -------------------------------------------
    public GameObject UIRootObject;
    public Image itemImage;
    public Text itemNameDisplay;
    public Image leftArrow;
    public Image rightArrow;
    /// <summary>
    /// Screen position of the item image captured in Start; the slide animation always ends back
    /// here.
    /// </summary>
    private Vector3 itemImageNeutralPosition;
    public GameObject itemEquippedIcon;
    public GameObject lockPanel;
    public Text lockedItemValueDisplay;

    /// <summary>
    /// Index last animated to; UpdateItemVisuals compares against it to decide whether to play the
    /// change effect.
    /// </summary>
    private int currentItemIndex;
    /// <summary>
    /// Equipped index per category, kept in step with the profile by UpdateItemSelection and
    /// SelectItem.
    /// </summary>
    private int skinIndex;
    private int bowIndex;
    private int arrowIndex;
    private CustomizationUI_PlayerPanel.CustomElement currentElementFocus;
    private CustomizationDictionary.SkinEntry[] skinEntries;
    private CustomizationDictionary.BowEntry[] bowEntries;
    private CustomizationDictionary.ArrowEntry[] arrowEntries;

    // Events ----------------------------------------------

    public delegate void PlayerPurchasedItemAction();
    public event PlayerPurchasedItemAction OnPlayerPurchasedItem;

	//Public Methods:
    public void UpdateItemSelection(CustomizationLoadout currentLoadout) {
        // Each category array is loaded before its index is searched, because the Find methods
        // scan the arrays held in these fields.
        skinEntries = CustomizationDictionary.GetSkinEntries();
        skinIndex = FindIndexPositionOfSkin(currentLoadout.characterSkin);
        bowEntries = CustomizationDictionary.GetBowEntries();
        bowIndex = FindIndexPositionOfBow(currentLoadout.characterBow);
        arrowEntries = CustomizationDictionary.GetArrowEntries();
        arrowIndex = FindIndexPositionOfArrow(currentLoadout.characterArrow);
    }

    void Start() {
        ItemImageEffectSetUp();
        LocalizationDictionary.SetFontForCurrentLanguage(lockedItemValueDisplay);
        LocalizationDictionary.SetFontForCurrentLanguage(itemNameDisplay);
    }

    /// <summary>
    /// Resetting to 0 means the first move to any other index with a nonzero direction plays the
    /// change animation.
    /// </summary>
    public void Activate(CustomizationUI_PlayerPanel.CustomElement elementFocus) {
        currentElementFocus = elementFocus;
        currentItemIndex   = 0;
        UIRootObject.SetActive(true);
    }

    public void Deactivate() {
        UIRootObject.SetActive(false);
    }

    /// <summary>
    /// Icons are chosen by casting playerColor to int, so each entry's icons array must have a slot
    /// for every colour value. A selectionDirection of 0 redraws without animating.
    /// </summary>
    public void UpdateItemVisuals(int newItemIndex, PlayerColour playerColor, CustomizationProfile targetProfile, int selectionDirection) {
        
        Sprite oldIcon = itemImage.sprite;
        Sprite newIcon = null;
        string newName = string.Empty;
        switch (currentElementFocus) {
            case CustomizationUI_PlayerPanel.CustomElement.Skin:
                newIcon = skinEntries[newItemIndex].icons[(int)playerColor];
                newName = LocalizationDictionary.GetTextFromKey((skinEntries[newItemIndex].skin).name);
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Bow:
                newIcon = bowEntries[newItemIndex].icons[(int)playerColor];
                newName = LocalizationDictionary.GetTextFromKey((bowEntries[newItemIndex].bow).name);
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Arrow:
                newIcon = arrowEntries[newItemIndex].icons[(int)playerColor];
                newName = LocalizationDictionary.GetTextFromKey((arrowEntries[newItemIndex].arrow).name);
                break;
        }

        // The old sprite stays in place when no category matched or the entry had no icon for this
        // colour.
        if (newIcon) {
            itemImage.sprite = newIcon;
        }

        itemNameDisplay.text = newName.ToUpper();
        // The index is stored before the animation so a repeat call with the same index does not
        // replay it.
        if(newItemIndex != currentItemIndex && selectionDirection != 0){
          currentItemIndex = newItemIndex;
          SelectionChanged(itemImage, oldIcon, selectionDirection);
        }

        // Equipped items are owned, so the lock check is skipped; SetItemUnlocked resets opacity
        // to 1 and hides the lock panel, then opacity drops to 0.4. The net result for an equipped
        // item is the badge shown at 0.4 opacity, overriding the 0.25 set by SetVisualsToEquipped.
        if (!UpdateItemEquippedStatus(newItemIndex)) {
            UpdateLockStatus(newItemIndex, targetProfile);
        } else {
            SetItemUnlocked();
            SetItemImageOpacity(0.4f);
        }


    }

    /// <summary>
    /// Reads the cost and ownership of the entry at the index in the focused category, then shows
    /// the lock panel with the cost or hides it.
    /// </summary>
    private bool UpdateLockStatus(int itemSelectionIndex, CustomizationProfile targetProfile) {
        // Returns true if item is locked
        int itemValue = 0;
        bool itemPurchased = false;
        switch (currentElementFocus) {
            case CustomizationUI_PlayerPanel.CustomElement.Skin:
                itemValue = skinEntries[itemSelectionIndex].itemCost;
                itemPurchased = targetProfile.OwnsSkin(skinEntries[itemSelectionIndex].ID);
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Bow:
                itemValue = bowEntries[itemSelectionIndex].itemCost;
                itemPurchased = targetProfile.OwnsBow(bowEntries[itemSelectionIndex].ID);
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Arrow:
                itemValue = arrowEntries[itemSelectionIndex].itemCost;
                itemPurchased = targetProfile.OwnsArrow(arrowEntries[itemSelectionIndex].ID);
                break;
        }
        if (!itemPurchased) {
            SetItemLocked(itemValue);
        } else {
            SetItemUnlocked();
        }

        return !itemPurchased;
    }

    /// <summary>
    /// Dims the icon to 0.4 and writes the cost as a plain integer, for example 250 becomes "250".
    /// </summary>
    private void SetItemLocked(int itemValue) {
        SetItemImageOpacity(0.4f);
        lockedItemValueDisplay.text = itemValue.ToString();
        lockPanel.SetActive(true);
    }

    private void SetItemUnlocked() {
        SetItemImageOpacity(1f);
        lockPanel.SetActive(false);
    }

    public int NumberOfSkins() {
        return skinEntries.Length;
    }

    public int NumberOfBows() {
        return bowEntries.Length;
    }

    public int NumberOfArrows() {
        return arrowEntries.Length;
    }

    /// <summary>
    /// Any element outside the three categories logs an error and reports zero items.
    /// </summary>
    public int NumberOfItems(CustomizationUI_PlayerPanel.CustomElement element) {
        switch (element) {
            case CustomizationUI_PlayerPanel.CustomElement.Skin:
                return NumberOfSkins();
            case CustomizationUI_PlayerPanel.CustomElement.Bow:
                return NumberOfBows();
            case CustomizationUI_PlayerPanel.CustomElement.Arrow:
                return NumberOfArrows();
            default:
                Debug.LogError("Invalid Element");
                return 0;
        }
    }

    /// <summary>
    /// Linear search by equality against each entry's skin; when nothing matches it logs an error
    /// and falls back to index 0, so a caller always gets a usable index into a non-empty array.
    /// </summary>
    public int FindIndexPositionOfSkin(CharacterSkin skin) {
        for (int i = 0; i < skinEntries.Length; ++i) {
            if (skin == skinEntries[i].skin) {
                return i;
            }
        }
        Debug.LogError("Skin Does Not Exist");

        return 0;
    }

    public int FindIndexPositionOfBow(CharacterBow bow) {
        for (int i = 0; i < bowEntries.Length; ++i) {
            if (bow == bowEntries[i].bow) {
                return i;
            }
        }
        Debug.LogError("Bow Does Not Exist");
        return 0;
    }

    public int FindIndexPositionOfArrow(CharacterArrow arrow) {
        for (int i = 0; i < arrowEntries.Length; ++i) {
            if (arrow == arrowEntries[i].arrow) {
                return i;
            }
        }
        Debug.LogError("Arrow Does Not Exist");
        return 0;
    }

    /// <summary>
    /// Compares the index with the stored equipped index for the focused category and toggles the
    /// badge and opacity to match, returning whether they are equal.
    /// </summary>
    private bool UpdateItemEquippedStatus(int selectionIndex) {
        bool itemEquipped = false;
        switch (currentElementFocus) {
            case CustomizationUI_PlayerPanel.CustomElement.Skin:
                itemEquipped = (skinIndex == selectionIndex);
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Bow:
                itemEquipped = (bowIndex == selectionIndex);
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Arrow:
                itemEquipped = (arrowIndex == selectionIndex);
                break;
        }

        if (itemEquipped) {
            SetVisualsToEquipped();
        } else {
            SetVisualsToUnEquipped();
        }

        return itemEquipped;
    }

    private void SetVisualsToEquipped() {
        SetItemImageOpacity(0.25f);
        itemEquippedIcon.SetActive(true);
    }

    private void SetVisualsToUnEquipped() {
        SetItemImageOpacity(1f);
        itemEquippedIcon.SetActive(false);
    }

    /// <summary>
    /// Only alpha changes; the image's existing RGB tint is preserved.
    /// </summary>
    private void SetItemImageOpacity(float opacity) {
        itemImage.color = new Color(itemImage.color.r, itemImage.color.g, itemImage.color.b, opacity );
    }

    /// <summary>
    /// For the focused category: an owned item is simply selected; an unowned one is bought when
    /// CanAfford reports true, then selected; otherwise the method returns false and the equipped
    /// index is left alone. A successful selection plays the confirm sound and records the index as
    /// equipped.
    /// </summary>
    public bool SelectItem(int index, CustomizationProfile targetProfile) {
        bool successfullSelection = false;
        bool hasEnoughCurrency = false;

        switch (currentElementFocus) {
            case CustomizationUI_PlayerPanel.CustomElement.Skin:
                successfullSelection = targetProfile.OwnsSkin(skinEntries[index].ID);
                hasEnoughCurrency = targetProfile.CanAfford(skinEntries[index].itemCost);
                if (!successfullSelection && hasEnoughCurrency) {
                    // Purchase is made before the event and analytics call so both see the
                    // post-purchase profile, and the analytics call reports the balance after the
                    // cost is taken.
                    targetProfile.MakeSkinPurchase(skinEntries[index].itemCost, skinEntries[index].ID);
                    PurchasedItem(skinEntries[index], targetProfile);
                    successfullSelection = true;

                    AnalyticsCall.CustomizationPurchased(skinEntries[index].skin.name, targetProfile.GetBalence());
                }

                if (successfullSelection) {
                    FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Confirm Clack", Vector3.zero);
                    skinIndex = index;
                }
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Bow:
                successfullSelection = targetProfile.OwnsBow(bowEntries[index].ID);
                hasEnoughCurrency = targetProfile.CanAfford(bowEntries[index].itemCost);
                if (!successfullSelection && hasEnoughCurrency) {
                    targetProfile.MakeBowPurchase(bowEntries[index].itemCost, bowEntries[index].ID);
                    PurchasedItem(bowEntries[index], targetProfile);
                    successfullSelection = true;
                    AnalyticsCall.CustomizationPurchased(bowEntries[index].bow.name, targetProfile.GetBalence());
                }

                if (successfullSelection) {
                    bowIndex = index;
                    FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Confirm Clack", Vector3.zero);
                }
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Arrow:
                successfullSelection = targetProfile.OwnsArrow(arrowEntries[index].ID);
                hasEnoughCurrency = targetProfile.CanAfford(arrowEntries[index].itemCost);
                if (!successfullSelection && hasEnoughCurrency) {
                    targetProfile.MakeArrowPurchase(arrowEntries[index].itemCost, arrowEntries[index].ID);
                    PurchasedItem(arrowEntries[index], targetProfile);
                    successfullSelection = true;
                    AnalyticsCall.CustomizationPurchased(arrowEntries[index].arrow.name, targetProfile.GetBalence());
                }

                if (successfullSelection) {
                    arrowIndex = index;
                    FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Confirm Clack", Vector3.zero);
                }
                break;
        }
        return successfullSelection;
    }

    private void UpdateSelectionIndex(int newIndex) {
        switch (currentElementFocus) {
            case CustomizationUI_PlayerPanel.CustomElement.Skin:
                skinIndex = newIndex;
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Bow:
                bowIndex = newIndex;
                break;
            case CustomizationUI_PlayerPanel.CustomElement.Arrow:
                arrowIndex = newIndex;
                break;
        }
    }

    /// <summary>
    /// Builds the loadout from the entry IDs at the three equipped indices, cast to int for
    /// GetLoadOut.
    /// </summary>
    public CustomizationLoadout GetSelectedLoadout() {
        return CustomizationDictionary.GetLoadOut((int)skinEntries[skinIndex].ID, (int)bowEntries[bowIndex].ID, (int)arrowEntries[arrowIndex].ID);
    }

    public int GetSelectedCustomizationCode() {
        return CustomizationDictionary.CreateCustomizationCode(skinEntries[skinIndex].ID, bowEntries[bowIndex].ID, arrowEntries[arrowIndex].ID);
    }

    /// <summary>
    /// Raises the purchase event and plays the purchase sound, both only when the event has at
    /// least one subscriber.
    /// </summary>
    private void PurchasedItem(CustomizationDictionary.CustomizationEntry entry, CustomizationProfile targetProfile) {
        if (OnPlayerPurchasedItem != null) {
            OnPlayerPurchasedItem();
            FMODUnity.RuntimeManager.PlayOneShot("event:/Store/Purchase", Vector3.zero);
        }

    }


    //Heres some ui effect stuff

    private void SelectionChanged(Image ChangedImage, Sprite OldIcon, int directionChanged){

        float punchScale = 1.2f;
        float punchTime = 0.3f;

        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI Toggle Clacks", Vector3.zero);

        if(directionChanged > 0){
          iTween.PunchScale(rightArrow.gameObject,Vector3.up * punchScale,punchTime);
        }
        else{
          iTween.PunchScale(leftArrow.gameObject,Vector3.up * punchScale,punchTime);
        }

        float moveDistance = 100.0f;
        float startMoveDistance = moveDistance*Mathf.Sign((float)directionChanged);
        float moveTime = 0.2f;
        // Stops any slide still running so two coroutines do not fight over the image position.
        StopAllCoroutines();
        StartCoroutine(MoveIconImage(itemImageNeutralPosition + (Vector3.right*startMoveDistance),itemImageNeutralPosition,moveTime));


    }

    /// <summary>
    /// Each frame percentage grows by deltaTime divided by time; with time 0.2 at 60 frames per
    /// second that is about 0.083 per frame, finishing in about 12 frames. Lerp clamps at 1, so the
    /// image lands exactly on endPosition.
    /// </summary>
    private IEnumerator MoveIconImage(Vector3 startPosition, Vector3 endPosition, float time){
      itemImage.transform.position = startPosition;
      float percentage = 0;
      while(percentage < 1.0f){
        percentage+= (1.0f/time) * Time.deltaTime;
        itemImage.transform.position = Vector3.Lerp(startPosition,endPosition,percentage);
        yield return null;
      }
    }

    /// <summary>
    /// Must run before any slide, since SelectionChanged offsets from this stored position.
    /// </summary>
    private void ItemImageEffectSetUp(){
      itemImageNeutralPosition = itemImage.transform.position;
    }
}
