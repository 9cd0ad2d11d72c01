/*
 * Runs the scripted tutorial. Each TutorialStep lists objects and scripts to switch on or off,
 * towers to sell and whether to play a sound, and ActivateStep applies it. NextStep first does
 * setup keyed on the step being left, then increments iCurStep and applies the new step. Steps
 * advance from game events (tower built, build complete, wave spawned or cleared, preview opened,
 * fast-build button), from coroutines that watch the camera or wait, and from any caller of the
 * public NextStep. The step numbers in these handlers must match the layout of tSteps.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the tutorial as a linear list of steps; iCurStep indexes tSteps and only moves forward,
/// through NextStep or a skipped step.
/// </summary>
public class LANROREX_Tutorial : MonoBehaviour
{
    public GUI_FastBuildButton btnFastBuild;
    public LANROREX_GameManager scrptGameManager;
    public CameraControl scrptCamera;
    public PlatformTD scrptPlatform;
    public BuildManager scrptBuildManager;
    public Transform trsfCameraMenu;
    public Transform trsfMenu;
    public Transform trsfCamera;
    public UINGUIHUD scrptHud;
    public TutorialStep[] tSteps;
    /// <summary>
    /// The step index is checked against fixed numbers such as 4, 8, 19 and 23 across the handlers.
    /// </summary>
    public int iCurStep;
    public UINGUITowerButtons uiTowerButtons;
    /// <summary>
    /// This is shared by CheckCameraMove and CheckCameraZoom. Each resets it to 0 when its goal is
    /// reached.
    /// </summary>
    float fCameraDeplacement = 0;
    Vector3 vPrevCameraPos;
    public UINGUI scrptNGUI;
    /// <summary>
    /// Becomes 1 when the fast-build button was already on after the third build. That moves the
    /// closing setup from leaving step 23 to leaving step 24.
    /// </summary>
    int iAdditionalStep;
    bool bNeedToReassignHudEvent = false;
    /// <summary>
    /// Counts build completions only while on step 22.
    /// </summary>
    int iNbBuiltTower = 0;

    /// <summary>
    /// Puts the menu under the menu camera and resets its local scale and position, so it takes the
    /// parent's frame.
    /// </summary>
    void Awake()
    {
        bNeedToReassignHudEvent = false;
        iAdditionalStep = 0;

        trsfMenu.parent = trsfCameraMenu;
        trsfMenu.localScale = new Vector3(1, 1, 1);
        trsfMenu.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Waits one yield before reading the saved state. When a saved game is to be loaded, the
    /// tutorial never starts and no step is activated.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0);

        if (!LANROREX_GameStateRecorder.HasToLoadSavedState())
        {
            scrptGameManager.SetModeTutorial();
            // Every tower is removed so that steps can later add only the ones they teach.
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerBlock"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerDragonV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerWerewolfV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerFirePitV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerMummyV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerSkeletonV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerSpikeV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerSupportV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerTowerOrcV1"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerZombieV1"));
            BuildManager.ClearIndicator2();
            BuildManager.ClearBuildPoint();
            BuildManager.ClearIndicator();
            // Camera input stays off until a step lists it among the scripts to activate.
            scrptCamera.enabled = false;
            yield return new WaitForSeconds(1.2f);
            // The first step is applied 1.2 seconds after setup. vPrevCameraPos is captured here
            // for the camera-watching coroutines.
            ActivateStep(tSteps[iCurStep]);
            vPrevCameraPos = trsfCamera.position;
            fCameraDeplacement = 0;
        }
    }

    /// <summary>
    /// Applies one step in a fixed order. NGUI activations run before deactivations, and script
    /// enables run before disables, so a script in both lists ends disabled. Plain deactivation
    /// runs last, so an object in both plain lists ends inactive.
    /// </summary>
    void ActivateStep(TutorialStep _step)
    {
        foreach (GameObject goNGUIActivate in _step.tgoNGUIToActivate)
        {
            LANROREX_StaticUtils.NGUIActivate(goNGUIActivate, true);
        }

        foreach (GameObject goNGUIDeactivate in _step.tgoNGUIToDeactivate)
        {
            LANROREX_StaticUtils.NGUIActivate(goNGUIDeactivate, false);
        }

        foreach (GameObject goToActivate in _step.tgoToActivate)
        {
            goToActivate.SetActive(true);
        }

        foreach (MonoBehaviour scrptToActivate in _step.tscriptToActivate)
        {
            scrptToActivate.enabled = true;
        }

        foreach (MonoBehaviour scrptToDeActivate in _step.tscriptToDeActivate)
        {
            scrptToDeActivate.enabled = false;
        }

        foreach (UnitTower towerToSell in _step.tTowerToSell)
        {
            towerToSell.Sell();
        }

        // Plays the AudioSource on this object.
        if (_step.bPlaySound)
        {
            audio.Play();
        }

        foreach (GameObject goToDeactivate in _step.tgoToDeactivate)
        {
            goToDeactivate.SetActive(false);
        }
    }

    /// <summary>
    /// Adds up horizontal camera travel each frame and advances after 15 units.
    /// </summary>
    IEnumerator CheckCameraMove()
    {
        while (fCameraDeplacement < 15)
        {
            // Copying the current height into the previous position drops vertical motion from the
            // distance, so zooming does not count as moving.
            vPrevCameraPos.y = trsfCamera.position.y;
            fCameraDeplacement += (trsfCamera.position - vPrevCameraPos).magnitude;
            vPrevCameraPos = trsfCamera.position;
            yield return null;
        }

        fCameraDeplacement = 0;
        NextStep();
    }

    /// <summary>
    /// Adds up only height changes and advances after 10 units. It starts from the vPrevCameraPos
    /// left by CheckCameraMove.
    /// </summary>
    IEnumerator CheckCameraZoom()
    {
        while (fCameraDeplacement < 10)
        {
            fCameraDeplacement += Mathf.Abs(trsfCamera.position.y - vPrevCameraPos.y);
            vPrevCameraPos = trsfCamera.position;
            yield return null;
        }

        fCameraDeplacement = 0;
        NextStep();
    }

    /// <summary>
    /// Advances after a delay. NextStep uses it for steps 14 and 15, so each of them moves on by
    /// itself.
    /// </summary>
    IEnumerator DelaiLaunchNextStep(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        NextStep();
    }

    /// <summary>
    /// A build during step 4 or 19 advances the tutorial. On 19, NextStep brings iCurStep to 20
    /// inside this call, so the handler removes itself straight after.
    /// </summary>
    void OnTowerBuilt(UnitTower _scrptTower)
    {
        if (iCurStep == 4 || iCurStep == 19)
        {
            NextStep();
        }

        if (iCurStep == 20)
        {
            uiTowerButtons.evtTowerBuild -= OnTowerBuilt;
        }
    }

    /// <summary>
    /// Only the first wave start is seen, because the handler removes itself. It then blocks the
    /// spawn button until the closing setup unblocks it. It advances only on step 8.
    /// </summary>
    void OnWaveSpawned(int wave)
    {
        bNeedToReassignHudEvent = true;
        SpawnManager.onWaveStartSpawnE -= OnWaveSpawned;
        scrptHud.BlockSpawnButton(true);

        if (iCurStep == 8)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Clearing wave 0 advances the tutorial whatever the current step. The handler stays until the
    /// closing setup removes it.
    /// </summary>
    void OnWaveFinish(int _id)
    {
        if (_id == 0)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Adds back every tower, with the werewolf only if the save has it. It then jumps to the last
    /// step's settings without changing iCurStep or removing any handler.
    /// </summary>
    public void SkipTutorial()
    {
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerBlock"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerOrcV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerDragonV1"));

        if (BuildManager.IsSavedTowerAvailable("TowerWerewolfV1"))
        {
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerWerewolfV1"));
        }

        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerFirePitV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerMummyV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerSkeletonV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerSpikeV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerSupportV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerTowerOrcV1"));
        scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerZombieV1"));
        ActivateStep(tSteps[tSteps.Length - 1]);
    }

    /// <summary>
    /// The branches below test the step being left, before the increment. For example, leaving step
    /// 9 starts the camera-move watch while step 10 shows. When the watch finishes, leaving step 10
    /// starts the zoom watch.
    /// </summary>
    public void NextStep()
    {
        #region SETUP NEXT STEP
        // Handlers for towers, wave start and wave clear are added on leaving step 1, so events
        // before then are ignored.
        if (iCurStep == 1)
        {
            uiTowerButtons.evtTowerBuild += OnTowerBuilt;
            SpawnManager.onWaveStartSpawnE += OnWaveSpawned;
            SpawnManager.onWaveClearedE += OnWaveFinish;
        }


        // In the macOS editor every step sets the game to double speed.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Time.timeScale = 2;
        }

        // Opens the tower buttons and places the build indicator at the current mouse position.
        if (iCurStep == 3)
        {
            var buildStatus = BuildManager.CheckBuildPoint(Input.mousePosition);

            uiTowerButtons.Show();
            BuildManager.SetIndicator(Input.mousePosition);
        }
        else if (iCurStep == 4)
        {
            scrptNGUI.SetModeTutorial(true);

            UINGUIWavePreview.evtPreviewOpened += ShowPreviewClicked;
        }
        else if (iCurStep == 9)
        {
            StartCoroutine(CheckCameraMove());
        }
        else if (iCurStep == 10)
        {
            StartCoroutine(CheckCameraZoom());
        }
        else if (iCurStep == 13)
        {
            // Leaving step 13 sets up camera control and allows only the block tower. Steps 14 and
            // 15 then advance after 1 and 3 seconds.
            scrptCamera.Init();

            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerBlock"));
            StartCoroutine(DelaiLaunchNextStep(1));
        }
        else if (iCurStep == 14)
        {
            StartCoroutine(DelaiLaunchNextStep(3));
        }
        else if (iCurStep == 15)
        {
            // Leaving step 15 swaps the block and orc towers for the dragon tower.
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerBlock"));
            scrptPlatform.RemoveAvailableTower(scrptBuildManager.GetTowerId("TowerOrcV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerDragonV1"));
        }
        else if (iCurStep == 18)
        {
            var buildStatus = BuildManager.CheckBuildPoint(Input.mousePosition);

            uiTowerButtons.Show();
            BuildManager.SetIndicator(Input.mousePosition);
        }
        else if (iCurStep == 20)
        {
            // Leaving step 20 restores the full tower list, except the dragon tower, which step 15
            // already added.
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerBlock"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerOrcV1"));

            if (BuildManager.IsSavedTowerAvailable("TowerWerewolfV1"))
            {
                scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerWerewolfV1"));
            }

            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerFirePitV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerMummyV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerSkeletonV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerSpikeV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerSupportV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerTowerOrcV1"));
            scrptPlatform.AddAvailableTower(scrptBuildManager.GetTowerId("TowerZombieV1"));
            scrptCamera.Init();
        }
        else if (iCurStep == 19)
        {
            // Leaving step 19 starts listening for build completion and the fast-build button.
            // Those handlers drive steps 20 to 23.
            UnitTower.onBuildCompleteE += OnTowerBuildComplete;
            scrptNGUI.onButtonFastBuild += OnButtonFastBuild;
            scrptNGUI.SetModeTutorial(true);
        }
        else if (iCurStep == 23 + iAdditionalStep)
        {
            SpawnManager.onWaveClearedE -= OnWaveFinish;
            UnitTower.onBuildCompleteE -= OnTowerBuildComplete;
            scrptNGUI.SetModeTutorial(false);
            scrptHud.BlockSpawnButton(false);
        }

        #endregion

        // The index still moves past the end of tSteps. Only steps inside the array are applied.
        iCurStep++;
        if (iCurStep < tSteps.Length)
        {
            ActivateStep(tSteps[iCurStep]);
        }
    }

    /// <summary>
    /// On step 20 any fast-build event advances the tutorial. On step 23 the handler removes
    /// itself, and only a false value also advances.
    /// </summary>
    void OnButtonFastBuild(bool _b)
    {
        if (iCurStep == 20)
        {
            NextStep();
        }

        if (iCurStep == 23)
        {
            scrptNGUI.onButtonFastBuild -= OnButtonFastBuild;
        }

        if (!_b && iCurStep == 23)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Opening the wave preview advances once, since the handler removes itself first.
    /// </summary>
    void ShowPreviewClicked()
    {
        UINGUIWavePreview.evtPreviewOpened -= ShowPreviewClicked;
        NextStep();
    }

    /// <summary>
    /// Step 21 advances on the first completed build. Step 22 waits for three.
    /// </summary>
    void OnTowerBuildComplete(UnitTower _tower)
    {
        if (iCurStep == 21)
        {
            NextStep();
        }
        else if (iCurStep == 22)
        {
            iNbBuiltTower++;

            // If fast build is off after the third build, the extra increment skips step 23
            // entirely. NextStep then sees 23, runs the closing setup and moves to 24. If fast
            // build is on, step 23 is shown instead, and the closing setup waits for step 24.
            if (iNbBuiltTower >= 3)
            {
                if (!btnFastBuild.bIsClicked)
                {
                    iCurStep++;
                }
                else
                {
                    iAdditionalStep++;
                }
                NextStep();
            }
        }
    }
}
