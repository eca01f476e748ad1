using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A control button that can be dragged in the button settings mode.
/// </summary>
public class ControlSettings : MonoBehaviour, IDragHandler
{
	Vector2 startPosition;

	void Awake()
	{
		startPosition = GetComponent<RectTransform>().anchoredPosition;
	}

	public void ResetPosition()
	{
		GetComponent<RectTransform>().anchoredPosition = startPosition;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (ControlButtons.buttonSettings)
			GetComponent<RectTransform>().anchoredPosition += eventData.delta;
	}
}
