/*
 * Runs the in-game UI as a single scene-wide instance: it turns game events such as creep deaths,
 * game over, tower selection and perk regeneration into panel changes and messages, and turns
 * mouse and touch input each frame into selection, the build menu, ability casting and fast
 * building of a block tower. Update only reads input while bGUIBlocked is false, and only from the
 * second unblocked frame after iBlockedNbFrame is reset. While a message box is up,
 * bMessageIsDisplayed holds back the game-over menu until MessageHidden runs. Time.timeScale is
 * set by the pause, perk, fast-forward and slow-motion controls. Start disables the component, so
 * Update and the OnEnable handlers only run after other code enables it again.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// Main In Game UI scripts. Manage all UI except BuildingMenu
/// </summary>
public class UINGUI : MonoBehaviour
{
	/// <summary>
	/// Message box used for tower and ability unlocks; its close callbacks (MessageHidden,
	/// MessageAbilityHidden) are what lift the GUI block set when it opens.
	/// </summary>
	public GUI_Messages			scMessage;

	
	
	/// <summary>
	/// Only Normal mode opens the build menu on a ground click and hides the tower buttons when a
	/// tower is clicked in CheckForAction.
	/// </summary>
	public _BuildMode			buildMode = _BuildMode.Normal; // Default build mode

	
	
	
	/// <summary>
	/// Copied to uiOverlay once in Awake; later changes here have no effect on the overlay.
	/// </summary>
	public bool					enableDamageOverlay = false;

	
	/// <summary>
	/// Gates the life and resource messages raised by PerkManager events.
	/// </summary>
	public bool					showPerkMessage = false;

	// Reference to the GUI elements. Only assign here
	public UINGUIHUD			uiHUD = null; // HUD
	public UINGUIWavePreview	uiWavePreview = null; // WavePreview
	public UINGUITowerButtons	uiTowerButtons = null; // TowerButtons
	public UINGUITowerInfo		uiTowerInfo = null; // TowerInfo
	public UINGUIAbilityButtons	uiAbilityButtons = null; // Ability buttons
	public UINGUIPerkMenu		uiPerkMenu = null; // Perk Menu
	public UINGUIPauseMenu		uiPauseMenu = null; // Pause Menu
	public UINGUIGameOverMenu	uiGameOverMenu = null; // Game Over Pane
	public UINGUIOverlay		uiOverlay = null; // Manage the Overlay
	public UINGUICreeps			uiCreeps = null; // Manage the Creeps
	
	
	/// <summary>
	/// Compared with the object under each touch in CheckForFastBuild to find which finger holds
	/// the fast-build button.
	/// </summary>
	public GameObject			goBtnFastBuild = null;
	
	/// <summary>
	/// Set in Awake; every static helper here dereferences it, so calling them before Awake throws.
	/// </summary>
	public static UINGUI instance;			// Static reference to self
	
	
	
	
	/// <summary>
	/// Raised by OnFastBuild with the toggled mode, not with the argument it received.
	/// </summary>
	public delegate void OnButtonFastBuild(bool _b);
	public event OnButtonFastBuild onButtonFastBuild;
	
	
	private CameraControl		scrptCameraControl;
	/// <summary>
	/// Set by windows through SetCurOverlayedWindow and cleared by ClearCurrentOverlayWindow only
	/// when the caller matches it.
	/// </summary>
	private UINGUIWindow		scrptCurOverlayedWindow		= null;
	/// <summary>
	/// Set on a left press off the UI; while true, CheckForAction runs each frame until it sees the
	/// release.
	/// </summary>
	private bool				bIsClicking					= false;
	/// <summary>
	/// Camera-moving flag from the previous frame, so overlays are cleared once when a movement
	/// starts rather than every frame.
	/// </summary>
	private bool				bPrevCameraMove				= false;
	private bool				bGUIIsDisplayed				= false;
	private float				fPrevTimeScale				= 0.0f;
	/// <summary>
	/// While true, Update skips all input. Showing a message sets it, and the message callbacks and
	/// BlockGUI clear it.
	/// </summary>
	private bool				bGUIBlocked					= false;
	/// <summary>
	/// Frames counted since input was last reset. At 0, the next unblocked frame only increments
	/// it, so the click that closed a message or a panel is not also taken as a world click.
	/// </summary>
	private int					iBlockedNbFrame				= 0;
	
	/// <summary>
	/// Set when game over arrives. If a message box is open, MessageHidden starts the game-over
	/// coroutine once the box closes.
	/// </summary>
	private bool				bGameWaitForGameOverToBeShown	= false;
	private bool				bMessageIsDisplayed			= false;
	
	
	/// <summary>
	/// Passed to uiGameOverMenu.Show when the game-over coroutine finishes its wait.
	/// </summary>
	private bool				outcome;				// The outcome of the game
	
	
	/// <summary>
	/// Tower placed by fast build; looked up by name in Start.
	/// </summary>
	private	UnitTower			towerBlock;
	
	
	public bool					bTutorialMode				= false;
	/// <summary>
	/// Toggled by OnFastBuild. bPrevIsModeFastBuild lets CheckForFastBuild refresh the button only
	/// when the mode changes.
	/// </summary>
	private bool				bIsModeFastBuild			= false;
	private bool				bPrevIsModeFastBuild		= false;
	public	GUI_FastBuildButton	scrptFastBuildButton	= null;
	
	
	/// <summary>
	/// Static so other code can read the current selection; cleared when that tower is destroyed.
	/// </summary>
	public static UnitTower	selectedTower;

	/// <summary>
	/// Time scale applied by OnFFButton; slowMotionModifier plays the same role for
	/// OnSlowMotionButton.
	/// </summary>
	public float				fastForwardModifier	= 2.0f;
	public float				slowMotionModifier	= 0.2f;
	public string				nextLevel				= string.Empty;
	public string				mainMenu				= string.Empty;

	/// <summary>
	/// Like enableDamageOverlay, pushed to uiOverlay only in Awake.
	/// </summary>
	public bool					enableRscGainOverlay	= true;


	public static _BuildMode GetBuildMode()
	{
		return instance.buildMode;
	}
	
	/// <summary>
	/// PlatformTD components of every object tagged Grid, gathered in Awake; EnableTower adds seed
	/// towers to each one.
	/// </summary>
	PlatformTD[] tPlatforms;
	
	// Use this function to initialize variables (DON'T CHARGE EXTERNAL ELEMENTS IN AWAKE)
	void Awake()
	{
		// A Grid-tagged object with no PlatformTD leaves a null entry in the array.
		GameObject[] gTab	= GameObject.FindGameObjectsWithTag ("Grid");
		tPlatforms			= new PlatformTD[ gTab.Length ];
		for (int i = 0; i < gTab.Length; i++)
		{
			tPlatforms[i] = gTab[i].GetComponent<PlatformTD> ();
		}
		
		instance		= this; // Create self reference
		bGUIIsDisplayed	= false;
		
		// Static, so the static cursor tests can use it; with no camera in the children they
		// report nothing under the cursor.
		uiCam						= gameObject.GetComponentInChildren<Camera>();
		// An object tagged CameraInGame carrying CameraControl must exist when Awake runs.
		scrptCameraControl			= GameObject.FindGameObjectWithTag("CameraInGame").GetComponent<CameraControl>();
		
		uiOverlay.enableDamageOverlay	= enableDamageOverlay;
		uiOverlay.enableRscGainOverlay	= enableRscGainOverlay;
	}
	
	// Use this for initialization
	void Start()
	{
		bPrevIsModeFastBuild		= false;
		bIsModeFastBuild			= false;
		
		bPrevCameraMove				= false;
		// Unity has already run OnEnable, so this also runs OnDisable and removes every handler
		// just registered. They come back when the component is enabled again.
		enabled						= false; // disable GUI component, enabled once game initially set up
		
		towerBlock					= BuildManager.GetTowerByName("TowerBlock");
	}

	/// <summary>
	/// CheckNewAbilityForMessage decides whether the wave preview appears now or after an ability
	/// message closes.
	/// </summary>
	public void ShowHud()
	{
		Utility.NGUISetActive(uiHUD.gameObject, true);
		CheckNewAbilityForMessage();
	}
	
	//Check if a new ability was unlocked
	private void CheckNewAbilityForMessage()
	{
		// Saved entries whose value is false are abilities not yet announced. The first one whose
		// key appears in an active ability's name gets a message and is saved as shown, and the
		// GUI is blocked. Only one message is shown per call.
		List<Ability> aAbilityList                               = AbilityManager.GetActiveAbilityList();
		Dictionary<string, bool> dAbilityList                    = LANROREX_SavedVariables.GetCurPlayerDatas().dUnlockedAbilities;
		bool showMessage										 = false;
		foreach(KeyValuePair<string, bool> a in dAbilityList)
		{
			if (!a.Value)
			{
				foreach(Ability ability in aAbilityList)
				{
					if (ability.name.Contains(a.Key))
					{
						bMessageIsDisplayed                      = true;
						bGUIBlocked                              = true;
						uiHUD.ShowBlackBand();
						LANROREX_SavedVariables.SaveAbilityShown(a.Key);
						scMessage.ShowMessageAbility(a.Key, MessageAbilityHidden);
						showMessage												 = true;
						break;
					}
				}
			}
			// Leaves the outer loop too, so the remaining entries wait for a later call.
			if (showMessage)
			{
				break;
			}
		}
		
		if (!showMessage)
		{
			Utility.NGUISetActive(uiWavePreview.gameObject, true);
		}
	}
	
	/// <summary>
	/// Close callback for the ability message; restores the wave preview and HUD and unblocks
	/// input.
	/// </summary>
	private void MessageAbilityHidden()
	{
		Utility.NGUISetActive(uiWavePreview.gameObject, true);
		uiHUD.HideBlackBand();
		uiHUD.BlockSpawnButton(false);
		uiHUD.ShowBtns(true);
		bMessageIsDisplayed											 = false;
		iBlockedNbFrame												 = 0;
		bGUIBlocked													 = false;
	}
	
	/// <summary>
	/// Tower costs are refreshed after a perk unlock.
	/// </summary>
	public void PerkUnlocked()
	{
	    uiTowerButtons.UpdateTowerCost();
	}
	

	
	/// <summary>
	/// Handler for evtDeactivateMenu on the pause and game-over menus; hides the main panels.
	/// </summary>
	private void OnDeactivateMenu()
	{
		LANROREX_StaticUtils.NGUIActivate(uiPauseMenu.gameObject, false);
		LANROREX_StaticUtils.NGUIActivate(uiHUD.gameObject, false);
		LANROREX_StaticUtils.NGUIActivate(uiGameOverMenu.gameObject, false);
		LANROREX_StaticUtils.NGUIActivate(uiCreeps.gameObject, false);
		LANROREX_StaticUtils.NGUIActivate(uiWavePreview.gameObject, false);
		LANROREX_StaticUtils.NGUIActivate(uiTowerInfo.gameObject, false);
		LANROREX_StaticUtils.NGUIActivate(uiTowerButtons.gameObject, false);
	}
	
	// Register event handler
	void OnEnable()
	{
	    // Handlers are added to static events of other classes. Every one added here is removed in
	    // OnDisable, so keep both lists in step.
	    UnitCreep.onCreepDead		+= OnCreepDead;
	    GameControl.onGameOverE			+= OnGameOver;
		
	    uiHUD.onSpawn						+= OnSpawn;
		uiHUD.onSpawnFinish					+= OnSpawnFinish;
	    	
		UnitTower.onTowerSelectedE		+= OnTowerSelected;
		UnitTower.onDestroyE			+= OnTowerDestroy;
		UnitTower.onDragNDropE			+= OnTowerDragNDropEnd;
		
		uiPauseMenu.evtDeactivateMenu		+= OnDeactivateMenu;
		uiGameOverMenu.evtDeactivateMenu	+= OnDeactivateMenu;
		
	    PerkManager.onRegenLifeE 			+= OnRegenLife;
	    PerkManager.onRegenResourceE 		+= OnRegenResource;
	    PerkManager.onLifeBonusWaveClearedE += OnBonusLifeWaveCleared;
	}
	
	// Deregister event handler
	void OnDisable()
	{
	    UnitCreep.onCreepDead		-= OnCreepDead;
	    GameControl.onGameOverE			-= OnGameOver;
		
	    uiHUD.onSpawn						-= OnSpawn;
		uiHUD.onSpawnFinish					-= OnSpawnFinish;
	    
		UnitTower.onTowerSelectedE			-= OnTowerSelected;
		UnitTower.onDestroyE				-= OnTowerDestroy;
		UnitTower.onDragNDropE				-= OnTowerDragNDropEnd;
		
		uiPauseMenu.evtDeactivateMenu			-= OnDeactivateMenu;
		uiGameOverMenu.evtDeactivateMenu		-= OnDeactivateMenu;
		
	    PerkManager.onRegenLifeE 			-= OnRegenLife;
	    PerkManager.onRegenResourceE 		-= OnRegenResource;
	    PerkManager.onLifeBonusWaveClearedE -= OnBonusLifeWaveCleared;
	}
	
	
	//Block GUI
	public void BlockGUI(bool _b)
	{
		// Sets the flag only; it does not reset the one-frame skip counter.
		bGUIBlocked	= _b;
	}
	
	
	/// <summary>
	/// Lets the camera move again and resets the ability button visuals.
	/// </summary>
	public void UnSelectAbility()
	{
		bCameraCanBeMove							= true;
		uiAbilityButtons.ClearSelection();
		uiAbilityButtons.ReInitButtons();
	}
	
	static public bool	bCameraHasJustPan	= false;
	/// <summary>
	/// Read by GetCameraCanMove; false while an ability is selected or the pause or perk menu is
	/// open.
	/// </summary>
	private bool		bCameraCanBeMove		= true;
	
	//Creep is dead
	void OnCreepDead(UnitCreep _creep)
	{
		// Killing a creep unlocks the tower with the same unitName. Input is blocked until
		// MessageHidden runs, and the unlock is saved for the player last.
		UnSelectAbility();
		
		bMessageIsDisplayed											 = true;
		bGUIBlocked													 = true;
		uiHUD.ShowBlackBand();
		uiWavePreview.HideInfos();
		Debug.Log(_creep.unitName);
		EnableTower(_creep);
		// The tower is fetched after EnableTower so its damage text can go into the message.
		UnitTower tower												 = BuildManager.GetTowerByName(_creep.unitName);
		string damageInfos											 = tower.GetDamagesInfos();
		
		if (!_creep.bIsEvolution)
		{
			//Message box
			ClearAllOverlayedwindow();
			scMessage.ShowMessageOKImage(Language.Get("UNLOCKED_TOWER"),
										 Language.Get("TOWER_UNLOCKED") + " : " + Language.Get(_creep.unitName),
										 damageInfos,
										 _creep.unitName,
										 MessageHidden);
		}
		else
		{
			//Message box
			ClearAllOverlayedwindow();
			// Evolution names are built by swapping the last character of unitName for
			// 1..iEvolutionNumber. For example, "Fire3" with iEvolutionNumber 2 gives "Fire1" and
			// "Fire2". The text line names the "1" form.
			string [] prevEvoName									 = new string [_creep.iEvolutionNumber];
			for (int i = 1; i < _creep.iEvolutionNumber + 1; ++i)
			{
				prevEvoName[i - 1]									 = _creep.unitName.Substring(0, _creep.unitName.Length - 1) + i;
			}
			scMessage.ShowMessageOKImage(Language.Get(_creep.unitName),
										 Language.Get("EVOLUTION_UNLOCKED_0") + " " + Language.Get(_creep.unitName.Substring(0, _creep.unitName.Length - 1) + 1) + " " + Language.Get("EVOLUTION_UNLOCKED_1"),
										 damageInfos,
										 prevEvoName,
										 MessageHidden);
		}
		
		LANROREX_SavedVariables.EnableTowerCurPlayer(_creep.unitName);
	}
	
	//Enable a tower
	private void EnableTower(UnitCreep _creep)
	{
		// Test if the tower is a seed tower (V1)
		if (_creep.unitName.Contains("V1"))
		{
			// Add the tower to all platform
			foreach(PlatformTD p in tPlatforms)
			{
				// Names containing "V1" become buildable on every platform. All names are enabled
				// in BuildManager.
				p.AddAvailableTower(BuildManager.buildManager.GetTowerId(_creep.unitName));
			}
		}
		BuildManager.buildManager.EnableTower(_creep.unitName);
	}
	//Enable a tower
	public void EnableTower(string _sTower)
	{
		// Test if the tower is a seed tower (V1)
		if (_sTower.Contains("V1"))
		{
			// Add the tower to all platform
			foreach(PlatformTD p in tPlatforms)
			{
				p.AddAvailableTower(BuildManager.buildManager.GetTowerId(_sTower));
			}
		}
		BuildManager.buildManager.EnableTower(_sTower);
	}
	
	/// <summary>
	/// Close callback for unlock messages. It restores the HUD and input, then starts a game over
	/// that arrived while the box was open.
	/// </summary>
	private void MessageHidden()
	{
		uiHUD.HideBlackBand();
		uiHUD.BlockSpawnButton(false);
		uiHUD.ShowBtns(true);
		uiWavePreview.ShowInfos();
		bMessageIsDisplayed											 = false;
		iBlockedNbFrame												 = 0;
		bGUIBlocked													 = false;
		
		if (bGameWaitForGameOverToBeShown)
		{
			StartCoroutine(GameOver());
		}
	}
	
	
	//GameOver
	void OnGameOver(bool _outcome)
	{
		// The flag is set before the check, so a game over during a message is remembered for
		// MessageHidden.
		bGameWaitForGameOverToBeShown	= true;
		outcome						= _outcome;
		// Game over. Call Game Over Menu once no message is displayed
		if (!bMessageIsDisplayed)
		{
			StartCoroutine(GameOver());
		}
	}
	
	IEnumerator GameOver()
	{
		// Blocks input for the 0.5 s before the menu appears. This uses scaled time, so at
		// timeScale 0 the menu would never open. The game over is no longer waiting once started.
		bGameWaitForGameOverToBeShown = false;
		bGUIBlocked = true;
		yield return new WaitForSeconds(0.5f);
		// Game over. Reset the time scale and call Game Over Menu
		Time.timeScale						= 1.0f;
		uiGameOverMenu.Show(outcome);
	}
	
	
	/// <summary>
	/// The selection is cleared before the new tower is stored, because ClearAllOverlayedwindow
	/// nulls selectedTower.
	/// </summary>
	void OnTowerSelected(UnitTower tower)
	{
		ClearAllOverlayedwindow();
		UnSelectCreep();
		selectedTower		= tower;
		BuildManager.ClearIndicator();
		uiTowerInfo.Show(tower);
		GameControl.ShowIndicator(tower);
	}
	
	/// <summary>
	/// Drops the static reference so a destroyed tower is not kept as the selection.
	/// </summary>
	void OnTowerDestroy(UnitTower tower)
	{
		if (selectedTower == tower)
		{
			selectedTower = null;
		}
	}
	
	/// <summary>
	/// An empty message means the drop succeeded and nothing is shown.
	/// </summary>
	void OnTowerDragNDropEnd(string msg)
	{
		if(msg != string.Empty)
		{
			DisplayMessage(msg);
		}
	}
	
	void OnRegenLife(int val)
	{
	    if (showPerkMessage)
	    {    
	       DisplayMessage("Generated "+ val + " life!");
	    }    
	}
	
	/// <summary>
	/// The coroutine spreads the messages over time.
	/// </summary>
	void OnRegenResource(int[] val)
	{
	    if (showPerkMessage)
	    {    
	        StartCoroutine(_OnRegenResource(val));
			}    
	}
	
	/// <summary>
	/// val is indexed in parallel with GameControl's resource list. Each positive entry gives one
	/// message, and every entry waits 0.5 s. For {5,0,3}: message for resource 0, wait, wait,
	/// message for resource 2, wait.
	/// </summary>
	IEnumerator _OnRegenResource(int[] val)
	{
	    Resource[] resourceList = GameControl.GetResourceList();
	    string rsc = string.Empty;
	    
	    for (int i = 0; i < val.Length; i++)
	    {
	        if (val[i] > 0)
	        {
	            rsc = "Generated " + val[i] + " " + resourceList[i].name + "!";
	            DisplayMessage(rsc);
	        }
	        
	        yield return new WaitForSeconds(0.5f);
	    } 
	}
	
	void OnBonusLifeWaveCleared(int val)
	{
	    if (showPerkMessage)
	    {    
	       DisplayMessage("Generated "+ val + " life!");
	    }    
	}
	
	/// <summary>
	/// The camera may not move while the cursor is over the UI, whatever bCameraCanBeMove says.
	/// </summary>
	public bool GetCameraCanMove()
	{
		if (IsCursorOnUI (Input.mousePosition))
			return false;
		return bCameraCanBeMove;
	}
	
	//Set the UIWINDOW whitch is overlayed
	public void SetCurOverlayedWindow(UINGUIWindow _scrptCurOverlayedWindow)
	{
		scrptCurOverlayedWindow = _scrptCurOverlayedWindow;
	}
	
	//Get The Tutorial mode flag
	public bool GetTutorialMode()
	{
		return bTutorialMode;
	}
	
	public void SetModeTutorial(bool _b)
	{
		bTutorialMode			= _b;
	}
	
	/// <summary>
	/// Set when the game is paused; cleared by DelayUnpause, not in OnPauseButton itself.
	/// </summary>
	bool	pause			= false;
	
	// Repeatedly execute while enabled
	void Update()
	{
		  {
				// While blocked, nothing below runs, including ability casting.
				if (!bGUIBlocked)
				{
				
					if (iBlockedNbFrame > 0)
					{
						// CheckForFastBuild returns true while fast build handles the touch, which
						// skips click selection. Tutorial mode also skips it, but ability handling
						// below still runs.
						if (!CheckForFastBuild() && !bTutorialMode)
						{
							if (!scrptCameraControl.bHasMove)
							{	
								 // A click only starts off the UI; CheckForAction then waits for
								 // the release.
								 if (!bIsClicking && Input.GetMouseButtonDown(0) && !IsCursorOnUI (Input.mousePosition))
								 {
									 bIsClicking	= true;
								  }
								  
								  if (bIsClicking)
								  {
									  CheckForAction();
								  }
							}
							else
							{
								//Clear all overlayed window when camera GO (1 Time per movement)
								if (!bPrevCameraMove)
								  {
									ClearAllOverlayedwindow();
								  }
							}
						}
					  
						bPrevCameraMove = scrptCameraControl.bHasMove;
					  
						//Abilities
						int selectedAbility											 = AbilityManager.GetSelectedAbilityID();
						// While an ability is selected, the indicator follows the mouse. Left
						// release on the UI cancels it, on a valid trigger point fires it, and
						// elsewhere shows an error. A right release cancels it unless paused.
						if (selectedAbility >= 0)
						{
							bCameraCanBeMove										 = false;
							AbilityManager.ShowIndicator(Input.mousePosition);
							if (Input.GetMouseButtonUp(0))
							{
								if (IsCursorOnUI (Input.mousePosition))
								{
									AbilityManager.UnselectAbility();
									
									uiAbilityButtons.UnSelectButton(selectedAbility);
								}
								else if (AbilityManager.CheckTriggerPoint (Input.mousePosition))
								{
									// Fire ability
									int v														 = AbilityManager.ActivateAbility(selectedAbility);
									// ActivateAbility returns -1 when the target is invalid; the
									// button is only marked used on success.
									if (v														 == -1)
									{
										DisplayMessage("Invalid Target");
									}
									else
									{
										uiAbilityButtons.UseAbility(selectedAbility);
							    	}
								}
								else
								{
									// Update the status message with error
									DisplayMessage("Invalid position");
								}
								bCameraCanBeMove										 = true;
								uiAbilityButtons.ClearSelection();
							}
							else if (Input.GetMouseButtonUp (1) && !pause)
							{
								bCameraCanBeMove										 = true;
								uiAbilityButtons.ClearSelection();
							}
							
							//reinit
							bIsClicking													 = false;
						}
					}
					else
					{
						++iBlockedNbFrame;
					}
				}
				fPrevTimeScale	= Time.timeScale;
		  }
	}
					
	/// <summary>
	/// Keeps the button's pressed look matching the mode flag.
	/// </summary>
	void UpdateBtnFastBuild()
	{
		{
			scrptFastBuildButton.SetIsClicked(bIsModeFastBuild);
		}
	}
	
	/// <summary>
	/// Leaves the camera disabled in tutorial mode, where other code controls it.
	/// </summary>
	void StopFastBuild()
	{
		{
			if (!bTutorialMode)
			{
				scrptCameraControl.enabled								 = true;
			}
			bIsModeFastBuild											 = false;
			
			scrptFastBuildButton.SetIsClicked(bIsModeFastBuild);
		}
	}
	
	/// <summary>
	/// Toggles the mode whatever _b is. When turning on with the button pressed, the finger on the
	/// UI is taken as the button finger and the other as the build finger. With one touch, index 0
	/// is used for both. The camera is frozen while a button finger is known.
	/// </summary>
	public void OnFastBuild(bool _b)
	{
		{
			//switch mode fastbuild
			bIsModeFastBuild											 = !bIsModeFastBuild;
			
			iTouchIndiceBtnFast											 = -1;
			
			//lauch the event whitch is bIsModeFastBuild
			if (onButtonFastBuild != null)
			{
				onButtonFastBuild(bIsModeFastBuild);
			}
			
			//Test if button is pressed
			if (bIsModeFastBuild)
			{
				if (_b && !bGUIBlocked)
				{
					if (Input.touchCount == 1)
					{
						if (IsCursorOnUI (Input.touches[0].position))
						{
							iTouchIndiceBtnFast							 = 0;
							
							iTouchIndiceBtnFastFingerBuild				 = 0;
							
							ClearAllOverlayedwindow();
						}
					}
					else if (Input.touchCount == 2)
					{
						if (IsCursorOnUI (Input.touches[0].position))
						{
							iTouchIndiceBtnFast							 = 0;
							
							iTouchIndiceBtnFastFingerBuild				 = 1;
							ClearAllOverlayedwindow();
						}
						else
						{
							iTouchIndiceBtnFast							 = 1;
							
							iTouchIndiceBtnFastFingerBuild				 = 0;
							ClearAllOverlayedwindow();
						}
					}
					
					//Disable camera move
					if (iTouchIndiceBtnFast != -1)
					{
						scrptCameraControl.enabled						 = false;
					}
				}
				else if (!bTutorialMode)
				{
					scrptCameraControl.enabled							 = true;
				}
			}
			else
			{
				scrptCameraControl.enabled								 = true;
			}
		}		
	}
	
	/// <summary>
	/// Returns the mode flag as it was on entry, or true when a build was attempted. Nothing is
	/// built while blocked or when Time.timeScale is 0.
	/// </summary>
	private bool CheckForFastBuild()
	{
		bool b															 = bIsModeFastBuild;
	
		{
			if (bPrevIsModeFastBuild != bIsModeFastBuild)
			{
				bPrevIsModeFastBuild									 = bIsModeFastBuild;
				UpdateBtnFastBuild();
			}
			
			if (!bGUIBlocked && bIsModeFastBuild && Time.timeScale != 0)
			{
				if (Input.touchCount == 2)
				{
					// With two touches, the finger on goBtnFastBuild holds the mode and the other
					// builds. If neither is on the button, fast build turns off.
					if (IsCursorOnUIObj(Input.touches[0].position) == goBtnFastBuild)
					{
						iTouchIndiceBtnFast			 = 0;
						
						iTouchIndiceBtnFastFingerBuild = 1;
					}
					else if (IsCursorOnUIObj(Input.touches[1].position) == goBtnFastBuild)
					{
						iTouchIndiceBtnFast			 = 1;
						
						iTouchIndiceBtnFastFingerBuild	= 0;
					}
					else
					{
						iTouchIndiceBtnFast	= -1;
						
						bIsModeFastBuild	= false;
					}
				}
				else if (Input.touchCount == 1 && IsCursorOnUIObj(Input.touches[0].position) != null)
				{
					iTouchIndiceBtnFast	= -1;
				}
				else
				{
					iTouchIndiceBtnFast	= 0;
					
					iTouchIndiceBtnFastFingerBuild	= 0;
				}
				
				if (iTouchIndiceBtnFast != -1 && Input.touchCount > 0)
				{
					b		= true;
					
					_TileStatus iTile = BuildManager.CheckBuildPoint(Input.touches[iTouchIndiceBtnFastFingerBuild].position);
					
					// Only Available tiles are built on. Failure text is limited to one message
					// per second through fTimeLastMessage.
					if (iTile == _TileStatus.Available)
					{
						BuildableInfo info	= BuildManager.GetBuildInfo();
						
						string msg				= BuildManager.BuildTowerPointNBuild(towerBlock);
						if (msg != string.Empty && Time.time - fTimeLastMessage > 1.0f)
						{
							fTimeLastMessage	= Time.time;
							DisplayMessage(msg);
						}
					}
				}
			}
		}
		
		return	b;
	}
	private float			fTimeLastMessage = 0.0f;
	
	/// <summary>
	/// Fast build and open overlays are closed before the wave details appear, and input skips one
	/// frame.
	/// </summary>
	public void OnShowWavePreviewInfos()
	{
		StopFastBuild();
		
		ClearAllOverlayedwindow();
		iBlockedNbFrame		= 0;
		uiWavePreview.ShowWaveInfos();
	}
	
	public void OnHideWavePreviewInfos()
	{
		iBlockedNbFrame		= 0;
		uiWavePreview.CloseWaveInfos();
	}
	
	/// <summary>
	/// While a wave spawns, fast build stops, ability buttons and the wave preview are hidden, and
	/// OnSpawnFinish brings the buttons back.
	/// </summary>
	void OnSpawn()
	{
		{
			StopFastBuild();
			
			iBlockedNbFrame										 = 0;
			
			uiAbilityButtons.ShowButtons(false);
			uiWavePreview.ShowWavePreview(false);
			ClearAllOverlayedwindow();
		}
	}
	
	void OnSpawnFinish()
	{
		uiAbilityButtons.ShowButtons(true);
	}
	
	public void UnSelectCreep()
	{
		uiCreeps.SelectCreep(null);
	}
	
	//Clear all overlayedwindow
	public void ClearAllOverlayedwindow()
	{
		//unselect creep
		UnSelectCreep();
		
		//Test if a window is overlayed
		if (scrptCurOverlayedWindow != null)
		{
			if (scrptCurOverlayedWindow == uiTowerInfo
				|| scrptCurOverlayedWindow == uiTowerButtons
				|| scrptCurOverlayedWindow == uiWavePreview)
			{
				scrptCurOverlayedWindow.Hide();
				GameControl.ClearIndicator();
			}
		}
		BuildManager.ClearIndicator2();
		selectedTower = null;
	}
	
	/// <summary>
	/// Acts on a left release off the UI. GetType().Equals matches only exact UnitTower and
	/// UnitCreep types, not subclasses.
	/// </summary>
	private void CheckForAction()
	{
		if (Input.GetMouseButtonUp(0) && !pause)
		{
			if (!IsCursorOnUI (Input.mousePosition))
			{
				Unit unit 								 = GameControl.Select(Input.mousePosition);
				
				UnitTower tower							 = null;
	
				if (unit != null && unit.GetType().Equals(typeof(UnitTower)))
				{
					tower								 = (UnitTower)unit;
				}
	
				if (tower != null)
				{
					// Clicking the selected tower again deselects it.
					if (selectedTower == tower)
					{
	                    GameControl.ClearSelection();
						selectedTower	 			 = null;
						uiTowerInfo.Hide();
					}
	                else
	                {
						selectedTower	 			 = tower;	
						OnTowerSelected(selectedTower); // Required to ensure UITowerInfo is called first
					}
	                
	                if (buildMode == _BuildMode.Normal)
	                {
						if (uiTowerButtons.isOn)
	                	{
							uiTowerButtons.Hide();
	                	}
	                }			
				}
				else
				{
	                if (selectedTower != null)
	                {
	                    GameControl.ClearSelection();
						selectedTower 							 = null;
	                }
					
					if (unit != null && unit.GetType().Equals(typeof(UnitCreep)))
	                {
						UnitCreep creep = (UnitCreep)unit;
		                
		                uiCreeps.SelectCreep(creep);
					}
					else if (buildMode == _BuildMode.Normal)
					{
						// Unselect the previously selected creep
						UnSelectCreep();
	
						// Test if the cursor is anywhere valid on the designated ground
						_TileStatus t										 = BuildManager.CheckBuildPoint(Input.mousePosition);
						// On a usable or occupied tile, a click first closes the tower buttons,
						// otherwise closes the tower info, and only then opens the build menu at
						// the cursor.
						if (t													 == _TileStatus.Available
							|| t												 == _TileStatus.Blocked)
	                	{
							if (uiTowerButtons.isOn)
							{
								uiTowerButtons.Hide();
							}
							else if (uiTowerInfo.isOn)
							{
								selectedTower = null;
								uiTowerInfo.Hide();
							}
							else
							{
								ClearAllOverlayedwindow();
								uiTowerButtons.Show();
								BuildManager.SetIndicator(Input.mousePosition);
							}
						}
						else
						{
							ClearAllOverlayedwindow();
							if (uiTowerButtons.isOn)
							{
								uiTowerButtons.Hide();
							}
						}
					}
				}
				bIsClicking			 = false;
			}
		}
	}
	
	/// <summary>
	/// Only forgets the window if it is still the current one, so a later window is not dropped.
	/// </summary>
	public void ClearCurrentOverlayWindow(UINGUIWindow _scrptCurrentWindowToTest)
	{
	    if (_scrptCurrentWindowToTest == scrptCurOverlayedWindow)
	    {
	        scrptCurOverlayedWindow = null;
	    }
	}
	
	/// <summary>
	/// Cycles speed. At 1.0 or slow motion it goes to fastForwardModifier, and from any other speed
	/// it goes back to 1.0. With defaults: 1.0→2.0, 2.0→1.0, 0.2→2.0.
	/// </summary>
	public void OnFFButton()
	{
		if(pause == true)
		{
			return;
		}
		
	    if (Time.timeScale != 1.0f 
	        && Time.timeScale != slowMotionModifier)
	    {
	        Time.timeScale = 1.0f;
	    }
	    else
	    {
	        Time.timeScale = fastForwardModifier;
	    }
	    
	    uiHUD.OnFastForward();
	}
	
	/// <summary>
	/// Callback for the slow motion button
	/// </summary>
	public void OnSlowMotionButton()
	{
		if(pause == true)
		{
			return;
		}
	
		if(Time.timeScale != 1.0f && Time.timeScale != fastForwardModifier)
		{
			Time.timeScale = 1.0f;
		}
		else
		{
			Time.timeScale = slowMotionModifier;
		}
	
		uiHUD.OnSlowMotion();
	}
	
	/// <summary>
	/// Show a message with OK
	/// </summary>
	/// <param name="_sTitle">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="_sText">
	/// A <see cref="System.String"/>
	/// </param>
	public void ShowMessageOK(string _sTitle, string _sText, StaticCollection.EventSimple _evtAnswer = null)
	{
		scMessage.ShowMessageOK(_sTitle, _sText, _evtAnswer);
	}
	
	public void ShowMessageOKImage(string _sTitle, string _sText, string _sImageName, StaticCollection.EventSimple _evtAnswer)
	{
	}
	
	//Show a message with image
	public void ShowMessageImage(string _sText, string _sImageName, StaticCollection.EventSimple _evtAnswer)
	{
		scMessage.ShowMessageImage(_sText, _sImageName, _evtAnswer);
	}
	
	/// <summary>
	/// Freezes time, drops ability and tower selection, and swaps the HUD for the perk menu.
	/// </summary>
	public void OnPerkMenuButton()
	{
			bGUIIsDisplayed				 = true;
			bCameraCanBeMove			 = false;
			
			int i						 = AbilityManager.GetSelectedAbilityID();
			if (i >= 0)
			{
				uiAbilityButtons.ClearSelection();
			}
			
			if (uiTowerButtons.isOn)
			{
				uiTowerButtons.Hide();
			}
			
			if (selectedTower != null)
			{
				GameControl.ClearSelection();
				selectedTower = null;
				uiTowerInfo.Show(selectedTower);
			}
		
		
			Time.timeScale				 = 0;
			
			uiPerkMenu.Show();
			Utility.NGUISetActive(uiHUD.gameObject, false);
	}
	
	/// <summary>
	/// Restores speed to 1, not to any fast-forward or slow motion in use before the menu opened.
	/// </summary>
	public void OnClosePerkMenu()
	{
			bGUIIsDisplayed				 = false;
			bCameraCanBeMove			 = true;
			
			Time.timeScale				 = 1;
			
			Utility.NGUISetActive(uiHUD.gameObject, true);
		
		    uiPerkMenu.Hide();
	}
	
	//Resume
	public static void Resume()
	{
		// Forcing pause true makes OnPauseButton take its unpause branch, so this always unpauses.
		instance.pause					 = true;
		instance.OnPauseButton();
	}

	/// <summary>
	/// Fast build is stopped even when the game has ended.
	/// </summary>
	public void OnPauseButton()
	{
		StopFastBuild();
		
		{
			
			if (GameControl.gameState == _GameState.Ended)
			{
				return;
			}
			
			
			if (pause)
			{
				bGUIIsDisplayed					= false;
				// pause is cleared one yield later, so the rest of this frame still sees the game
				// as paused.
				StartCoroutine(DelayUnpause(0));
				Time.timeScale					= 1.0f;
				bCameraCanBeMove					= true;
				uiPauseMenu.Hide();
			}
			else
			{
				bGUIIsDisplayed					= true;
				pause								= true;
				
				bCameraCanBeMove					= false;
				float fTimeScaleSav					= Time.timeScale;
				Time.timeScale						= 0;
				
				//Clear all overlayed window
				ClearAllOverlayedwindow();
				
				// The menu is given the speed from before the pause. Unpausing through this method
				// always restores 1.0.
				uiPauseMenu.SetPrevTimeScale(fTimeScaleSav);
				uiPauseMenu.Show();
				
					if (uiTowerButtons.isOn)
					{
						uiTowerButtons.Hide();
					}
					
					if (selectedTower != null)
					{
						GameControl.ClearSelection();
						selectedTower = null;
					}
			}
		}
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled time; it is called after pause sets Time.timeScale back to 1.
	/// </summary>
	IEnumerator DelayUnpause(float _fDelay)
	{
	    yield return new WaitForSeconds(_fDelay);
	    pause                               = false;
	}
	
	public static bool IsPaused()
	{
	    return instance.pause;
	}
	
	void OnDisplayMessage(string msg)
	{
		_DisplayMessage(msg);
	}

	/// <summary>
	/// Static entry point that routes to the scene instance.
	/// </summary>
	public static void DisplayMessage(string msg)
	{
		instance._DisplayMessage(msg);
	}
	
	/// <summary>
	/// lbGlobalMessage is a template. Each message is a clone placed 40 units lower per message
	/// still alive; with two shown, the next sits at -80. The template is activated first so the
	/// clone starts active.
	/// </summary>
	void _DisplayMessage(string msg)
	{
		if(lbGlobalMessage == null)
	    {
	        return;
	    }
		Utility.NGUISetActive(lbGlobalMessage.gameObject, true);
	    float pos = 0.0f;
	    foreach(GameObject msgObj in msgList)
	    {
	        pos -= 40.0f;
	    }
		var newLbMessage = (GameObject)Instantiate(lbGlobalMessage);
		newLbMessage.transform.parent = lbGlobalMessage.transform.parent;
	    newLbMessage.transform.localPosition = lbGlobalMessage.transform.localPosition + Vector3.up * pos;
		newLbMessage.transform.localScale = lbGlobalMessage.transform.localScale;
		
		newLbMessage.GetComponent<UILabel>().text = msg;
	    
	    msgList.Add(newLbMessage);
	    
	    StartCoroutine(DestroyMessage(newLbMessage));
	}
	
	/// <summary>
	/// Messages all live 2 s of scaled time, so removing index 0 removes the oldest. At timeScale 0
	/// they stay until time resumes.
	/// </summary>
	IEnumerator DestroyMessage(GameObject obj)
	{
	    yield return new WaitForSeconds(2);
	    msgList.RemoveAt(0);
		Destroy(obj);
		
		Utility.NGUISetActive(lbGlobalMessage.gameObject, false);
	}

	public GameObject					lbGlobalMessage		= null;
	List<GameObject>					msgList				= new List<GameObject>();
	
	/// <summary>
	/// UI camera found in Awake; its layer is the one the cursor tests raycast against.
	/// </summary>
	public static Camera uiCam;
	
	/// <summary>
	/// Converts a world point to HUD-local coordinates. The y value is scaled by the UIRoot-clamped
	/// height over screen height, x is scaled by w, and half the screen size is subtracted so the
	/// origin is the centre. A fixed (15,-15) offset is then added.
	/// </summary>
	public static Vector3 GetScreenPosition (Vector3 pos)
	{
	    Vector3 offset			= new Vector3 (15, -15, 0);

		UIRoot uiRoot			= instance.transform.root.GetComponent<UIRoot>();

		float ch				= Mathf.Clamp(Screen.height, uiRoot.minimumHeight, uiRoot.maximumHeight);
		float pixelSizeAdjust	= ch / Screen.height;
		float w					= Screen.width / Screen.height * pixelSizeAdjust;

		// Convert to player hud position
		Vector3 screenPos		= Camera.main.WorldToScreenPoint(pos);
		screenPos.y				*= pixelSizeAdjust;
		screenPos.x				*= w;
		screenPos				-= new Vector3(Screen.width / 2, Screen.height / 2, 0) * pixelSizeAdjust;

		return screenPos + offset;
	}
	
	//Check if on UI
	public static bool IsCursorOnUI(Vector3 point)
	{
	    // True when a ray from the UI camera through the point hits a collider on that camera's
	    // layer.
	    if (uiCam != null)
	    {
	        return UIUtility.IsCursorOnUI(uiCam, point, uiCam.gameObject.layer);
	    }
	    return false;
	}
	
	
	//Check if on UI
	public static GameObject IsCursorOnUIObj(Vector3 point)
	{
	    // Same raycast, but returns the hit object so callers can compare it with a given button.
	    if (uiCam != null)
	    {
	        return UIUtility.IsCursorOnUIObj (uiCam, point, uiCam.gameObject.layer);
	    }
	    return null;
	}
	
	//Touch / Click
	int iTouchIndiceBtnFast							= -1;
	/// <summary>
	/// Index of the touch used to place fast-build towers. iTouchIndiceBtnFast holds the touch on
	/// the button, and -1 there means no fast-build finger.
	/// </summary>
	int iTouchIndiceBtnFastFingerBuild				= -1;
}
