// Stand-in for the Unity engine: objects, game objects, components and coroutines, with Unity's null comparison.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			return (bool)a ? ReferenceEquals(a, b) : !(bool)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object obj ? this == obj : other == null && !(bool)this;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static GameObject Instantiate(GameObject original)
		{
			return Instantiate(original, original.transform.position, original.transform.rotation);
		}

		/// <summary>
		/// Copies only the original's own components, shallowly through MemberwiseClone, and none
		/// of its children, whereas Unity's Instantiate clones the whole hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.tag = original.tag;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component component in original.components.ToArray())
			{
				if (component != original.transform)
					clone.Attach((Component)component.MemberwiseClone());
			}
			return clone;
		}

		/// <summary>
		/// Destroys at once, whereas Unity delays destruction until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is Component component && component)
			{
				Host.Call(component, "OnDestroy");
				component.destroyed = true;
				component.gameObject.components.Remove(component);
			}
			else if (obj is GameObject gameObject && gameObject)
			{
				GameObject.all.FindAll(o => o.transform.parent == gameObject.transform).ForEach(Destroy);
				Array.ForEach(gameObject.components.ToArray(), c => Host.Call(c, "OnDestroy"));
				gameObject.destroyed = true;
				GameObject.all.Remove(gameObject);
				gameObject.components.ForEach(c => c.destroyed = true);
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public bool activeSelf = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		/// <summary>
		/// Checks only the object's own active flag, whereas Unity's Find also skips objects under
		/// an inactive parent.
		/// </summary>
		public static GameObject Find(string name)
		{
			return all.Find(o => o.name == name && o.activeSelf);
		}

		/// <summary>
		/// Only sets the flag, whereas Unity also calls OnEnable or OnDisable and deactivates
		/// children in the hierarchy.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Attach((Component)Activator.CreateInstance(componentType));
		}

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			if (component is MonoBehaviour behaviour)
			{
				behaviour.coroutines = new List<Coroutine>();
				behaviour.started = false;
			}
			components.Add(component);
			Host.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>()
		{
			return GetComponents<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponents<T>().Concat(all.FindAll(o => o.transform.parent == transform).SelectMany(o => o.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
				Host.Call(component, methodName, value);
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>()
		{
			if (!this)
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { routine = routine };
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation;

		/// <summary>
		/// Adds the parent's position and ignores the parent's rotation and scale, unlike Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal bool done;
		object wait;
		float until;

		internal void Step()
		{
			if (done || wait is Coroutine inner && !inner.done || Time.time < until)
				return;
			try
			{
				done = !routine.MoveNext();
				wait = done ? null : routine.Current;
				if (wait is WaitForSeconds seconds)
					until = Time.time + seconds.seconds;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Ignores its argument, whereas in Unity AddComponent also adds the required component.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
