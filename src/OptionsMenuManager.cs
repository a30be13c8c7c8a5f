/*
 * Builds an options menu from a serialized list of option definitions. For each definition it
 * instantiates a drop-down, toggle or slider row according to the option type, stacking the rows
 * downward from the top-left of menuParent. Each row is populated from its type, kept in
 * menuOptionInstances, and wired so that selecting it shows its localized name and description in
 * the about panel. The apply, resolution-confirm and discard actions hand off to
 * ArrowheadsOptionsManager. Resolution confirmation blocks UI input behind a yes/no message, then
 * saves or reverts depending on the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsMenuManager : MonoBehaviour {

    public ToggleOption togglePrefab;
    public SliderOption sliderPrefab;
    public DropDownOption dropDownPrefab;
    public RectTransform menuParent;

    public Text menuTitleDisplay;
    public Text aboutTitleDisplay;
    public Text aboutDescriptionDisplay;

    public string menuTitleLocKey;

    public OptionDefinitionAsset[] optionsInMenu;
    /// <summary>
    /// Rows created by CreateMenu, in definition order. The first entry is selected whenever the
    /// menu is enabled again.
    /// </summary>
    public List<MenuOptionBase> menuOptionInstances;

    private Vector3 workingPosition;
    void OnEnable () {

        // Before Start has built the rows the list is null or empty, so nothing is selected here;
        // CreateMenu selects the first row itself.
        if (menuOptionInstances != null && menuOptionInstances.Count > 0) {
            EventSystem.current.SetSelectedGameObject(menuOptionInstances[0].gameObject);

        }

    }

    // Use this for initialization
    void Start () {
        CreateMenu();
    }

    void CreateMenu () {

        SetInitialWorkingPosition();
        // A new list replaces any serialized contents, so only rows built here are tracked.
        menuOptionInstances = new List<MenuOptionBase>();
        if (optionsInMenu.Length > 0) {
            for (int i = 0; i < optionsInMenu.Length; i++) {
                GameObject inst = CreateMenuOption(optionsInMenu[i]);
                // UI focus goes to the row built for the first definition.
                if (i == 0) EventSystem.current.SetSelectedGameObject(inst);
            }
        } else {
            Debug.LogError("No Options In Menu");
        }

        // After the rows are built, the title and about panel get localized text. The about panel
        // shows a generic prompt until a row is selected.
        menuTitleDisplay.text = LocalizationDictionary.GetTextFromKey(menuTitleLocKey);
        LocalizationDictionary.SetFontForCurrentLanguage(menuTitleDisplay);

        aboutTitleDisplay.text = LocalizationDictionary.GetTextFromKey("about");
        LocalizationDictionary.SetFontForCurrentLanguage(aboutTitleDisplay);

        aboutDescriptionDisplay.text = LocalizationDictionary.GetTextFromKey("trySelection");
        LocalizationDictionary.SetFontForCurrentLanguage(aboutDescriptionDisplay);

    }

    GameObject CreateMenuOption (OptionDefinitionAsset option) {

        // Resolution, quality and controller display settings use drop-downs, on/off settings use
        // toggles, and volumes use sliders. Any other type logs an error and returns null without
        // creating a row.
        switch (option.optionType) {
            case ArrowheadsOptionType.ScreenResolution:
                return CreateDropDown(option);
            case ArrowheadsOptionType.FullScreen:
                        return CreateToggle(option);
            case ArrowheadsOptionType.VSync:
                        return CreateToggle(option);
            case ArrowheadsOptionType.TextureQuality:
                        return CreateDropDown(option);
            case ArrowheadsOptionType.ShadowQuality:
                return CreateDropDown(option);
            case ArrowheadsOptionType.AntiAliasing:
                return CreateDropDown(option);
            
            case ArrowheadsOptionType.ScreenShake:
                       return CreateToggle(option);
            case ArrowheadsOptionType.MusicVolume:
                return CreateSlider(option);
            case ArrowheadsOptionType.SFXVolume:
                return CreateSlider(option);
            case ArrowheadsOptionType.AnnouncerVolume:
                return CreateSlider(option);
            case ArrowheadsOptionType.Vibration:
                        return CreateToggle(option);
            case ArrowheadsOptionType.ControllerDisplayType:
                   return CreateDropDown(option);
            default:
                Debug.LogError(option.ToString() + " is not set up");
                return null;

        }

    }

    /// <summary>
    /// The three Create methods differ only in prefab. Each one places the instance, populates it
    /// through its MenuOptionBase, records it, and registers a select callback that fills the about
    /// panel.
    /// </summary>
    GameObject CreateSlider (OptionDefinitionAsset option) {
        GameObject newObject = InstantiateObjectAtWorkingPosition(sliderPrefab.gameObject);

        MenuOptionBase newButton = newObject.GetComponent<MenuOptionBase>();
        newButton.PopulateData(option.optionType);
        
        menuOptionInstances.Add(newButton);

        // The lambda captures this option, so each row shows its own about text when selected.
        SelectListener.ListenForSelect(newObject, () => {
            SetAboutText(option);
        });
        return newObject;

    }

    GameObject CreateToggle (OptionDefinitionAsset option) {

        GameObject newObject = InstantiateObjectAtWorkingPosition(togglePrefab.gameObject);

        MenuOptionBase newButton = newObject.GetComponent<MenuOptionBase>();
        newButton.PopulateData(option.optionType);
        
        menuOptionInstances.Add(newButton);

        SelectListener.ListenForSelect(newObject, () => {
            SetAboutText(option);
        });
        return newObject;

    }

    GameObject CreateDropDown (OptionDefinitionAsset option) {

        GameObject newObject = InstantiateObjectAtWorkingPosition(dropDownPrefab.gameObject);

        MenuOptionBase newButton = newObject.GetComponent<MenuOptionBase>();
        newButton.PopulateData(option.optionType);
        
        menuOptionInstances.Add(newButton);

        SelectListener.ListenForSelect(newObject, () => {
            SetAboutText(option);
        });
        return newObject;

    }

    GameObject InstantiateObjectAtWorkingPosition (GameObject prefab) {
        GameObject newObject = Instantiate(prefab.gameObject) as GameObject;

        var newObjectRect = newObject.GetComponent<RectTransform>();

        newObjectRect.SetParent(menuParent);

        newObjectRect.localScale = prefab.transform.localScale;

        // A pivot of (0,1) is the top-left corner, so workingPosition marks each row's top-left.
        newObjectRect.pivot = Vector2.up;

        newObjectRect.position = workingPosition;

        MoveUpWorkingPosition(newObjectRect);

        return newObject;
    }
    
    void SetInitialWorkingPosition () {
        Vector3 pos = menuParent.transform.TransformPoint(new Vector3(menuParent.rect.xMin, menuParent.rect.yMax, 0));
        workingPosition = pos;
    }

    void MoveUpWorkingPosition (RectTransform lastObject) {
        // The next row's top is this row's local position moved down by its height, converted to
        // world space. Example: a row at local y = -60 with height 30 puts the next one at local y
        // = -90.
        workingPosition = menuParent.transform.TransformPoint(lastObject.localPosition + (Vector3.down * lastObject.rect.height));
    }

    void SetAboutText (OptionDefinitionAsset option) {
        // The title key is the option type's name, the same key used for the row label; the
        // description uses the definition's own key.
        aboutTitleDisplay.text = LocalizationDictionary.GetTextFromKey(option.optionType.ToString());
        aboutDescriptionDisplay.text = LocalizationDictionary.GetTextFromKey(option.descriptionLocalizationKey);
    }


    public void ApplySettings () {
        ArrowheadsOptionsManager.ApplySettings(this);
    }

    public void ConfirmResolutionChange () {
        // Runs as a coroutine so the frame loop continues while waiting for the answer.
        StartCoroutine(ResolutionChangeConfirmationLoop());
    }

    IEnumerator ResolutionChangeConfirmationLoop () {
        EventSystem evtSystem = null;
        if (EventSystem.current) {
            evtSystem = EventSystem.current;
            // The EventSystem instance disabled here is the one re-enabled afterwards, even if
            // EventSystem.current changes in between.
            evtSystem.enabled = false;

        }
        Message confirmMsg = new Message(LocalizationDictionary.GetTextFromKey("changedResolution") + Environment.NewLine + LocalizationDictionary.GetTextFromKey("keepChanges"), Message.Location.Middle, Message.InteractFunction.Choice, false, LocalizationDictionary.GetTextFromKey("no"), LocalizationDictionary.GetTextFromKey("yes"));
        MessageDisplayer.QueueMessage(confirmMsg);
        // Checks each frame until the message result holds any non-empty value. Only "submit"
        // keeps the change; any other result reverts it.
        yield return new WaitUntil(() => confirmMsg.result != string.Empty);
        if (confirmMsg.result == "submit") {
            ArrowheadsOptionsManager.ConfirmAndSaveChanges();
        } else {
            ArrowheadsOptionsManager.RevertChanges();
        }
        if (evtSystem) {
            evtSystem.enabled = true;
        }
    }

    public void DiscardChanges () {
        // After discarding, every row re-reads its value so the displayed values match the
        // restored settings.
        ArrowheadsOptionsManager.DiscardChanges();
        if (menuOptionInstances != null) {
            for (int i = 0; i < menuOptionInstances.Count; i++) {
                menuOptionInstances[i].PopulateData();
            }
        }
    }
}
