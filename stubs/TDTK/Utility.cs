// Stand-in for TDTK's Utility (its NGUI helpers) and UnitUtility.
using UnityEngine;

public static class Utility {
	// Switches an NGUI object and its children on or off.
	public static void NGUISetActive(GameObject go, bool state){ NGUITools.SetActive(go, state); }
	public static void SetActive(GameObject go, bool state){ go.SetActive(state); }
}

public static class UnitUtility {
	public static bool GetIsMobile(){
		return Application.platform==RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer;
	}
}
