// Stand-in for NGUI's NGUITools, RealTime and UICamera's event dispatch (click, press, hover).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Clips passed to PlaySound; no sound is played.</summary>
	public static readonly List<AudioClip> playedSounds = new List<AudioClip>();

	public static void PlaySound(AudioClip clip)
	{
		if (clip != null) playedSounds.Add(clip);
	}

	/// <summary>
	/// Deactivation switches off the object only. Activation switches it on and, as NGUI does for
	/// hierarchies whose children are all off, switches the children on the same way.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++)
			Activate(t.GetChild(i));
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}

/// <summary>
/// What NGUI's UICamera sends to the object under the pointer. Objects that are inactive or whose
/// collider is switched off cannot be hit, so they get nothing. UIButton and UIEventListener
/// receive these messages like any other script on the object.
/// </summary>
public static class UICamera
{
	public static void Click(GameObject go) { Send(go, "OnClick", null); }
	public static void Press(GameObject go, bool pressed) { Send(go, "OnPress", pressed); }
	public static void Hover(GameObject go, bool over) { Send(go, "OnHover", over); }

	static void Send(GameObject go, string message, object arg)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.collider;
		if (col != null && !col.enabled) return;
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
