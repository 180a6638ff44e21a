// Stand-in for UnityEngine.UI (Text, Image, Button, Toggle, Selectable, ScrollRect,
// GridLayoutGroup), UnityEngine.Events (UnityEvent with persistent listeners that follow a
// clone, as the inspector's do) and UnityEngine.EventSystems (EventTrigger for pointer down/up).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	[Serializable]
	public class UnityEventBase
	{
		private List<PersistentCall> _calls = new List<PersistentCall>();

		/// <summary>
		/// What the inspector writes: a method by name on an object of the scene or prefab; a
		/// clone of the object calls the clone's method.
		/// </summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			_calls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		protected void InvokeAll(object[] args)
		{
			foreach (PersistentCall call in _calls.ToArray())
			{
				if (call.target == null) continue;
				MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public);
				if (m == null) continue;
				// A handler's exception is logged and the event goes on, as in Unity.
				try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

	/// <summary>
	/// Sends pointer down and up on its object to the listeners wired to them.
	/// </summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public UnityEvent callback = new UnityEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		public void Send(EventTriggerType type)
		{
			foreach (Entry entry in triggers.ToArray())
				if (entry.eventID == type) entry.callback.Invoke();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
		public TextAnchor alignment;

		/// <summary>
		/// The text without its rich-text tags.
		/// </summary>
		public string plainText { get { return Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty); } }

		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in plainText.Split('\n')) longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.6f;
			}
		}

		public float preferredHeight { get { return plainText.Split('\n').Length * fontSize * 1.2f; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		/// <summary>
		/// A control takes a click only while active, enabled and interactable.
		/// </summary>
		public bool IsInteractable() { return interactable && enabled && gameObject.activeInHierarchy; }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		private bool _isOn = true;
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>
		/// onValueChanged fires whenever the value changes, from a click or from a script.
		/// </summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>
	/// A vertical scroll view: the content (pivot at its top) hangs from the top of this object's
	/// rect and moves up as verticalNormalizedPosition goes from 1 (top) to 0 (bottom).
	/// </summary>
	public class ScrollRect : MonoBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public bool vertical = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		private float _position = 1f;

		public float verticalNormalizedPosition
		{
			get { return _position; }
			set
			{
				_position = Mathf.Clamp01(value);
				float view = ((RectTransform)transform).sizeDelta.y;
				float range = Mathf.Max(0, content.sizeDelta.y - view);
				content.localPosition = new Vector3(0, view / 2f + (1f - _position) * range, 0);
				onValueChanged.Invoke(new Vector2(0, _position));
			}
		}
	}

	/// <summary>
	/// Places its active children in cells, constraintCount to a row, from its top (pivot) down.
	/// </summary>
	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing = Vector2.zero;
		public int constraintCount = 3;

		internal void Layout()
		{
			int index = 0;
			float width = constraintCount * cellSize.x + (constraintCount - 1) * spacing.x;
			foreach (Transform child in transform._children.ToArray())
			{
				if (!child.gameObject.activeSelf) continue;
				int row = index / constraintCount, column = index % constraintCount;
				child.localPosition = new Vector3(-width / 2f + cellSize.x / 2f + column * (cellSize.x + spacing.x), -(row * (cellSize.y + spacing.y) + cellSize.y / 2f), 0);
				RectTransform rt = child as RectTransform;
				if (rt != null) rt.sizeDelta = cellSize;
				index++;
			}
		}
	}
}
