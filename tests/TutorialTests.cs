/*
 * Drives a level's tutorial through simulated clicks, drags, wheel turns and touches, and checks
 * what each step switches on or off. Play must run first: it builds the scene and a tutorial whose
 * steps each show their own panel and hide the one before. It also stores the scene, tutorial,
 * panels, pointer and preplaced tower in fields that every helper and test reads. Walk then
 * performs each step's expected action, frame by frame, until the tutorial's current step reaches
 * a target, and the tests assert on game state between walks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Index of the final step; the step and panel arrays hold Last + 1 entries, steps 0 through
    /// 24.
    /// </summary>
    const int Last = 24;
    LevelScene s;
    LANROREX_Tutorial t;
    GameObject[] panels;
    GameObject pointer;
    /// <summary>
    /// Tower preplaced before the tutorial starts and handed to step 2 to sell; once step 3 is
    /// reached it is expected to compare equal to null.
    /// </summary>
    UnitTower sold;
    /// <summary>
    /// Running count of finger taps in steps 21 and 22; Finger turns each count into a different
    /// grid point, so no two taps share a spot.
    /// </summary>
    int cell;

    /// <summary>
    /// Builds a step that only swaps NGUI objects; every other list is set to an empty array, so
    /// none is left null.
    /// </summary>
    static TutorialStep Step(GameObject[] on, GameObject[] off)
    {
        return new TutorialStep { tgoNGUIToActivate = on, tgoNGUIToDeactivate = off, tgoToActivate = new GameObject[0], tgoToDeactivate = new GameObject[0],
            tscriptToActivate = new MonoBehaviour[0], tscriptToDeActivate = new MonoBehaviour[0], tTowerToSell = new UnitTower[0] };
    }

    /// <summary>
    /// The tutorial level: the level scene with the game's tower names, no tip, and the tutorial's menu
    /// under the NGUI camera: one panel per step with its Next button (Skip on the first), each step
    /// showing its panel and hiding the one before, plus the switches the steps make.
    /// </summary>
    void Play(Action<LevelScene> more = null)
    {
        LevelScene.Play(setup: l =>
        {
            s = l;
            l.game.bShowTips = false;
            l.arrow.unitName = "TowerOrcV1"; l.canon.unitName = "TowerDragonV1"; l.spider.unitName = "TowerWerewolfV1";
            sold = l.Preplace(l.canon, new Vector3(6, 0, 6));
            t = new GameObject("Tutorial").AddComponent<LANROREX_Tutorial>();
            t.gameObject.AddComponent<AudioSource>();
            t.btnFastBuild = l.fastBuild; t.scrptGameManager = l.game; t.scrptCamera = l.cameraControl; t.scrptPlatform = l.platform;
            t.scrptBuildManager = l.build; t.trsfCamera = l.mainCamera.transform; t.scrptHud = l.hud; t.uiTowerButtons = l.towerButtons;
            // The tutorial camera is looked up by the child name "Camera" under the UI; the first
            // test expects the menu to end up parented to it.
            t.scrptNGUI = l.ui; t.trsfCameraMenu = l.ui.transform.Find("Camera");
            var menu = new GameObject("TutorialMenu");
            t.trsfMenu = menu.transform;
            var gui = menu.AddComponent<GUI_Tutorial>();
            gui.scrptTutorial = t;
            pointer = Host.Child(menu, "Pointer");
            pointer.SetActive(false);
            panels = new GameObject[Last + 1];
            t.tSteps = new TutorialStep[Last + 1];
            for (int i = 0; i <= Last; i++)
            {
                panels[i] = Host.Child(menu, "Step" + i);
                // Each Next button calls NextStep on the tutorial by name through an
                // EventDelegate.
                Host.Child(panels[i], "Next").AddComponent<UIButton>().onClick.Add(new EventDelegate(gui.scrptTutorial, "NextStep"));
                panels[i].SetActive(false);
                // Step i shows panel i and hides panel i - 1; step 0 has nothing to hide.
                t.tSteps[i] = Step(new[] { panels[i] }, i > 0 ? new[] { panels[i - 1] } : new GameObject[0]);
            }
            Host.Child(panels[0], "Skip").AddComponent<UIButton>().onClick.Add(new EventDelegate(gui.scrptTutorial, "SkipTutorial"));
            t.tSteps[2].tTowerToSell = new[] { sold };
            t.tSteps[2].bPlaySound = true;
            t.tSteps[3].tgoToActivate = new[] { pointer };
            t.tSteps[4].tgoToDeactivate = new[] { pointer };
            // This replaces the activate list built by Step, so it must list panel 5 again or that
            // panel would never be shown; step 20 does the same.
            t.tSteps[5].tgoNGUIToActivate = new[] { panels[5], l.hud.gameObject, l.preview.gameObject };
            t.tSteps[5].tscriptToActivate = new MonoBehaviour[] { l.ui };
            t.tSteps[10].tscriptToActivate = new MonoBehaviour[] { l.cameraControl };
            t.tSteps[12].tscriptToDeActivate = new MonoBehaviour[] { l.cameraControl };
            t.tSteps[20].tgoNGUIToActivate = new[] { panels[20], l.fastBuild.gameObject };
            // The last step is rebuilt to hide panels 0 to 23 (Take(Last)), so whichever panel is
            // open when Skip jumps here gets closed.
            t.tSteps[Last] = Step(new[] { panels[Last], l.hud.gameObject, l.preview.gameObject, l.hud.goBtnSpawn, l.fastBuild.gameObject }, panels.Take(Last).ToArray());
            t.tSteps[Last].tscriptToActivate = new MonoBehaviour[] { l.ui, l.cameraControl };
            // Runs inside setup after the tutorial is wired, letting a test change the level
            // before play begins.
            if (more != null) more(l);
        });
        // Waits until setup has filled the panels and 1.5 seconds of level time have passed.
        RunUntil(() => panels != null && Time.timeSinceLevelLoad > 1.5f);
    }

    void Click(GameObject panel, string button) { UICamera.Click(panel.transform.Find(button).gameObject); }
    Vector3 Screen(float x, float z) { return s.mainCamera.WorldToScreenPoint(new Vector3(x, 0.1f, z)); }
    /// <summary>
    /// Maps k onto a five-wide grid using integer division: x = k % 5 - 2 and z = 5 - k / 5, so k =
    /// 7 touches (0, 4). Then one frame is stepped.
    /// </summary>
    void Finger(int k) { Input.SetTouches(new Touch { position = Screen(k % 5 - 2, 5 - k / 5) }); Host.Step(Host.FrameTime); }
    /// <summary>
    /// Opens the tower's button and then presses Buy on the shared tooltip.
    /// </summary>
    void Buy(int tower) { UICamera.Click(s.towerButtons.towerButtons[tower].rootObj); Click(s.towerButtons.tooltipObj, "Buy"); }

    /// <summary>Does what each step asks of the player until the tutorial reaches the step.</summary>
    void Walk(int to)
    {
        // n counts the frames walked; after 3000 the assert fails and names the step that made no
        // progress.
        for (int n = 0; t.iCurStep < to; n++)
        {
            Assert.True(n < 3000, "stuck at step " + t.iCurStep);
            int i = t.iCurStep;
            // Steps 3 and 18 need the mouse over a ground point, (0, 3) or (2, 3), before Next is
            // pressed.
            if (i == 3 || i == 18) { Input.mousePosition = Screen(i == 3 ? 0 : 2, 3); Click(panels[i], "Next"); }
            else if (i == 4 || i == 19) Buy(i == 4 ? 0 : 1);
            else if (i == 5) UICamera.Click(s.previewButton);
            else if (i == 8) UICamera.Click(s.hud.goBtnSpawn);
            else if (i == 10) LevelScene.Drag(n % 2 == 0 ? -600 : 600);
            else if (i == 11) LevelScene.Wheel(n % 2 == 0 ? 1 : -1);
            else if (i == 20) s.fastBuild.OnBtnPress();
            else if (i == 21 || i == 22) Finger(cell++);
            else if (i == 23) { Input.SetTouches(); s.fastBuild.OnBtnRelease(); }
            else if (i != 9 && i != 14 && i != 15) Click(panels[i], "Next");
            // Steps 9, 14 and 15 get no input from the chain above, so for them the loop only
            // steps frames until the tutorial moves on by itself.
            Host.Step(Host.FrameTime);
        }
    }

    /// <summary>
    /// A tower counts as offered when the platform's list holds an entry with its prefab ID that is
    /// enabled in this level.
    /// </summary>
    bool Offered(UnitTower tower) { return s.platform.towerAvaiList.Any(a => a.ID == tower.prefabID && a.enabledInLvl); }

    [Fact]
    public void TheTutorialIsWalkedFromItsFirstStepToItsEnd()
    {
        Play();
        Assert.Equal(0, t.iCurStep);
        Assert.Same(t.trsfCameraMenu, t.trsfMenu.parent);
        Assert.False(s.hud.gameObject.activeSelf);
        Assert.False(s.ui.enabled);
        Assert.False(s.cameraControl.enabled);
        Assert.False(s.build.indicator2.activeSelf);
        Assert.True(Offered(s.arrow));
        // At the start only the arrow tower is offered; the canon and block towers are held back.
        Assert.False(Offered(s.canon) || Offered(s.block));
        Walk(3);
        Assert.True(sold == null);
        Assert.Equal(220, ResourceManager.GetResourceVal());
        Assert.Equal(1, t.audio.playCount);
        Assert.False(panels[2].activeSelf);
        Assert.True(pointer.activeSelf);
        Walk(4);
        Assert.False(pointer.activeSelf);
        Assert.True(s.towerButtons.isOn);
        Assert.Equal(new[] { true, false, false }, s.towerButtons.towerButtons.Take(3).Select(b => b.rootObj.activeSelf));
        Walk(5);
        Assert.Equal(200, ResourceManager.GetResourceVal());
        Assert.True(s.hud.gameObject.activeSelf);
        Walk(9);
        Assert.True(s.ui.GetTutorialMode());
        Walk(10);
        Assert.True(s.spawn.waves[0].cleared);
        Assert.False(s.hud.goBtnSpawn.activeSelf);
        Assert.True(s.cameraControl.enabled);
        Walk(12);
        Assert.NotEqual(new Vector3(0, 10, -5), s.mainCamera.transform.position);
        Walk(14);
        Assert.False(s.cameraControl.enabled);
        // Step 14 must not advance during 0.9 seconds, and by then the camera must be back at (0,
        // 10, -5) after the moves of steps 10 to 12.
        Host.Run(0.9f);
        Assert.Equal(14, t.iCurStep);
        Assert.Equal(new Vector3(0, 10, -5), s.mainCamera.transform.position);
        Assert.True(Offered(s.block));
        Walk(16);
        Assert.False(Offered(s.arrow) || Offered(s.block));
        Assert.True(Offered(s.canon));
        Walk(Last);
        Assert.True(Offered(s.arrow) && Offered(s.block));
        Assert.False(Offered(s.spider));
        // Counts every built tower named TowerBlock anywhere in the scene.
        Assert.Equal(4, Object.FindObjectsOfType(typeof(UnitTower)).Cast<UnitTower>().Count(u => u.unitName == "TowerBlock" && u.built));
        Assert.True(s.cameraControl.enabled && s.ui.enabled && s.hud.goBtnSpawn.activeSelf);
        Assert.True(s.ui.GetTutorialMode());
        // Pressing Next on the last panel is what leaves tutorial mode.
        Click(panels[Last], "Next");
        Assert.False(s.ui.GetTutorialMode());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkipUnlocksTheTowersAndJumpsToTheLastStep()
    {
        // Werewolf is enabled for the player before play, yet it stays unoffered until Skip.
        Play(l => LANROREX_SavedVariables.EnableTowerCurPlayer("TowerWerewolfV1"));
        Assert.False(Offered(s.spider));
        Click(panels[0], "Skip");
        Assert.True(Offered(s.arrow) && Offered(s.canon) && Offered(s.block) && Offered(s.spider));
        Assert.False(panels[0].activeSelf);
        Assert.True(panels[Last].activeSelf);
        Assert.True(s.cameraControl.enabled && s.ui.enabled && s.hud.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ARestoredSavedStateSkipsTheTutorial()
    {
        // Loads the current level's saved state during setup; the tutorial's first panel must not
        // appear.
        Play(l => { LANROREX_GameStateRecorder.Init(); LANROREX_GameStateRecorder.LoadFromSavedLevel(LANROREX_SavedVariables.GetCurLevel()); });
        Host.Run(1);
        Assert.False(panels[0].activeSelf);
        Assert.True(s.hud.gameObject.activeSelf && s.cameraControl.enabled);
        Assert.True(Offered(s.canon) && Offered(s.block));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheCameraLessonsCountOnlyTheirOwnMove()
    {
        Play();
        Walk(10);
        // At step 10 only drags count, so wheel turns must leave the step unchanged; the loop at
        // 187 checks the reverse for step 11.
        for (int i = 0; i < 4; i++) LevelScene.Wheel(i % 2 == 0 ? 1 : -1);
        Assert.Equal(10, t.iCurStep);
        Walk(11);
        for (int i = 0; i < 4; i++) LevelScene.Drag(i % 2 == 0 ? 600 : -600);
        Assert.Equal(11, t.iCurStep);
        Walk(12);
    }

    [Fact]
    public void ReleasingFastBuildBeforeTheThirdTowerIsDoneEndsTheTutorialAtOnce()
    {
        // A one-second build time keeps the towers under construction when the button is released.
        Play(l => l.block.buildDuration = 1);
        Walk(21);
        Finger(0);
        Input.SetTouches();
        // The first tap alone moves the tutorial from step 21 to 22.
        RunUntil(() => t.iCurStep == 22);
        for (int k = 1; k <= 3; k++) Finger(k);
        Input.SetTouches();
        s.fastBuild.OnBtnRelease();
        // Releasing fast build early must take the tutorial straight to the last step, out of
        // tutorial mode.
        RunUntil(() => t.iCurStep == Last);
        Assert.False(s.ui.GetTutorialMode());
        Assert.Empty(Host.Errors);
    }
}
