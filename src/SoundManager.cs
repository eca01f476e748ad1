using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	void Awake()
	{
		instance = this;
	}

	public SoundController GetSoundController(string controllerName)
	{
		return Array.Find(GetComponentsInChildren<SoundController>(), o => o.gameObject.name == controllerName);
	}
}
