/*
 * Drives the in-game heads-up display. While enabled it listens to static events from GameControl,
 * SpawnManager and AbilityManager, and rewrites the life, resource, energy and wave labels from
 * their getters. Pressing spawn runs a chain of steps: the time scale is saved and raised to at
 * least 1, the black band and the camera's spawn view come up, a coroutine calls
 * SpawnManager.Spawn, and a second coroutine later hides the band, restores the camera and puts
 * back the saved scale. A boss wave also shows a boss message and sets a flag that keeps the spawn
 * button hidden after the wave until a timer clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UINGUIHUD : UINGUIWindow
{			
	public GameObject			goBtnFastBuild;
	public GameObject			goBtnSpawn;
	public GUI_BossMessage		scrptBossMessage;
	
	public GameObject			goBlackBand;
		
	public UILabel				lbLife;
	public UILabel 				lbWave;
	public UILabel 				lbScore;
	public UILabel 				lbTimer;
	public UILabel 				lbTimerVal;
	
	private CameraControl		scrptCameraControl;
	
	public NGUIButton			buttonSpawn;
	public NGUIButton			buttonFastForward;
	
	public NGUIRscItem			energyItem;

	public List<NGUIRscItem>	rscItems = new List<NGUIRscItem>();

	public PerkManager			pm;
	
	/// <summary>
	/// Seconds until the next wave. OnNewWave seeds it with the shortest sub-wave delay and
	/// SpawnTimerRoutine counts it down.
	/// </summary>
	private float 		  	fTimerNextWave;	
	/// <summary>
	/// Set in Start, so that OnEnable refreshes resources only once the resource items exist.
	/// </summary>
	private bool			bInited;
	
	/// <summary>
	/// Holds the first HUD created; later instances leave it untouched.
	/// </summary>
	public static UINGUIHUD instance;
	
	/// <summary>
	/// Time scale captured when spawning starts; DelayEndGameIntro writes it back at its end.
	/// </summary>
	private float 			fSavedTimeScale;
	
	public UISprite			sprtForward;
	public UISprite			sprtSlow;
	
	public delegate void Spawn();
	public event Spawn onSpawn;
	public event Spawn onSpawnFinish;
	/// <summary>
	/// Cleared while a boss intro blocks the spawn button; OnWaveFinish re-shows the button only
	/// while this is true.
	/// </summary>
	private bool			bShowSpawnButtonAfterWave = true;
	
	void Awake()
	{
		if (instance == null)
			instance = this;
		
		// Needs an object tagged CameraInGame that carries a CameraControl; without that object
		// this line throws.
		scrptCameraControl	= GameObject.FindGameObjectWithTag("CameraInGame").GetComponent<CameraControl>();
		fTimerNextWave 		= 0.0f;
		
		UIAnchor[] anchors = gameObject.GetComponentsInChildren<UIAnchor>();
		
		foreach (UIAnchor anchor in anchors)
			anchor.enabled = true;
		
	}
	
	// Use this for initialization
	void Start()
	{		
		// Set before the refresh calls below, so any later OnEnable also refreshes the resource
		// label.
		bInited = true;
		
		InitResourceItem();
		InitEnergyItem();
		
		OnLife();
		OnResource();		
		// The argument is not read; this call only seeds the next-wave timer from the current
		// wave.
		OnNewWave(0);

		buttonSpawn.Init();			
		buttonFastForward.Init();			
		
		//Show up at MainMenu map because it's parent active
		Utility.NGUISetActive(gameObject, false);

		UpdateWaveCountLabel(1);
	}
		
	void InitResourceItem()
	{
		// Only the first resource gets a HUD item. The loop runs over the whole list but acts only
		// at index 0, and OnResource likewise shows only amount[0].
		Resource[] resourceList = GameControl.GetResourceList();		
		for (int i=0; i < resourceList.Length; i++)
		{
			if (i == 0)
				rscItems[i].Init();
		}
	}
	
	void InitEnergyItem()
	{

	
	}
		
		
	void OnEnable()
	{		
		GameControl.onLifeE 			+= OnLife;
		GameControl.onResourceE			+= OnResource;
		SpawnManager.onClearForSpawningE+= OnClearForSpawning;
		SpawnManager.onWaveStartSpawnE	+= OnNewWave;
		SpawnManager.onWaveClearedE 	+= OnWaveFinish;
		AbilityManager.onUpdateEnergyE	+= OnEnergy;
		SpawnManager.onWaveIdModifyed	+= UpdateWaveCountLabel;
		
		// The first enable comes before Start, when the resource items are not set up yet, so the
		// refresh waits for bInited.
		if (bInited)
		{
			OnResource();		
		}
	}
	
	void OnDisable()
	{
		GameControl.onLifeE 			-= OnLife;
		GameControl.onResourceE			-= OnResource;
		SpawnManager.onWaveIdModifyed	-= UpdateWaveCountLabel;
		SpawnManager.onClearForSpawningE-= OnClearForSpawning;
		SpawnManager.onWaveStartSpawnE	-= OnNewWave;
		SpawnManager.onWaveClearedE 	-= OnWaveFinish;	
		AbilityManager.onUpdateEnergyE	-= OnEnergy;
	}

	void OnLife()
	{
		// A cap of 0 or less means no cap. Life 12 with cap 20 reads "12/20"; with cap 0 it reads
		// just "12".
		int playerLifeCap = GameControl.GetPlayerLifeCap();		
		if (playerLifeCap <= 0)
			lbLife.text = GameControl.GetPlayerLife().ToString();
		else
			lbLife.text = GameControl.GetPlayerLife().ToString() + "/" + playerLifeCap;
	}
	
	IEnumerator LifeWarning()
	{
		while (true)
		{
			lbLife.enabled = true;
			// Blinks the life label, 0.4 s on and 0.2 s off, only while life is 3 or less; above
			// that the label stays visible and the loop waits frame by frame.
			while (GameControl.GetPlayerLife() > 3)
				yield return 0;
			
			yield return new WaitForSeconds(0.4f);
			lbLife.enabled = false;
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	void OnResource()
	{
		int[] amount = GameControl.GetAllResourceVal();		
		rscItems[0].label.text = amount[0].ToString();
	}
	
	void OnEnergy(float val)
	{
		// Ignores the passed value and reads current and maximum energy, rounded to whole numbers,
		// e.g. "45 / 100".
		energyItem.label.text = AbilityManager.GetCurrentEnergy().ToString("f0") + " / " + AbilityManager.GetMaximumEnergy().ToString("f0");
	}
	
	void OnScore(int score)
	{
		lbScore.text = "Score: " + score;
	}	
	
	void OnGameOver(bool winFlag)
	{
		StartCoroutine(GameOver());
	}
	
	IEnumerator GameOver()
	{
		yield return new WaitForSeconds(0.5f);
	}	
			
	void OnNewWave(int wave)
	{
		if (SpawnManager.GetCurrentWave() != null)
		{						
			SubWave[] subWaves = SpawnManager.GetCurrentWave().subWaves;
			
			if (subWaves.Length > 0)
			{
				// Takes the smallest sub-wave delay: delays 3, 1.5 and 5 give 1.5 s. With no
				// current wave, or no sub-waves, the old timer is kept.
				fTimerNextWave = subWaves[0].delay;
				
				foreach (SubWave subWave in subWaves)
				{
					if (subWave.delay < fTimerNextWave)
						fTimerNextWave = subWave.delay;
				}
			}
		}
		
	}
	
	IEnumerator SpawnTimerRoutine()
	{	
		if (lbTimer == null)
			yield break;
		
		lbTimer.text = string.Empty;
		lbTimerVal.text = string.Empty;
	
		// Waits out the Init state so the countdown does not run before play begins.
		while (GameControl.gameState == _GameState.Init)
		{
			yield return null;
		}
	
		// A total wave count of -1 loops with no end. Otherwise the loop stops once the current
		// wave id reaches the total, or when the game ends.
		while ((SpawnManager.GetCurrentWaveID() < SpawnManager.GetTotalWaveCount()) ||
				(SpawnManager.GetTotalWaveCount() == -1))
		{	
			if (GameControl.gameState == _GameState.Ended)
				break;			

			fTimerNextWave -= Time.deltaTime;
			if (fTimerNextWave > 0)
			{
				lbTimer.text = "Next Wave in:";
				// Rounds up, so 2.3 s left shows "3s". Once the timer reaches 0 or below, both
				// labels are cleared.
				lbTimerVal.text = Mathf.Ceil(fTimerNextWave).ToString("f0") + "s";
			}

			else
			{
				lbTimer.text = string.Empty;
				lbTimerVal.text = string.Empty;
			}

			yield return null;
		}
		
		lbTimer.text = string.Empty;
		lbTimerVal.text = string.Empty;	
		
				
	}
	
	public void OnSpawnButton()
	{		
		// Clicks while paused are ignored.
		if (UINGUI.IsPaused())
			return;

		scrptNGUIParent.OnHideWavePreviewInfos();
		 
		// The scale is saved even when above 1, so fast-forward returns after the intro. Anything
		// below 1 is lifted to normal speed for the intro.
		fSavedTimeScale = Time.timeScale;
		if (Time.timeScale < 1) //Speed up the game to normal time
			Time.timeScale = 1;
		
		if (onSpawn != null)
			onSpawn();
		
		ShowBlackBand();
		
		scrptCameraControl.GoOnSpawnPosition();

		//Memory collect		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
			
		// Checks the unit of the next wave's first sub-wave; a creep with bCanBeOwnAsTower takes
		// the boss path. This needs a next wave with at least one sub-wave.
		if (SpawnManager.GetNextWave().subWaves[0].unit.GetComponent<UnitCreep>().bCanBeOwnAsTower)
		{
			AudioManager.PlayMusicFight();
			BlockSpawnButton(true);
			scrptBossMessage.Show(SpawnManager.GetNextWave().subWaves[0].unit.GetComponent<UnitCreep>());
			
			// Lifts the block once the boss message is gone, so the spawn button shows again when
			// this wave ends.
			StartCoroutine(DelayReactiveSpawnButtons(2.5f));
			// Spawns at once and ends the intro after 2.4 s, just before the 2.5 s unblock.
			StartCoroutine(DelaySpawnAfterGC(2.4f));
		}
		else
		{	
			Utility.NGUISetActive(goBtnSpawn, false);
			// Normal waves end their intro after 2 s.
			StartCoroutine(DelaySpawnAfterGC(2.0f));
			AudioManager.PlayMusicWave();
		}
	}
	
	IEnumerator DelayReactiveSpawnButtons(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		BlockSpawnButton(false);
	}
		
	public void BlockSpawnButton(bool _b)
	{
		// Stores the inverse: blocking means the button is not re-shown after the wave.
		bShowSpawnButtonAfterWave = !_b;
	}
	
	public void ActiveButtonSpawn(bool _b)
	{
		LANROREX_StaticUtils.NGUIActivate(goBtnSpawn, _b);
	}
	
	public void ShowBlackBand()
	{
		scrptNGUIParent.OnHideWavePreviewInfos();
		
		Utility.NGUISetActive(goBlackBand, true);
		// Hides both the fast-build and spawn buttons, and blocks the rest of the GUI for the
		// intro.
		ShowBtns(false);
		scrptNGUIParent.BlockGUI(true);
	}	
	
	public void ShowBtns(bool _b)
	{
		Utility.NGUISetActive(goBtnFastBuild, _b);
		Utility.NGUISetActive(goBtnSpawn, _b);
	}
	
	public void ShowBtnFastBuild(bool _b)
	{
		Utility.NGUISetActive(goBtnFastBuild, _b);
	}
	
	public void HideBlackBand()
	{
		Utility.NGUISetActive(goBlackBand, false);
		scrptNGUIParent.BlockGUI(false);
	}	
	
	IEnumerator DelaySpawnAfterGC(float _fTimer)
	{
		// Yields once, so Spawn runs in a later frame after the click handler has returned.
		yield return new WaitForSeconds(0.0f);
		SpawnManager.Spawn();
		
		// The end of the intro is timed from the moment of spawning.
		StartCoroutine(DelayEndGameIntro(_fTimer));
	}
	
	IEnumerator DelayEndGameIntro(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		if (onSpawnFinish != null)
			onSpawnFinish();		
		
		// The fast-build button stays hidden in tutorial mode.
		if (!scrptNGUIParent.GetTutorialMode())
			ShowBtnFastBuild(true);
			
		HideBlackBand();//Click spawn
		// A zero delay leaves the camera in the spawn view.
		if (_fDelay != 0)
			scrptCameraControl.GoInGamePos();
			
		if (scrptBossMessage.gameObject.activeInHierarchy)
			scrptBossMessage.Hide();
		
		// Restores the scale saved in OnSpawnButton, undoing the lift to 1.
		Time.timeScale = fSavedTimeScale;
	}	
		
	public void OnWaveFinish(int _id)
	{				
		// Nothing happens after the last wave, so the spawn button is not shown again.
		if (SpawnManager.GetNextWave() != null)
		{
			AudioManager.PlayMusic();
			
			if (bShowSpawnButtonAfterWave)
				Utility.NGUISetActive(goBtnSpawn, true);
			
			// Shows the following wave's number: a cleared wave with id 0 gives 2.
			UpdateWaveCountLabel(_id+2);
		}
	}
	
	void UpdateWaveCountLabel(int _iWaveNumber)
	{
		string waveCountDisplay = string.Empty;	
		int iTotalWaveCount = SpawnManager.GetTotalWaveCount();
		// Appends the total only when it is positive. A count of -1 reads e.g. "WAVE 3", and a
		// 10-wave level reads "WAVE 3/10", with WAVE localised.
		if (iTotalWaveCount > 0)
			waveCountDisplay = "/" + iTotalWaveCount;
		
		lbWave.text = Language.Get("WAVE") + " " + _iWaveNumber + waveCountDisplay;
	}
	
	void OnClearForSpawning(bool flag)
	{
	}			

	public void OnFastForward()
	{		
		// Only swaps the icons to match the current Time.timeScale; the scale itself is not
		// changed here. Off normal speed, the forward button shows play and the slow button goes
		// back to its arrow.
		if (Time.timeScale != 1.0f)
		{
			sprtForward.spriteName = "play";
			sprtSlow.spriteName = "arrow";
			sprtSlow.MakePixelPerfect();
		}
		else
		{
			sprtForward.spriteName = "arrow";
		}
		
		sprtForward.MakePixelPerfect();
	}
	
	public void OnSlowMotion()
	{	
		// Mirror of OnFastForward: off normal speed, the slow button shows play and the forward
		// button shows its arrow.
		if (Time.timeScale != 1.0f)
		{
			sprtSlow.spriteName = "play";			
			sprtForward.spriteName = "arrow";			
			sprtForward.MakePixelPerfect();
		}
		else
		{
			sprtSlow.spriteName = "arrow";
		}
		
		sprtSlow.MakePixelPerfect();
	}
		
}
