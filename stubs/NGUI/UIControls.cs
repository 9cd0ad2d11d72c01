// Stand-in for NGUI's EventDelegate and its controls: UIButton, UIEventListener, UIPopupList, UISlider.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>A handler as a scene wires it: a script and the name of its method.</summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			try { m.Invoke(target, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// This stub only stores the hover, pressed and disabled colours and never tints anything.
	/// NGUI's UIButton changes its target widget's colour on hover and press.
	/// </summary>
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	[SerializeField] Color mDefaultColor = Color.white;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }

	// A disabled button ignores clicks.
	protected virtual void OnClick()
	{
		// This stub checks only enabled and leaves UIButton.current unset. NGUI's UIButton also
		// needs its collider enabled (isEnabled) and sets UIButton.current while the handlers run.
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	/// <summary>Choosing another entry notifies onChange, as picking it in the list does.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	/// <summary>From 0 to 1; a change notifies onChange, as dragging the thumb does.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}
