using UnityEngine;

/// <summary>
/// The game's data set in the scene: default levels, tower names, version gates and store
/// addresses, plus the rate-me decision, which it remembers in preferences.
/// </summary>
public class LANROREX_Datas : MonoBehaviour
{
	public static LANROREX_Datas Instance { get; private set; }

	public Level[] tDefaultLevels;
	public string[] tTowersName;

	public bool bEnableShare;
	public bool bFreeVersion;
	public bool bEarlyAccess;

	public string sFullVersionUrl;
	public string sAppStoreUrl;		// iPhone / iPad
	public string sGooglePlayUrl;	// Android
	public string sMacAppStoreUrl;	// OS X
	public string sDefaultStoreUrl;	// any other platform

	/// <summary>
	/// Map visits before the rate popup first shows, and again after "Later".
	/// </summary>
	public int iVisitsBeforeRate = 3;

	const string RATE_STATE = "RateMe_State";	// 0 not answered, 1 rated, 2 refused
	const string RATE_VISITS = "RateMe_Visits";

	void Awake()
	{
		Instance = this;
	}

	public string GetFullVersionUrl()
	{
		return sFullVersionUrl;
	}

	public string GetCurUrl()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer: return sAppStoreUrl;
			case RuntimePlatform.Android: return sGooglePlayUrl;
			case RuntimePlatform.OSXPlayer: return sMacAppStoreUrl;
			default: return sDefaultStoreUrl;
		}
	}

	/// <summary>
	/// Called once per map visit: counts the visit and shows the popup once enough visits have
	/// passed, unless the player already rated or refused.
	/// </summary>
	public bool ShouldShowRatePopup()
	{
		if (PlayerPrefs.GetInt(RATE_STATE, 0) != 0)
			return false;
		int iVisits = PlayerPrefs.GetInt(RATE_VISITS, 0) + 1;
		PlayerPrefs.SetInt(RATE_VISITS, iVisits);
		PlayerPrefs.Save();
		return iVisits >= iVisitsBeforeRate;
	}

	public void UserHasRated()
	{
		SaveRate(1, 0);
	}

	public void UserHasRefusedRated()
	{
		SaveRate(2, 0);
	}

	/// <summary>
	/// Starts the visit count again, so the popup returns after iVisitsBeforeRate more visits.
	/// </summary>
	public void UserHasDelayedRated()
	{
		SaveRate(0, 0);
	}

	void SaveRate(int _iState, int _iVisits)
	{
		PlayerPrefs.SetInt(RATE_STATE, _iState);
		PlayerPrefs.SetInt(RATE_VISITS, _iVisits);
		PlayerPrefs.Save();
	}
}
