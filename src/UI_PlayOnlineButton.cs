/*
 * Runs a two-tier button. Each click or submit, while the button is interactable, switches between
 * the tier-1 buttons being usable and the tier-2 objects being shown, and moves the UI selection
 * to match. Enabling the object resets it to tier 1, and in arcade mode the button is made
 * non-interactable so it never toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_PlayOnlineButton : MonoBehaviour, IPointerClickHandler, ISubmitHandler {
    public Button[] Tier1;
    public GameObject[] Tier2;
    private bool tier2Visible = false;
    private Button m_Button;
    public GameObject objectToHighlight;

    private void OnEnable() {
        m_Button = GetComponent<Button>();
        tier2Visible = false;
        UpdateTiers(true, false);

        if (GameFlow.isArcadeMode){
            m_Button.interactable = false;
        }
    }

    private void UpdateTiers(bool tier1, bool tier2) {
        tier2Visible = tier2;

        // Selection is cleared before the tiers change and set again afterwards; both steps are
        // skipped while the event system is already in the middle of a selection.
        if (EventSystem.current != null && !EventSystem.current.alreadySelecting)
            EventSystem.current.SetSelectedGameObject(null);

        for (int i = 0; i < Tier1.Length; i++)
        {
            Tier1[i].interactable = tier1;
        }

        for (int i = 0; i < Tier2.Length; i++)
        {
            Tier2[i].SetActive(tier2);
        }

        if (EventSystem.current != null && !EventSystem.current.alreadySelecting){
            if (tier2Visible)
                EventSystem.current.SetSelectedGameObject(objectToHighlight);
            else
                EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
    }

    public void OnSubmit(BaseEventData eventData) {
        // Passing the current tier2Visible as the tier-1 flag flips both tiers: from tier 1
        // (false) this makes the Tier1 buttons non-interactable and shows Tier2, and the next
        // press reverses it.
        if (m_Button.interactable) { UpdateTiers(tier2Visible, !tier2Visible); }
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (m_Button.interactable) { UpdateTiers(tier2Visible, !tier2Visible); }
    }
}
