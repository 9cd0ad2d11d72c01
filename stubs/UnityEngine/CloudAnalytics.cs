// Stand-in for Unity Analytics (UnityEngine.Cloud.Analytics): nothing is sent; the session and
// the custom events are kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static string appId;
		public static bool sessionStarted;
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static void StartSDK(string _appId)
		{
			appId = _appId;
			sessionStarted = true;
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
		}
	}
}
