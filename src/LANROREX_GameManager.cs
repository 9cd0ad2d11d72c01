/*
 * Runs the start of a level scene. Awake caches the in-game UI and grid platforms, sets the world
 * color, resets scores, initialises the state recorder and waits for the build manager's ready
 * event, which enables the player's unlocked towers and then raises onTowerInitialisated. Start
 * may force the game mode and begins a coroutine chain: wait, rebuild recorded towers one per
 * frame, hide the loading screen and start music, then show the HUD and a tip and restore the
 * recorded wave, money and life.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LANROREX_GameManager : MonoBehaviour
{
    public bool bForceBigWaveMode = false;
    public bool bForceNormalMode = false;
    public Color worldColor;
    private UINGUI scrptUI;
    private bool bTutorialMode = false;

    private PlatformTD[] tPlatforms;
    public bool bForceAvailableTower = false;

    public delegate void TowerInitialisated();
    public static event TowerInitialisated onTowerInitialisated;

    public bool bShowTips = true;
    public int iTipsForceIndice = -1;

    private void Awake()
    {
        scrptUI = GameObject.FindGameObjectWithTag("GUI_InGame").GetComponent<UINGUI>();

        LANROREX_StaticUtils.colWorld = worldColor;
        ScoreManager.Init();

        GameObject[] tGoPlatform = GameObject.FindGameObjectsWithTag("Grid");
        tPlatforms = new PlatformTD[tGoPlatform.Length];
        for (int i = 0; i < tGoPlatform.Length; i++)
        {
            tPlatforms[i] = tGoPlatform[i].GetComponent<PlatformTD>();
        }

        // The handler unsubscribes itself, so it runs once; if BuildManager raises the event
        // before this line runs, the towers are never enabled here.
        BuildManager.onBuildManagerInitialisated += OnBuildManagerInitialisated; 

        if(LANROREX_SavedVariables.GetCurLevel() != null)
        {
            LANROREX_Analytics.TrackEvent("Level_Launched", "Level_Indice", 1);
            LANROREX_Analytics.TrackEvent("Level_Launched_" + LANROREX_SavedVariables.GetCurLevel().iLevelWithCastleIndice);
        }
        
        // Init only resets the recorder when it was never set up, so a pending saved state from an
        // earlier scene survives into this one.
        LANROREX_GameStateRecorder.Init();
    }

    void OnBuildManagerInitialisated()
    {

        // Saved towers are enabled before UpdateAvailableTowers so the refresh already includes
        // them.
        BuildManager.onBuildManagerInitialisated -= OnBuildManagerInitialisated;
        EnablePlayersSavedTowers();
        BuildManager.UpdateAvailableTowers();
        if(onTowerInitialisated != null)
        {
            onTowerInitialisated();
        }
    }
    private void Start()
    {
        // Inspector overrides write the mode before LANROREX_GameMode reads it in Start; big wave
        // wins if both are set.
        if(bForceBigWaveMode)
        {
            EncryptedPlayerPrefs.SetString("mode", "big_wave");
        }
        else if(bForceNormalMode)
        {
            EncryptedPlayerPrefs.SetString("mode", "normal");
        }

        StartCoroutine(LaunchGame(0.5f));
    }



    IEnumerator DelayForceSpawn()
    {
        yield return new WaitForSeconds(1.5f);
    }

    public void SetModeTutorial()
    {
        bTutorialMode = true;
    }
    IEnumerator LaunchGame(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);

        
		LANROREX_GameStateRecorder.InitLoadGameStat();
        StartCoroutine(DelayCreateTowers());
    }


    IEnumerator DelayCreateTowers()
    {
		// CreateTower rebuilds one recorded tower per call and returns false when done, so towers
		// appear one per frame; an empty list exits the loop at once.
		while (LANROREX_GameStateRecorder.CreateTower())
		{
			yield return new WaitForSeconds(0);
		}

        if(LANROREX_Loading.GetInstance())
            LANROREX_Loading.GetInstance().HideLoading();
        AudioManager.PlayMusic();

        //Launch Menu When screen ready
        StartCoroutine(LaunchMenu(0.9f));
    }

    void EnablePlayersSavedTowers()
    {
        Dictionary<string, bool> dEnabledTower = LANROREX_SavedVariables.GetCurPlayerUnlockedTowers();
        foreach (KeyValuePair<string, bool> sSavedTower in dEnabledTower)
        {
            if (sSavedTower.Value)
            {
                EnableTower(sSavedTower.Key);
            }
        }

    }

    public void EnableTower(string _sTower)
    {
        // Only names containing V1 reach every platform's available list, and not when
        // bForceAvailableTower is set; every name is still enabled in the build manager.
        if (_sTower.Contains("V1") && !bForceAvailableTower)
        {
            foreach (PlatformTD scrpt in tPlatforms)
            {
                scrpt.AddAvailableTower(BuildManager.buildManager.GetTowerId(_sTower));
            }
        }
        BuildManager.buildManager.EnableTower(_sTower);
    }



    IEnumerator LaunchMenu(float _fDelay)
    {

        yield return new WaitForSeconds(_fDelay);

        if (!bTutorialMode)
        {
            scrptUI.enabled = true;
            scrptUI.ShowHud();
        }

        if(bShowTips)
        {
            if (iTipsForceIndice != -1)
            {
                LANROREX_SavedVariables.GetCurPlayerDatas().iCurTip = iTipsForceIndice;
                LANROREX_SavedVariables.GetCurPlayerDatas().SerializeNoLvl();
                scrptUI.ShowMessageOK(Language.Get("TIPS_TITLE"), Language.Get("TIPS_" + iTipsForceIndice));

            }
            else
            {
                // With iNbTips = 5 and iCurTip = 4: the stored counter becomes 5, the local index
                // reaches 5, bRandomTips turns on, and a random tip from 0 to 4 is shown, as on
                // every later launch.
                int iTips = LANROREX_SavedVariables.GetCurPlayerDatas().iCurTip;


                LANROREX_SavedVariables.GetCurPlayerDatas().iCurTip++;
                LANROREX_SavedVariables.GetCurPlayerDatas().SerializeNoLvl();

                iTips++;
                if (iTips >= LANROREX_SavedVariables.iNbTips)
                {
                    LANROREX_SavedVariables.GetCurPlayerDatas().bRandomTips = true;
                }

                if (LANROREX_SavedVariables.GetCurPlayerDatas().bRandomTips)
                {
                    iTips = Random.Range(0, LANROREX_SavedVariables.iNbTips);
                }
                // The earlier SerializeNoLvl stored the counter before the flag could change; this
                // save also writes bRandomTips.
                LANROREX_SavedVariables.GetCurPlayerDatas().SerializeOnlyFields();
                scrptUI.ShowMessageOK(Language.Get("TIPS_TITLE"), Language.Get("TIPS_" + iTips));
            }
        }

        LANROREX_GameStateRecorder.LoadGameStat();
        GameControl.UpdateInfos();

    }
}
