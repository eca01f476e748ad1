// Stand-in for Unity's UI, events and event system: buttons, images, texts and dragging.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				Host.Safe(() => call());
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
	}

	public class Text : Behaviour
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Only a flag here, whereas in Unity a non-interactable Button ignores pointer clicks.
		/// </summary>
		public bool interactable = true;

		public class ButtonClickedEvent : UnityEvent
		{
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 delta;
	}
}
