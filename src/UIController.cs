using System;
using System.Collections.Generic;
using UnityEngine;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// The game's version, that the server accepts.
	/// </summary>
	public static string version = "1.0";

	public static event Action onClick;

	public List<GameObject> chatHistory = new List<GameObject>();

	public void Click()
	{
		if (onClick != null)
			onClick();
	}
}
