/*
 * Plays a click sound whenever the attached Button is clicked; Awake registers Click, so no
 * inspector wiring is needed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Button))]
public class ButtonClicker : MonoBehaviour
{
	public string clip_name = "click";
	private void Awake()
	{
		GetComponent<Button>().onClick.AddListener(this.Click);
	}

	public void Click()
	{
		SoundManager.instance.GetSoundController("fortune_wheel").PlayTrack(clip_name, 0f, -1f);
	}
}
