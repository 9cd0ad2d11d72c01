/*
 * Sends one custom event to Unity Analytics, with zero to three named integer values. Each
 * overload builds a new dictionary from its key/value pairs and passes it, with the event name, to
 * UnityAnalytics.CustomEvent. The call's result is ignored.
 */
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Sends the game's events, with their named values, to Unity Analytics.
/// </summary>
public static class LANROREX_Analytics
{
	public static void TrackEvent(string _sEvent)
	{
		UnityAnalytics.CustomEvent(_sEvent, new Dictionary<string, object>());
	}

	public static void TrackEvent(string _sEvent, string _sKey1, int _iVal1)
	{
		UnityAnalytics.CustomEvent(_sEvent, new Dictionary<string, object> { { _sKey1, _iVal1 } });
	}

	/// <summary>
	/// The collection initializer adds the keys one by one. Equal keys, as in TrackEvent("e", "a",
	/// 1, "a", 2), throw ArgumentException, and a null key throws ArgumentNullException, before
	/// anything is sent.
	/// </summary>
	public static void TrackEvent(string _sEvent, string _sKey1, int _iVal1, string _sKey2, int _iVal2)
	{
		UnityAnalytics.CustomEvent(_sEvent, new Dictionary<string, object> { { _sKey1, _iVal1 }, { _sKey2, _iVal2 } });
	}

	public static void TrackEvent(string _sEvent, string _sKey1, int _iVal1, string _sKey2, int _iVal2, string _sKey3, int _iVal3)
	{
		UnityAnalytics.CustomEvent(_sEvent, new Dictionary<string, object> { { _sKey1, _iVal1 }, { _sKey2, _iVal2 }, { _sKey3, _iVal3 } });
	}
}
