/*
 * Each frame, maps the currently selected UI button, matched by its exact object name, to a mode
 * state. When the state changes, it restarts a coroutine that slides this panel up out of view and
 * swaps in that mode's sprite and localized texts. The coroutine then slides the panel back down,
 * dips it slightly below its resting spot and settles it there. Disabling the object snaps the
 * panel back to its resting position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class UI_GameMode_InfoDisplay : MonoBehaviour 
{
	public enum State
	{
		Arcade,
		Arena,
		Customize,
		Settings
	}
	public State state;




	/// <summary>
	/// This starts as Arcade, the enum's first value, so a panel whose state also begins as Arcade
	/// gets no transition until the selection changes.
	/// </summary>
	State previousState;


	RectTransform m_RectTransform;
	public Image m_Image;


	public Sprite Arcade;
	public Sprite Arena;
	public Sprite Customize;
	public Sprite Settings;
	public Text m_PlayerRequirement;
	public Text m_Goal;




	Vector2 loweredPosition;
	Vector2 raisedPosition;
	Vector2 bouncePosition;




	void Awake()
	{
		m_RectTransform = GetComponent<RectTransform> ();

		// The resting position is taken from the layout in Awake. The other positions are offsets
		// from it: 430 units up to hide and 5 units down for the dip.
		loweredPosition = m_RectTransform.anchoredPosition;
		raisedPosition = loweredPosition + new Vector2 (0f, 430f);
		bouncePosition = loweredPosition + new Vector2 (0f, -5f);

		if (m_Image == null)
		{
			m_Image = GetComponent<Image> ();
		}

		LocalizationDictionary.SetFontForCurrentLanguage (m_PlayerRequirement);
		LocalizationDictionary.SetFontForCurrentLanguage (m_Goal);

	}
	void OnDisable()
	{
		if(m_RectTransform)
		{
			m_RectTransform.anchoredPosition = loweredPosition;
		}
	}




	void Update () 
	{
		// A selection whose name matches none of the four buttons leaves the state unchanged.
		if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
		{
			if (EventSystem.current.currentSelectedGameObject.name == "Button - Arcade")
			{
				state = State.Arcade;
			}
			else if (EventSystem.current.currentSelectedGameObject.name == "Button - Arena")
			{
				state = State.Arena;
			}
			else if (EventSystem.current.currentSelectedGameObject.name == "Button - Customize")
			{
				state= State.Customize;
			}
			else if (EventSystem.current.currentSelectedGameObject.name == "Button - Settings")
			{
				state = State.Settings;
			}
		}

		if(previousState != state)
		{
			previousState = state;
			// Stopping first lets a new selection interrupt an animation in progress. The new run
			// starts from wherever the panel is now.
			StopAllCoroutines ();
			StartCoroutine("Change", state);
		}
	}

	IEnumerator Change(State newState)
	{
		// MoveTowards lands exactly on its target, so an exact zero distance ends this loop. At
		// 2500 units/s, the 430-unit rise takes about 0.17 s.
		while (Vector2.Distance (m_RectTransform.anchoredPosition, raisedPosition) > 0.0f)
		{
			m_RectTransform.anchoredPosition = Vector2.MoveTowards (m_RectTransform.anchoredPosition, raisedPosition, 2500f * Time.deltaTime);
			yield return null; 
		}


		switch(newState)
		{
		case State.Arcade:
			m_Image.sprite = Arcade;
			m_PlayerRequirement.text = LocalizationDictionary.GetTextFromKey ("arcadePlayerReq");
			m_Goal.text = LocalizationDictionary.GetTextFromKey ("fightEnemies");
			break;
		case State.Arena:
			m_Image.sprite = Arena;
			m_PlayerRequirement.text = LocalizationDictionary.GetTextFromKey ("arenaPlayerReq");
			m_Goal.text = LocalizationDictionary.GetTextFromKey ("fightFriends");
			break;
		case State.Customize:
			m_Image.sprite = Customize;
			m_PlayerRequirement.text = LocalizationDictionary.GetTextFromKey ("customizeUpper");
			m_Goal.text = LocalizationDictionary.GetTextFromKey ("shopSkinsBowsArrows");
			break;
		case State.Settings:
			m_Image.sprite = Settings;
			m_PlayerRequirement.text = LocalizationDictionary.GetTextFromKey ("settings");
			m_Goal.text = LocalizationDictionary.GetTextFromKey ("tuneKnobsDials");
			break;
		}


		while (Vector2.Distance (m_RectTransform.anchoredPosition, loweredPosition) > 0.0f)
		{
			m_RectTransform.anchoredPosition = Vector2.MoveTowards (m_RectTransform.anchoredPosition, loweredPosition, 2500f * Time.deltaTime);
			yield return null;
		}


		while (Vector2.Distance (m_RectTransform.anchoredPosition, bouncePosition) > 1.0f)
		{
			// Lerp clamps t at 1, so at any frame time of 1/300 s or longer (300 × deltaTime ≥ 1),
			// this step lands on the dip position in a single frame.
			m_RectTransform.anchoredPosition = Vector2.Lerp (m_RectTransform.anchoredPosition, bouncePosition, 300f * Time.deltaTime);
			yield return null;
		}			

		// The loop stops once the panel is within 1 unit of rest.
		while (Vector2.Distance (m_RectTransform.anchoredPosition, loweredPosition) > 1.0f)
		{
			m_RectTransform.anchoredPosition = Vector2.Lerp (m_RectTransform.anchoredPosition, loweredPosition, 300f * Time.deltaTime);
			yield return null;
		}
	}
}
