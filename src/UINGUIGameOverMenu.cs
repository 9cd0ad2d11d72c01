/*
 * Drives the end-of-game panel. Awake hides it. Show(bool) sets the title and button text, plays
 * music, awards up to three stars from remaining player life, reports the outcome and animates the
 * kill counter. Each button handler restores Time.timeScale, raises evtDeactivateMenu and loads a
 * scene. The handlers differ in whether saved game state is cleared or saved, whether music stops,
 * and which scene is loaded.
 */
using System.Collections;
using UnityEngine;

public class UINGUIGameOverMenu : UINGUIWindow
{
	public StaticCollection.EventSimple evtDeactivateMenu = null;

	/// <summary>
	/// Show uses all entries for three stars and indices 0 and 1 for fewer, so at least two are
	/// needed.
	/// </summary>
	public GameObject[] tgoStars = null;
	public UILabel lblBtnMenu = null;

	private GameObject thisObj;

	// Pop SFX
	public AudioSource acStartPop = null;
	public AudioSource acWindowsSwitch = null;
	public AudioSource acStar = null;

	// Title of the menu
	public UILabel lbOutcome = null;

	// Stats labels
	public UILabel lbScore = null;
	public UILabel lbScoreVal = null;
	public UILabel lbStats = null;
	public UILabel lbStatsVal = null;

	public GameObject buttonNextLevel = null;

	/// <summary>
	/// Counter state for ComputeKills: current shown value, target total, and increment per tick.
	/// </summary>
	private int iNbCurKill = 0;
	private int iNbDstKill = 0;

	private int iStep = 0;

	void Awake()
	{
		thisObj = this.gameObject;
		transform.localPosition = Vector3.zero;

		UIAnchor[] anchorArray = thisObj.GetComponentsInChildren<UIAnchor>();
		for (int i = 0; i < anchorArray.Length; i++)
		{
			anchorArray[i].enabled = true;
		}
		Utility.NGUISetActive(thisObj, false);
	}

	// Go back to game menu
	public void OnNextButton()
	{
		// We remove the pause
		Time.timeScale = 1.0f;
	
		// We deactivate the object
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
	
		// We go back to the menu
		AudioManager.StopMusic();
		// Unlike OnMenuButton, saved game state is left as is before returning to the menu.
		LANROREX_Loading myLoading = LANROREX_Loading.GetInstance();
		myLoading.LoadLevel("MenuMap");
	}
	public void OnMenuButton()
	{
		LANROREX_GameStateRecorder.ClearSavedDatas();
	
		// We remove the pause
		Time.timeScale = 1.0f;
	
		// We deactivate the object
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
	
		// We go back to the menu
		AudioManager.StopMusic();
		LANROREX_Loading myLoading = LANROREX_Loading.GetInstance();
		myLoading.LoadLevel("MenuMap");
	}
	public void OnRestartButton()
	{
		LANROREX_GameStateRecorder.ClearSavedDatas();
	
		// We remove the pause
		Time.timeScale = 1.0f;
	
		// We deactivate the object
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
	
		// We restart the game
		AudioManager.StopMusic();
		LANROREX_Loading myLoading = LANROREX_Loading.GetInstance();
		myLoading.LoadLevel(Application.loadedLevelName);
	}
	public void OnRestartLastWaveButton()
	{
		// Saves state rather than clearing it, and music is not stopped before the current scene
		// reloads.
		LANROREX_GameStateRecorder.SaveGameStat();
	
		// We remove the pause
		Time.timeScale = 1.0f;
	
		// We deactivate the object
		if (evtDeactivateMenu != null)
			evtDeactivateMenu();
	
		// We restart the game
		LANROREX_Loading myLoading = LANROREX_Loading.GetInstance();
		myLoading.LoadLevel(Application.loadedLevelName);
	}

	public override void Show()
	{
		base.Show();
	}
	IEnumerator DelayActiveObject(GameObject go, float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);

		// The star sound plays at the moment each star appears, after its own delay.
		acStar.Play();
		Utility.NGUISetActive(go, true);
	}
	public void Show(bool outcome)
	{
		base.Show();
		Utility.NGUISetActive(thisObj, true);
		// The victory title or the game over title

		lbOutcome.text = outcome ? Language.Get("VICTORY") : Language.Get("GAME_OVER");
		if (outcome)
			lblBtnMenu.text = Language.Get("CONTINUE");
		else
			lblBtnMenu.text = Language.Get("MENU");
			
		acWindowsSwitch.Play();

		// Stays -1 on a loss; it is saved only when ScoreManager is in use.
		int iScore = -1;

		if (outcome)
		{
			AudioManager.PlayMusicWin();

			// Full life gives 3 stars at 1.6, 1.9 and 2.2 s; half or more gives 2; less gives 1.
			// For example, 7 of 20 life is 0.35, so 1 star appears at 1.6 s.
			float fRatio = GameControl.GetPlayerLife() / (GameControl.GetPlayerLifeInit() * 1.0f);
			if (fRatio >= 1.0f)
			{
				iScore = 3;
				float fCurTimer = 1.6f;
				foreach (GameObject go in tgoStars)
				{
					StartCoroutine(DelayActiveObject(go, fCurTimer));
					fCurTimer += 0.3f;
				}
			}
			else if (fRatio >= 0.5f)
			{
				iScore = 2;
				StartCoroutine(DelayActiveObject(tgoStars[0], 1.6f));
				StartCoroutine(DelayActiveObject(tgoStars[1], 1.9f));
			}
			else
			{
				iScore = 1;
				StartCoroutine(DelayActiveObject(tgoStars[0], 1.6f));
			}
		}
		else
		{
			AudioManager.PlayMusicLoose();

		}

		if (outcome)
			LANROREX_Analytics.TrackEvent("Win_Game", "Score", 1, "Level_Indice", LANROREX_SavedVariables.GetCurLevel().iLevelWithCastleIndice);
		else
			LANROREX_Analytics.TrackEvent("Loose_Game", "Score", 1, "Level_Indice", LANROREX_SavedVariables.GetCurLevel().iLevelWithCastleIndice);

		lbScore.text = string.Empty;
		lbScoreVal.text = string.Empty;

		lbStats.text = string.Empty;
		lbStatsVal.text = string.Empty;

		// If ScoreManager exists, we display the kill count
		if (ScoreManager.InUse())
		{
			lbStats.text = Language.Get("TOTAL_KILL") + ":";

			float fTime = ScoreManager.GetTimeEscalated();

			float fMin = fTime / 60f;
			float fSec = fTime % 60f;

			iNbCurKill = 0;
			iNbDstKill = ScoreManager.GetTotalCreepKill();
			string sNbCurKill = iNbCurKill.ToString();
			// One twentieth of the total, rounded up, so the counter reaches it in about 20 ticks.
			// With 47 kills the step is 3, and the last tick is clamped to 47.
			iStep = Mathf.CeilToInt(iNbDstKill / 20.0f);

			lbScoreVal.text = sNbCurKill;
			LANROREX_SavedVariables.SaveScore(iScore);

			StartCoroutine( ComputeKills() );
		}

		CameraControl.Disable();
	}
	IEnumerator ComputeKills()
	{
		yield return new WaitForSeconds(1f);
		while (iNbCurKill < iNbDstKill)
		{
			acStartPop.Play();
			// The clamp stops the count from passing the total when the step does not divide it
			// evenly.
			iNbCurKill = Mathf.Clamp(iNbCurKill + iStep, 0, iNbDstKill);
			lbScoreVal.text = iNbCurKill.ToString();
			yield return new WaitForSeconds(0.05f);
		}
	}
}
