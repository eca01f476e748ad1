/*
 * Relays on-screen control presses into ButtonsInput, shows the bonus list, sends bonus taps to
 * the server, and saves or loads button layouts in PlayerPrefs. While the static buttonSettings
 * flag is set, the input handlers do nothing, so the buttons can be moved without playing. Awake
 * stores the latest instance statically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlButtons : Bolt.GlobalEventListener {

	public GameObject bonuses;

	public GameObject button;

	public Image back;

	public GameObject acceptButton;

	public bool isMatch;

	public static bool buttonSettings;

	public Animator openBonusesAnim;

	public List<Button> controlButtons;

	public List<Bonus1> bonusButtons;

	bool bonusesActive;

	public static ControlButtons instance;

	void Awake()
	{
		instance = this;
	}

	void Start()

	{
		// GetFloat returns the default 100000 when "0_x" has never been saved, so a layout loads
		// only after SaveButtonsPosition has stored one.
		if(PlayerPrefs.GetFloat("0_x", 100000) != 100000)
		{
			LoadButtonsPosition(isMatch);
		}
	}

	public void ResetPositions()
	{
		foreach(Button butt in controlButtons)
		{
			butt.GetComponent<ControlSettings>().ResetPosition();
		}
	}

	public void ShowBonuses()
	{
		StartCoroutine(ShowCor());
	}

	IEnumerator ShowCor()
	{
		// The flag toggles at once, but the panel changes only 0.5 s later, after the animation
		// trigger has been set.
		openBonusesAnim.SetTrigger("ButtonPressed");
		bonusesActive = !bonusesActive;
		yield return new WaitForSeconds(0.5f);
		bonuses.SetActive(bonusesActive);
	}

	public void Move(int input)
	{
		if(buttonSettings == false)
		{
			ButtonsInput.Move(input);
		}
	}

	public void Jump(bool input)
	{
		if(buttonSettings == false)
		{
			ButtonsInput.SetJumpBool(input);
		}
	}

	public void Kick(bool input)
	{
		if(buttonSettings == false)
		{
			ButtonsInput.Kick(input);
		}
	}

	public void KickUp(bool input)
	{
		if(buttonSettings == false)
		{
			ButtonsInput.KickUp(input);
		}
	}

	public void BlockJump(bool input)
	{
		if(buttonSettings == false)
		{
			ButtonsInput.SetBlockJump(input);
		}
	}

	public void TapBonus(GameObject bonus)
	{
		// Sends the bonus's id, type and legendary flag only to the server, where
		// BonusController.OnEvent handles it; the tapped button is then disabled so it cannot be
		// tapped again.
		BonusTapEvent tapEvent = BonusTapEvent.Create(Bolt.GlobalTargets.OnlyServer);
		tapEvent.BonusId = bonus.GetComponent<Bonus>().BonusId;
		tapEvent.BonusType = (int)bonus.GetComponent<Bonus>().bonusType;
		tapEvent.isLegendary = bonus.GetComponent<Bonus>().isLegendary;
		tapEvent.Send();

		bonus.GetComponent<Button>().interactable = false;

		button.SetActive(true);
		bonuses.SetActive(false);
	}

	public void OpenBonusList(GameObject button)
	{
		button.SetActive(false);
		bonuses.SetActive(true);
	}

	public void ButtonSettings()
	{
		// Toggles layout-edit mode and shows the accept button while it is on.
		buttonSettings = !buttonSettings;
		acceptButton.SetActive(buttonSettings);
	}

	public void SaveButtonsPosition()
	{
		string key = string.Empty;
		// Keys are the button's list index plus _x or _y, such as "2_x", so reordering
		// controlButtons loads saved positions onto other buttons.
		for(int i = 0; i < controlButtons.Count; i++)
		{
			key = i.ToString() + "_x";
			PlayerPrefs.SetFloat(key ,controlButtons[i].GetComponent<RectTransform>().anchoredPosition.x);

			key = i.ToString() + "_y";
			PlayerPrefs.SetFloat(key, controlButtons[i].GetComponent<RectTransform>().anchoredPosition.y);
		}
	}

	public void LoadButtonsPosition(bool isMatch)
	{
		string keyX = string.Empty;
		string keyY = string.Empty;

		for(int i = 0; i < controlButtons.Count; i++)
		{
			keyX = i.ToString() + "_x";
			keyY = i.ToString() + "_y";

			// A key that is missing reads as 0.
			controlButtons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat(keyX), PlayerPrefs.GetFloat(keyY));
		}
	}

	public void Debugging()
	{
		Debug.Log("Pressed");
	}

}
