/*
 * Registers this button's onClick.Invoke with UIController.onClick, so raising that event clicks
 * the button.
 */
using UnityEngine;

public class ClickListener : MonoBehaviour {

	void Start () {
		UIController.onClick += GetComponent<UnityEngine.UI.Button>().onClick.Invoke;
	}
}
