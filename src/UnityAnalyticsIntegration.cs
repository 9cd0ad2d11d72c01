using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
	public UnityAnalyticsIntegration()
    {
    }

    /// <summary>
    /// Starts the analytics session when this component starts.
    /// </summary>
    void Start()
    {
		string strKey = "YOUR_UNITY_ANALYTICS_APP_ID";
		// This call initializes an analytics session, identified with the Game's Analytics ID.
        UnityAnalytics.StartSDK(strKey);
    }
}
