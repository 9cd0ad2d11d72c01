/*
 * Runs the world-map menu scene. Start loads saved player data, fades the map camera and shows the
 * menu panel after a short delay, then Update drives a small state machine through a delegate.
 * Once the panel is up, a released click is raycast against castles. An unlocked castle becomes
 * the selection, gets a particle marker and fills the level info window, unless a free-version or
 * early-access gate opens a blocking window instead. The Play methods read the selected castle's
 * level, so a castle must be selected before they run; the share, star and perk handlers only
 * toggle windows and camera movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_MAP : MonoBehaviour
{
    private delegate void FState();

    /// <summary>
    /// Called once per frame from Update. Start sets it to Idle before the first Update, and
    /// ShowMenu later moves it to EnterWaitForCastlePick.
    /// </summary>
    private FState StateMethod;

    public GameObject goEarlyAccess;
    public GameObject goEndFreeVersion;

    /// <summary>
    /// Static so the static IsCursorOnUI can use it. It is set in Awake from the parent's Camera,
    /// so it is ready before any Start or Update.
    /// </summary>
    public static Camera uiCam;
    public GameObject goPanel;

    public AI_CameraMap scrptCameraMap;

    public GUI_MenuWindow scrptGUIBtnLevels;

    public Camera camMenu;

    public GUI_BtnLevel[] scrptLevels;

    private LayerMask lmCastle;

    private Ray ray;

    private RaycastHit hit;

    /// <summary>
    /// The castle index of the last accepted click, read by InitBtnLvls. The gated branches also
    /// update it without changing the selection.
    /// </summary>
    private int iSelectedCastle;

    private AI_CastleMenu scrptSelectedCastle;

    public GUI_MenuWindow scrptGUILvlBtns;

    public GUI_MenuWindow scrptGUILvlInfos;

    public GUI_LevelInfos scrptLvlInfos;

    private SavedLevel selectedLevel;

    // ############ PERKS #############
    public UINGUIPerkMenu scPerkMenu;
    public UILabel lblStars;
    public ParticleSystem psSelection;
    public AI_CameraMap scrptCamera;

    private bool bHasMove;

    public GameObject goStarBust;

    public UITweener tweenStarBust;

    public GameObject goShareWindow;
    public GameObject goThanksWindow;
    public GameObject goErrorWindow;
    public GameObject goWait;

    public GameObject goBtnShare;

    public Transform sprtClickHere;

    void Awake()
    {
        uiCam = transform.parent.GetComponent<Camera>();
    }

    // Use this for initialization
    void Start()
    {
		LANROREX_Analytics.TrackEvent("Reach_Menu_Map");

		this.scrptSelectedCastle = null;

        LANROREX_Loading.GetInstance().HideLoading();

		LANROREX_SavedVariables.Init();
		
		// With no current player, player 0 is selected, so later GetCurPlayerDatas calls such as
		// UpdateStarsAmount find data.
		if (LANROREX_SavedVariables.GetCurPlayerDatas() == null)
			LANROREX_SavedVariables.SelectPlayer(0);

		this.lmCastle = LayerMask.NameToLayer("TerrainCam");

        // Arriving from the "Menu" scene gives a fade and a 0.5 s delay before the panel appears.
        // Any other previous scene fades at once and uses a zero-second wait.
        if (LANROREX_Loading.GetInstance().sPrevLoadedLevel == "Menu")
        {
			this.scrptCameraMap.FadeOut();
            StartCoroutine(ShowMenu(0.5f));
        }
        else
        {
            this.scrptCameraMap.DirectFadeOut();
            StartCoroutine(this.ShowMenu(0.0f));          
        }

        // Clicks are ignored while Idle, until the ShowMenu coroutine switches the state.
        this.StateMethod = Idle;

        LANROREX_MenuMusic.instance.PlayMusicMenu();

        // Hidden here and shown again by ShowMenu after the delay.
        LANROREX_StaticUtils.NGUIActivate(this.goPanel, false);

        UpdateShareGUI();
        scrptCamera.CameraCanUpdatePos(true);
    }

    public void SetCurCastle(AI_CastleMenu _scrptCastle)
    {
        // The first castle of the first level shows the "click here" hint. The first castle hit in
        // WaitForCastlePick hides it.
        if (_scrptCastle.iLevelIndice == 0 && _scrptCastle.iCastleIndice == 0)
        {
            NGUITools.SetActive(sprtClickHere.gameObject, true);
        }
    }

    public void ShowShareWindow()
    {
        NGUITools.SetActive(goShareWindow, true);
    }

    public void ShareFb()
    {
        NGUITools.SetActive(goWait,true);
        LANROREX_FbConnect.GetInstance().ShareForStars(new LANROREX_FbConnect.StringCallBack(ShareResponse));
    }

    public void ShareTwitter()
    {
        NGUITools.SetActive(goWait, true);
        LANROREX_FbConnect.GetInstance().ShareTwitterForStars(new LANROREX_FbConnect.StringCallBack(ShareResponse));
    }

    public void ShareResponse(string _sResponse)
    {
        NGUITools.SetActive(goWait, false);

        // An empty response counts as success. Any other text swaps the share window for the error
        // window, and HideErrorWindow swaps them back.
        if (_sResponse != string.Empty)
        {
            NGUITools.SetActive(goShareWindow, false);
            NGUITools.SetActive(goErrorWindow, true);
        }
        else
        {
            // The share is recorded before thanks are shown. GetStars later refreshes the share
            // button through IsGameShared and updates the star count.
            LANROREX_SavedVariables.HasShared();
            NGUITools.SetActive(goThanksWindow, true);
            NGUITools.SetActive(goShareWindow, false);
        }
    }

    public void HideShareWindow()
    {
        NGUITools.SetActive(goShareWindow, false);

    }
    public void GetStars()
    {
        UpdateShareGUI();
        NGUITools.SetActive(goThanksWindow, false);

    }
    public void HideErrorWindow()
    {
        NGUITools.SetActive(goShareWindow, true);
        NGUITools.SetActive(goErrorWindow, false);

    }

    void UpdateShareGUI()
    {
        // When sharing is disabled, the button's active state is left unchanged.
        if (LANROREX_Datas.Instance.bEnableShare)
        {
            NGUITools.SetActive(goBtnShare, !LANROREX_SavedVariables.IsGameShared());
        }

        UpdateStarsAmount();
    }

    public void UpdateStarsAmount()
    {
        // Six or more stars plays the star burst tween. With five stars the tween is disabled and
        // the burst hidden.
        if (LANROREX_SavedVariables.GetCurPlayerDatas().iNbStars >= 6)
        {
            tweenStarBust.enabled = true;
            tweenStarBust.Play();
            NGUITools.SetActive(goStarBust, true);
        }
        else
        {
            tweenStarBust.enabled = false;
            NGUITools.SetActive(goStarBust, false);
        }

		// Player data is serialized on every refresh, before the label is updated.
		LANROREX_SavedVariables.GetCurPlayerDatas().SerializeNoLvl();
		lblStars.text = LANROREX_SavedVariables.GetCurPlayerDatas().iNbStars.ToString();
    }

    IEnumerator ShowMenu(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);

        LANROREX_StaticUtils.NGUIActivate(this.goPanel, true);

        this.StateMethod = this.EnterWaitForCastlePick;
    }

    void Idle()
    {
    }

	/// <summary>
	/// A pass-through state, so clicks are first checked in the frame after the next. A click
	/// released as the panel appears is not handled.
	/// </summary>
	void EnterWaitForCastlePick()
	{
		this.StateMethod = this.WaitForCastlePick;        
	}

	void WaitForCastlePick()
    {
        // Only a button release counts, and only outside the camera intro, off the NGUI layer, and
        // when the camera has not been dragged, so panning never selects a castle.
        if (!this.scrptCameraMap.bIntro && Input.GetMouseButtonUp(0) && !IsCursorOnUI(Input.mousePosition) && !scrptCamera.bHasMove)
        {
            this.ray = this.camMenu.ScreenPointToRay(Input.mousePosition);

            // The ray is limited to 100 units. Mask 256 is bit 8, so only colliders on layer 8 are
            // hit.
            if (Physics.Raycast(this.ray, out this.hit, 100, 256))
            {
                NGUITools.SetActive(sprtClickHere.gameObject, false);
                AI_CastleMenu _castle = hit.collider.GetComponent<AI_CastleMenu>();

                if (_castle.scrptLevel.bIsUnlocked)
                {
                    // Clicking the already selected castle while its info window is open does
                    // nothing. With the window closed, the same castle reopens it.
                    if(_castle != scrptSelectedCastle || !scrptGUILvlInfos.gameObject.activeInHierarchy)
                    {
                        scrptCameraMap.LookUp();
                        scrptCamera.CameraCanUpdatePos(false);
                        this.iSelectedCastle = _castle.iCastleIndice;

                        // In the free version, level 4 shows the end-of-free window and closes the
                        // info window. In early access, level 2 castle 2 does the same with its
                        // own window. In both cases the previous selection stays.
                        if (LANROREX_Datas.Instance.bFreeVersion && _castle.iLevelIndice == 4)
                        {
                            NGUITools.SetActive(goEndFreeVersion, true);
                            CloseLevelInfos();
                        }                        
                        else if (LANROREX_Datas.Instance.bEarlyAccess && _castle.iLevelIndice == 2 && _castle.iCastleIndice == 2)
                        {
                            NGUITools.SetActive(goEarlyAccess, true);
                            CloseLevelInfos();
                        }
                        else
                        {
                            // The old castle is deselected first, so only one castle shows as
                            // selected.
                            if (scrptSelectedCastle != null)
                            {
                                scrptSelectedCastle.DeSelect();
                            }
                            scrptSelectedCastle = _castle;
                            psSelection.transform.position = scrptSelectedCastle.transform.position;
                            psSelection.Play();
                            scrptSelectedCastle.Select();
                            scrptLvlInfos.Init(_castle.scrptLevel);
                            scrptGUILvlInfos.Show();                            
                        }                        
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Shows one button per saved level of iSelectedCastle and hides the rest. For example, 3
    /// levels and 5 buttons fill buttons 0 to 2 and hide 3 and 4. The list must not be longer than
    /// scrptLevels.
    /// </summary>
    void InitBtnLvls()
    {
        List<SavedLevel> _lLevels = LANROREX_SavedVariables.GetLevelFromCastle(iSelectedCastle);

        for (int i = 0; i < _lLevels.Count; i++)
        {
            LANROREX_StaticUtils.NGUIActivate(scrptLevels[i].gameObject, true);
            this.scrptLevels[i].Init(_lLevels[i]);
        }

        for (int i = _lLevels.Count; i < scrptLevels.Length; i++)
        {
            LANROREX_StaticUtils.NGUIActivate(scrptLevels[i].gameObject, false);
        }
    }	

    // Update is called once per frame
    void Update()
    {
        this.StateMethod();
    }

    /// <summary>
    /// Locks the camera and swaps the level button window for the info window.
    /// </summary>
    public void ShowLevelInfos(SavedLevel _level)
    {
        scrptCamera.CameraCanUpdatePos(false);
        selectedLevel = _level;
        scrptLvlInfos.Init(_level);
        scrptGUILvlBtns.Hide();
        this.scrptGUILvlInfos.Show();
    }

	public void Play()
	{
		LANROREX_Analytics.TrackEvent("Play");
		// The "mode" pref tells the loaded scene which mode to run. Play and PlayAtWave write
		// "normal", and PlayBigWave writes "big_wave".
		EncryptedPlayerPrefs.SetString("mode", "normal");
		
		LANROREX_StaticUtils.DeactivateButton(goPanel);
		
		LANROREX_SavedVariables.SetCurLevel(scrptSelectedCastle.scrptLevel);
		
		LANROREX_Loading.GetInstance().LoadLevel(scrptSelectedCastle.scrptLevel.sLevelName); 
	}

	public void PlayAtWave()
	{
		LANROREX_Analytics.TrackEvent("PlayBigWave");
		EncryptedPlayerPrefs.SetString("mode", "normal");
		
		LANROREX_StaticUtils.DeactivateButton(goPanel);
		// Recorded state is cleared before it is loaded from the selected level, so the loaded
		// scene starts from that level's saved state alone.
		LANROREX_GameStateRecorder.ClearSavedDatas();
		LANROREX_SavedVariables.SetCurLevel(scrptSelectedCastle.scrptLevel);
		LANROREX_GameStateRecorder.LoadFromSavedLevel(scrptSelectedCastle.scrptLevel);
		LANROREX_Loading.GetInstance().LoadLevel(scrptSelectedCastle.scrptLevel.sLevelName); 
	}

	public void PlayBigWave()
	{
		LANROREX_Analytics.TrackEvent("PlayBigWave");
		EncryptedPlayerPrefs.SetString("mode", "big_wave");
		
		LANROREX_StaticUtils.DeactivateButton(goPanel);
		
		LANROREX_SavedVariables.SetCurLevel(scrptSelectedCastle.scrptLevel);
		LANROREX_Loading.GetInstance().LoadLevel(scrptSelectedCastle.scrptLevel.sLevelName); 
	}


    /// <summary>
    /// The camera looks down again and can move, and the marker stops. The castle stays selected;
    /// only CloseBtnsLevel deselects it.
    /// </summary>
    public void CloseLevelInfos()
    {
        scrptCameraMap.LookDown();
        scrptCamera.CameraCanUpdatePos(true);
        psSelection.Stop();
        this.scrptGUILvlInfos.Hide();
    }

    public void CloseBtnsLevel()
    {
        this.scrptGUILvlBtns.Hide();
        if (scrptSelectedCastle != null)
        {
            scrptSelectedCastle.DeSelect();
            scrptSelectedCastle = null;
        }
    }

	public void GoMarket()
	{
		psSelection.Stop();
		LANROREX_StaticUtils.DeactivateButton(goPanel);
		LANROREX_Loading.GetInstance().LoadLevel("Market");	
	}

	public void GoHome()
	{
		psSelection.Stop();
		LANROREX_StaticUtils.DeactivateButton(goPanel);
		LANROREX_Loading.GetInstance().LoadLevel("Menu");	
	}

    /// <summary>
    /// Locks the camera and hides level info while the perk menu is open. HidePerkMenu restores the
    /// camera's look-down and movement.
    /// </summary>
    public void ShowPerk()
    {
        scrptCamera.CameraCanUpdatePos(false);
        psSelection.Stop();
        scrptGUILvlInfos.Hide();
        scPerkMenu.Show();
    }

    public void HidePerkMenu()
    {
        scrptCameraMap.LookDown();
        scrptCamera.CameraCanUpdatePos(true);
        scPerkMenu.HidePerkMenu();
    }

    /// <summary>
    /// Returns false when uiCam is not yet set, so the click is then treated as a map click.
    /// </summary>
    public static bool IsCursorOnUI(Vector3 point)
    {
        if (uiCam != null)
        {
            return UIUtility.IsCursorOnUI(uiCam, point, uiCam.gameObject.layer);
        }
        return false;
    }
}
