// Stand-in for the Unity engine's uGUI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// widgets keep their state and events call their listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A listener set up as a scene would: a method of a component, by name, with an optional fixed argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
		public bool hasArgument;
		internal void Invoke(object dynamicArg, bool hasDynamic)
		{
			if (target == null) return;
			if (hasArgument) Engine.Send(target, methodName, argument);
			else if (hasDynamic) Engine.Send(target, methodName, dynamicArg);
			else Engine.Send(target, methodName);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();
		/// <summary>Host wiring: calls method of target when the event fires (passing the event's value if the method takes it).</summary>
		public void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
		public void AddPersistentListener(Object target, string methodName, object argument) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true }); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { Listeners.Add(call); }
		List<UnityAction> Listeners { get { return listeners ?? (listeners = new List<UnityAction>()); } }
		public void Invoke()
		{
			foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(null, false);
			foreach (UnityAction a in Listeners.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
		List<UnityAction<T0>> Listeners { get { return listeners ?? (listeners = new List<UnityAction<T0>>()); } }
		public void Invoke(T0 value)
		{
			foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(value, true);
			foreach (UnityAction<T0> a in Listeners.ToArray()) a(value);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { public Vector2 position { get; set; } }
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		[SerializeField] string textValue = "";
		public Font font;
		public int fontSize = 14;
		public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool isOnValue;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn
		{
			get { return isOnValue; }
			set { if (isOnValue == value) return; isOnValue = value; onValueChanged.Invoke(value); }
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] string textValue = "";
		public Text textComponent;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public string text
		{
			get { return textValue; }
			set
			{
				textValue = value ?? "";
				if (textComponent != null) textComponent.text = textValue;
				// Fires even when the text is unchanged, unlike Unity, which returns early on an
				// equal value.
				onValueChanged.Invoke(textValue);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] int valueValue;
		public Text captionText;
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public int value
		{
			get { return valueValue; }
			set
			{
				if (valueValue == value) return;
				// Stored as given, unlike Unity, which clamps the value to the range of the
				// options.
				valueValue = value;
				RefreshShownValue();
				onValueChanged.Invoke(value);
			}
		}
		public void RefreshShownValue()
		{
			if (captionText != null && valueValue >= 0 && valueValue < options.Count) captionText.text = options[valueValue].text;
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal;
		public Vector2 velocity;
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
	}
}
