/*
 * Slider row: shows the option's scrollbar value taken from ArrowheadsOptionsManager and sends
 * every scrollbar change back as the new value for the stored option type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderOption : MenuOptionBase {
    public Scrollbar scrollbar;

    private void Start () {
        scrollbar.onValueChanged.AddListener(UpdateData);
    }

    public override void PopulateData (ArrowheadsOptionType _optionType) {
        base.PopulateData(_optionType);
        scrollbar.value = ArrowheadsOptionsManager.GetScrollbarValue(_optionType);
    }

    private void UpdateData (float value) {
        ArrowheadsOptionsManager.ChangeSetting(currentOptionType, value);

    }
}
