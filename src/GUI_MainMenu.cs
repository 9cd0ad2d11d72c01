/*
 * Runs the main menu. Start hides the three menu windows and loads saved data, waits, starts the
 * menu music and hides the loading screen, sends launch analytics, then opens the start page.
 * ShowGuiWindow keeps one current window: it hides the last one, opens the door and shows the new
 * one. Picking a slot (OnSlotSelected) clears the menu and starts the camera tunnel move. The
 * camera's finish event, subscribed only while this component is enabled, then loads the "MenuMap"
 * level.
 */
using UnityEngine;
using System.Collections;

public class GUI_MainMenu : MonoBehaviour {
	public GUI_Door scrptDoor;
	public AI_CameraMenu scrptCameraMenu;
	public GUI_MenuWindow scrptGUIStart;
	public GUI_MenuWindow scrptGUISlot;
	public GUI_MenuWindow scrptGUIStartBg;
	/// <summary>
	/// The window ShowGuiWindow last showed; it is null until the first call, so that call has
	/// nothing to hide.
	/// </summary>
	private GUI_MenuWindow scrptCurGUI;
	public GUI_Credits scrptGUICredits;

	/// <summary>
	/// Runs as a coroutine, so the two waits delay the music, the loading-screen hide and the first
	/// window without blocking the frame.
	/// </summary>
	private IEnumerator Start () {
		LANROREX_StaticUtils.NGUIActivate(scrptGUIStart.gameObject,false);
		LANROREX_StaticUtils.NGUIActivate(scrptGUISlot.gameObject,false);
		LANROREX_StaticUtils.NGUIActivate(scrptGUIStartBg.gameObject,false);
		LANROREX_SavedVariables.Init();
		yield return new WaitForSeconds(0.5f);
		LANROREX_MenuMusic.instance.PlayMusicMenu();
		LANROREX_Loading.GetInstance().HideLoading();
		yield return new WaitForSeconds(0.8f);
		// The "FirstLaunch" flag is set before the event is sent, so one of the three first-launch
		// events goes out per saved preferences; which one depends on whether a genuine check is
		// available and what it returns.
		if (EncryptedPlayerPrefs.GetInt ("FirstLaunch",0)==0) {
			EncryptedPlayerPrefs.SetInt ("FirstLaunch",1);
			if (Application.genuineCheckAvailable) {
				if (Application.genuine) {
					LANROREX_Analytics.TrackEvent ("First_Launch_genuine");
				} else {
					LANROREX_Analytics.TrackEvent ("First_Launch_hacked");
				}
			} else {
					LANROREX_Analytics.TrackEvent ("First_Launch_notsure");
			}
		}
		LANROREX_Analytics.TrackEvent ("Reach_Main_Menu");
		scrptGUIStartBg.Show();
		ShowGuiWindow(scrptGUIStart);
	}

	public void Share() {
		LANROREX_FbConnect.GetInstance().ShareForHelp();
	}

	public void ShowCredits() {
		scrptGUICredits.Show();
	}
	private void OnEnable() {
		// Subscribing here and unsubscribing in OnDisable keeps OnLoadMap bound only while the
		// menu is enabled; removing a new delegate works because delegates to the same method on
		// the same target compare equal.
		scrptCameraMenu.evtCameraAnimationFinish += new StaticCollection.EventSimple(OnLoadMap);
	}

	private void OnDisable() {
		scrptCameraMenu.evtCameraAnimationFinish -= new StaticCollection.EventSimple(OnLoadMap);
	}

	private void OnLoadMap() {
		// Detaches the loading object from the menu hierarchy and records "Menu" as the previous
		// level just before the level load.
		LANROREX_Loading.GetInstance().transform.parent = null;
		LANROREX_Loading.GetInstance().sPrevLoadedLevel = "Menu";
		Application.LoadLevel("MenuMap");
	}

	/// <summary>
	/// Called through each GUI_Slot's selection event after that slot's player is selected;
	/// GoTunnel starts the camera move whose finish event leads to OnLoadMap.
	/// </summary>
	public void OnSlotSelected() {
		PerkManager.perkManager.VerifyPerk();
		scrptGUIStartBg.Hide();
		scrptDoor.OpenOnce();
		scrptGUISlot.Hide();
		scrptCameraMenu.GoTunnel(0.5f);
	}

	private IEnumerator DelayTest() {
		yield return new WaitForSeconds(0.5f);
	}
	
	public void ShowStartPage() {
		ShowGuiWindow (scrptGUIStart);
	}

	public void Crash(int i) {
		Crash (i++);
	}
	public void ShowSlots() {
		// Reloads saved data and selects player 0 before the slot window opens.
		LANROREX_SavedVariables.Init();
		LANROREX_SavedVariables.SelectPlayer(0);
		StartCoroutine(DelayTest());
		ShowGuiWindow (scrptGUISlot);
	}
	
	public void Quit() {
		Application.Quit();
	}	
	
	private void ShowGuiWindow(GUI_MenuWindow _scrptGUIWindow) {
		if (scrptCurGUI != null) {
			scrptCurGUI.Hide ();
		}
		scrptCurGUI = _scrptGUIWindow;
		scrptDoor.OpenDoor();
		_scrptGUIWindow.Show ();
	}
}
