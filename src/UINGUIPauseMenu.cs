/*
 * Runs the pause window. It shows and hides itself and disables the camera while open. It binds
 * the two volume sliders to AudioManager, and offers menu, restart and restart-last-wave actions.
 * Each action resets time to normal speed, raises evtDeactivateMenu and loads a level through the
 * loading helper.
 */
using UnityEngine;

public class UINGUIPauseMenu : UINGUIWindow
{
	public StaticCollection.EventSimple	evtDeactivateMenu;
	
	
	public UISlider		sliderVolumeSFX;
	public UISlider		sliderVolumeMusic;
	
	private float		fPrevTimeScale;
	
	private GameObject	thisObj;
	
	void Awake()
	{
		thisObj = gameObject;
		
		// Resets the position, turns on the child anchors, then hides the window until Show.
		transform.localPosition = Vector3.zero;
		
		UIAnchor[] anchors = thisObj.GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor anchor in anchors)
			anchor.enabled = true;
		
		Utility.NGUISetActive(thisObj, false);
	}
	
	public void OnSFXVolume()
	{
		AudioManager.SetSFXVolume(sliderVolumeSFX.value);
	}
	
	public void OnMusicVolume()
	{
		AudioManager.SetMusicVolume(sliderVolumeMusic.value);
	}
		
	public void OnMenuButton()
	{		
		LANROREX_GameStateRecorder.ClearSavedDatas();
		
		// The time scale carries over into the next scene, so it goes back to 1 before loading.
		Time.timeScale = 1.0f;
		
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
		
		AudioManager.StopMusic();
		LANROREX_Loading.GetInstance().LoadLevel("MenuMap");
	}
	
	public void OnRestartButton()
	{
		LANROREX_GameStateRecorder.ClearSavedDatas();
		
		Time.timeScale = 1.0f;
		
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
		
		LANROREX_Loading.GetInstance().LoadLevel(Application.loadedLevelName);
	}
	
	public void OnRestartLastWaveButton()
	{
		// Unlike the other two actions, this saves the game state instead of clearing it, then
		// reloads the same level.
		LANROREX_GameStateRecorder.SaveGameStat();
		
		Time.timeScale = 1.0f;
		
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
		
		LANROREX_Loading.GetInstance().LoadLevel(Application.loadedLevelName);
	}
	
	public void OnResumeButton()
	{		
		UINGUI.Resume();
		Hide();		
	}
	
	public void SetPrevTimeScale(float _fPrevTimeScale)
	{
		fPrevTimeScale = _fPrevTimeScale;
	}
	
	public override void Show()
	{
		base.Show();
		
		// The sliders are refreshed from the stored volumes each time the menu opens.
		sliderVolumeSFX.value 		= AudioManager.GetSFXVolume();
		sliderVolumeMusic.value 	= AudioManager.GetMusicVolume();

		//Disable camera at start AND after perk menu
		CameraControl.Disable();
		Utility.NGUISetActive(thisObj, true);
	}
	
	public override void Hide()
	{
		base.Hide();		
		
		CameraControl.Enable();
		
		// Restores the scale passed to SetPrevTimeScale, so that call must come before Hide.
		Time.timeScale = fPrevTimeScale;		
		Utility.NGUISetActive(thisObj, false);
	}
}
