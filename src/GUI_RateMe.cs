/*
 * Shows a rate prompt only when the saved data says so, and sends an analytics event. Each of the
 * three answers sends its own event, hides the prompt and stores the choice through
 * LANROREX_Datas.
 */
using UnityEngine;

public class GUI_RateMe : MonoBehaviour {
	
	void Awake() {
		// Deactivates itself at once when the prompt should not show; only a shown prompt is
		// tracked.
		if (!LANROREX_Datas.Instance.ShouldShowRatePopup()) {
			NGUITools.SetActive(gameObject,false);
		}
		else {
			LANROREX_Analytics.TrackEvent("Show_Rate_Menu");
		}
	}
	
	public void Yes() {
		LANROREX_Analytics.TrackEvent("Rate_Menu_Yes");
		// Opens the URL from GetCurUrl before hiding the prompt and recording the rating.
		Application.OpenURL(LANROREX_Datas.Instance.GetCurUrl());
		NGUITools.SetActive(gameObject,false);
		LANROREX_Datas.Instance.UserHasRated();
	}
	
	public void No() {
		LANROREX_Analytics.TrackEvent("Rate_Menu_No");
		NGUITools.SetActive(gameObject,false);
		LANROREX_Datas.Instance.UserHasRefusedRated();
	}
			
	public void Later() {
		LANROREX_Analytics.TrackEvent("Rate_Menu_Later");
		NGUITools.SetActive(gameObject,false);
		LANROREX_Datas.Instance.UserHasDelayedRated();
	}
}
