/*
 * Tests the menu map against saved player profiles. Each test writes a profile, restarts the host,
 * loads "MenuMap" and then drives it with mouse clicks, drags, button presses and elapsed time.
 * Profile writes level unlocks and any edits to player 0 and serializes them. NewStart then clears
 * the host so the next load reads only what was saved. After the map loads, Arrive keeps a
 * reference to the GUI_MAP, and the other helpers act through its cameras and buttons.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests : GameTest
{
    GUI_MAP map;

    /// <summary>A profile an earlier run saved, levels 0..open unlocked and seen; then a new start.</summary>
    static void Profile(int open, Action<SavedPlayer> edit = null)
    {
        // Player data is written from a bare host built with only the shared data, before the map
        // scene is registered.
        Host.Build(() => Scenes.Datas());
        LANROREX_SavedVariables.Init();
        LANROREX_SavedVariables.CreatePlayer(0);
        SavedPlayer p = LANROREX_SavedVariables.GetSavedPlayer(0);
        // Setting the "prev" unlock flag along with the unlock flag marks these levels as already
        // seen, so the map does not play a reveal for them.
        for (int i = 0; i <= open; i++) p.tSavedLevels[i].bIsUnlocked = p.tSavedLevels[i].bPrevIsUnlocked = true;
        edit?.Invoke(p);
        p.Serialize();
        NewStart();
    }

    static void NewStart()
    {
        Host.Shutdown();
        Restart();
        MapScene.Register();
    }

    void Arrive()
    {
        Application.LoadLevel("MenuMap");
        // Three frames let the scene's start-up code run before the map is looked up.
        Host.Frames(3);
        map = Object.FindObjectOfType<GUI_MAP>();
    }

    void Open(int open, Action<SavedPlayer> edit = null) { Profile(open, edit); Arrive(); }

    static AI_CastleMenu Castle(int i) => Go("Castle" + i).GetComponent<AI_CastleMenu>();
    static GameObject Go(string name) => GameObject.Find(name);
    static bool Tracked(string name) => UnityAnalytics.events.Any(e => e.Key == name);
    bool InfosShown => map.scrptGUILvlInfos.gameObject.activeSelf;
    static bool LoadingShown => LANROREX_Loading.instance.goPanel.activeSelf;

    void Click(Vector3 screen)
    {
        Input.PressMouse(0, screen);
        // Release comes one frame after press. Two more frames let the pick and the window open.
        Host.Frames(1);
        Input.ReleaseMouse(0, screen);
        Host.Frames(2);
    }

    void Pick(int castle) => Click(map.camMenu.WorldToScreenPoint(Castle(castle).transform.position));

    void Drag(float dx)
    {
        var p = new Vector3(640, 300, 0);
        Input.PressMouse(0, p);
        // The pointer moves dx / 10 per frame for 10 frames, then holds for an 11th. For dx = 300
        // that is 30 px a frame, ending 300 px from the start.
        for (int i = 1; i <= 11; i++) { Host.Frames(1); Input.mousePosition = p + new Vector3(dx * Math.Min(i, 10) / 10, 0, 0); }
        Input.ReleaseMouse(0, Input.mousePosition);
        Host.Frames(1);
    }

    [Fact]
    public void ArrivalFromTheMainMenu()
    {
        // Seven saved stars should show in the star label on arrival.
        Profile(1, p => p.iNbStars = 7);
        Application.LoadLevel("First");
        RunUntil(() => Application.loadedLevelName == "Menu");
        Host.Run(2);
        // AnimationEnd is called directly to finish the menu camera's move into the map.
        Object.FindObjectOfType<AI_CameraMenu>().AnimationEnd();
        Host.Frames(2);
        map = Object.FindObjectOfType<GUI_MAP>();
        Assert.Equal("7", map.lblStars.text);
        Assert.True(map.goStarBust.activeSelf && LANROREX_MenuMusic.instance.acMenuMusic.isPlaying && Tracked("Reach_Menu_Map"));
        Assert.False(LoadingShown);
        Host.Run(0.4f);
        // The panel is still hidden at 0.4 s and shown by 0.6 s.
        Assert.False(map.goPanel.activeSelf);
        Host.Run(0.2f);
        Assert.True(map.goPanel.activeSelf);
        Host.Run(2.5f);
        Assert.False(map.scrptCameraMap.scrptSphere.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CameraStartsAtTheCurrentLevelAndDragsWithinLimits()
    {
        Open(2);
        AI_CameraMap cam = map.scrptCameraMap;
        Transform target = cam.trsfCamTarget2;
        // With levels up to 2 open, the camera starts at castle 2's z of 5. The black slab sits
        // 3.76 beyond it, at 8.76.
        Assert.Equal(5f, cam.transform.position.z, 3);
        Assert.Equal(8.76f, cam.trsfBlackTrans.position.z, 3);
        Drag(300);
        float z = target.position.z;
        Assert.InRange(z, -9f, 4f);
        Host.Run(1);
        // The target keeps sliding for a second after release, so momentum carries past the
        // released position.
        Assert.True(target.position.z < z - 0.2f);
        Assert.False(InfosShown);
        Drag(3000);
        // Large drags clamp to castle 0 at -10 in one direction and to the last unlocked castle at
        // 5 in the other.
        Assert.Equal(-10f, target.position.z, 3);
        Drag(-6000);
        Host.Run(1);
        Assert.Equal(5f, target.position.z, 3);
        Assert.Equal(0f, target.position.x, 3);
    }

    [Fact]
    public void NewlyUnlockedLevelIsRevealed()
    {
        Open(1, p => { p.tSavedLevels[2].bIsUnlocked = true; p.iLevelHasToShownStarsIndice = 1; });
        AI_CameraMap cam = map.scrptCameraMap;
        // The camera starts at castle 1 (-2.5), with the slab 3.76 beyond it at 1.26. The stored
        // reveal index is reset to -1 as soon as the map reads it.
        Assert.Equal(-2.5f, cam.transform.position.z, 3);
        Assert.Equal(1.26f, cam.trsfBlackTrans.position.z, 3);
        Assert.Equal(-1, EncryptedPlayerPrefs.GetInt("Player_0_iLevelHasToShownStarsIndice"));
        Vector3 before = cam.trsfCamTarget2.position;
        Drag(-300);
        // Dragging is ignored while the reveal runs.
        Assert.Equal(before, cam.trsfCamTarget2.position);
        Host.Run(2.2f);
        Assert.Equal(1.26f, cam.trsfBlackTrans.position.z, 3);
        Host.Run(0.5f);
        // Between 2.2 s and 2.7 s the slab moves to 8.76, uncovering castle 2. Drags work again
        // afterwards.
        Assert.Equal(8.76f, cam.trsfBlackTrans.position.z, 3);
        Drag(-300);
        Assert.True(cam.trsfCamTarget2.position.z > -2f);
    }

    [Fact]
    public void CastlesShowStarsOpenDoorsAndSaveWhatWasSeen()
    {
        // Castle 0's score already equals its previous score, so its stars show at once. Castle
        // 1's score of 2 is new, so its stars are animated in.
        Open(1, p => { p.tSavedLevels[0].iScore = p.tSavedLevels[0].iPrevScore = 3; p.tSavedLevels[1].iScore = 2; p.tSavedLevels[1].iScoreBigWave = 1; p.tSavedLevels[2].bIsUnlocked = true; });
        AI_CastleMenu c0 = Castle(0), c1 = Castle(1);
        Assert.All(c0.tgoStars, s => Assert.True(s.activeSelf));
        Assert.DoesNotContain(c1.tgoStars, s => s.activeSelf);
        // The newly seen score and unlock are saved right away, before their animations finish.
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("Player_0_level_1_1_iPrevScore"));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("Player_0_level_2_2_bPrevIsUnlocked"));
        Host.Frames(1);
        Assert.True(c1.aniDoor.isPlaying);
        Assert.False(Castle(2).aniDoor.isPlaying || Castle(3).aniDoor.isPlaying);
        Host.Run(1.3f);
        // Stars appear over time: the first star and the first big-wave star by 1.3 s, and the
        // second star by 1.5 s. Castle 2's door opens by 2.1 s.
        Assert.True(c1.tgoStars[0].activeSelf && c1.tgoStarsBigWave[0].activeSelf);
        Assert.False(c1.tgoStars[1].activeSelf);
        Host.Run(0.2f);
        Assert.True(c1.tgoStars[1].activeSelf);
        Assert.False(c1.tgoStars[2].activeSelf || c1.tgoStarsBigWave[1].activeSelf);
        Host.Run(0.6f);
        Assert.True(Castle(2).aniDoor.isPlaying);
    }

    [Fact]
    public void PickingACastleShowsItsLevelInfos()
    {
        Open(1, p => { SavedLevel l = p.tSavedLevels[1]; l.iScore = l.iPrevScore = 2; l.iScoreBigWave = l.iPrevScoreBigWave = 1; l.iWave = 3; });
        Pick(1);
        GUI_LevelInfos infos = map.scrptLvlInfos;
        Assert.True(InfosShown && map.psSelection.isPlaying);
        // The star sprite widths scale with the score, 54 per star: 2 stars make 108 and 1 star
        // makes 54.
        Assert.Equal(108, infos.sprtStars.width);
        Assert.Equal(54, infos.sprtStarsBigWave.width);
        Assert.Equal("Level 2", infos.lblDescription.text);
        // A saved wave of 3 is offered as "Play wave 4".
        Assert.Equal("Play wave 4", infos.lblPlayWave.text);
        Assert.Same(Castle(1).scrptThumbnails.tTextures[1], infos.txt.mainTexture);
        Assert.False(infos.goLockBigWave.activeSelf);
        Assert.Equal(Castle(1).transform.position, map.psSelection.transform.position);
        Host.Run(2);
        // Two seconds after a pick, the map camera has tilted to 44 degrees.
        Assert.Equal(44f, map.scrptCameraMap.transform.eulerAngles.x, 0);
    }

    [Fact]
    public void LockedCastlesClicksOnTheUIAndStarlessLevelsHoldBack()
    {
        Open(0);
        Assert.True(map.sprtClickHere.gameObject.activeSelf);
        Pick(1);
        // Picking a locked castle opens nothing, but it still hides the "click here" hint.
        Assert.False(InfosShown || map.sprtClickHere.gameObject.activeSelf);
        Transform home = Go("Home").transform;
        Vector3 p = map.camMenu.WorldToScreenPoint(Castle(0).transform.position), corner = home.localPosition;
        // With Home placed over castle 0's screen point, the click lands on the UI and does not
        // pick the castle.
        home.position = GUI_MAP.uiCam.ScreenToWorldPoint(new Vector3(p.x, p.y, 1));
        Click(p);
        Assert.False(InfosShown);
        home.localPosition = corner;
        Click(p);
        GUI_LevelInfos infos = map.scrptLvlInfos;
        Assert.True(InfosShown && infos.goLockBigWave.activeSelf);
        // With no score on level 0, the stars and the play-wave button stay hidden and big wave is
        // locked. The button press that follows does not leave the map.
        Assert.False(infos.sprtStars.gameObject.activeSelf || infos.goBtnPlayWave.activeSelf);
        Host.Run(0.5f);
        UICamera.Click(infos.goBigWaveButton);
        Host.Run(2);
        Assert.Equal("MenuMap", Application.loadedLevelName);
        // A score of 1 on level 1 unlocks big wave there, while level 0 stays locked.
        Open(1, p => p.tSavedLevels[1].iScore = p.tSavedLevels[1].iPrevScore = 1);
        Pick(0);
        Assert.True(InfosShown && map.scrptLvlInfos.goLockBigWave.activeSelf);
        Pick(1);
        Assert.False(map.scrptLvlInfos.goLockBigWave.activeSelf);
        UICamera.Click(map.scrptLvlInfos.goBigWaveButton);
        Assert.Equal("big_wave", EncryptedPlayerPrefs.GetString("mode"));
        RunUntil(() => Application.loadedLevelName == "Level2");
    }

    [Fact]
    public void FreeVersionEndsAtTheFifthLevelAndBuyOpensTheFullVersion()
    {
        Open(4);
        // Castle 4 shows the end-of-free-version window in place of the level infos. Buy opens
        // exactly one URL and closes the window.
        Pick(4);
        Assert.True(map.goEndFreeVersion.activeSelf && !InfosShown);
        map.goEndFreeVersion.GetComponent<GUI_BuyFullversion>().Buy();
        Assert.Equal(new[] { "https://store.example.com/full-version" }, Host.OpenedUrls);
        Assert.False(map.goEndFreeVersion.activeSelf);
    }

    [Fact]
    public void EarlyAccessStopsAtCastleTwoAndSkipCloses()
    {
        Open(4);
        Assert.NotNull(Go("EarlyAccessBanner"));
        // Castle 2 opens the early-access window. After Skip, castle 3 opens its infos as usual.
        Pick(2);
        Assert.True(map.goEarlyAccess.activeSelf && !InfosShown);
        map.goEarlyAccess.GetComponent<GUI_EarlyAccess>().Skip();
        Assert.False(map.goEarlyAccess.activeSelf);
        Pick(3);
        Assert.True(InfosShown);
    }

    void PlayFrom(int castle, string button, string mode, string tracked, Action<SavedPlayer> edit = null)
    {
        Open(castle, edit);
        Pick(castle);
        UICamera.Click(Go(button));
        // While the level loads, Home is disabled and the loading panel is shown. The mode and
        // current level are saved before the scene changes.
        Assert.False(Go("Home").GetComponent<UIButton>().enabled);
        Assert.Same(Castle(castle).scrptLevel, LANROREX_SavedVariables.GetCurLevel());
        Assert.Equal(mode, EncryptedPlayerPrefs.GetString("mode"));
        // An empty tracked name skips the analytics check.
        Assert.True(LoadingShown && (tracked == "" || Tracked(tracked)));
        RunUntil(() => Application.loadedLevelName == "Level" + (castle + 1));
    }

    [Fact]
    public void PlayLoadsTheLevelInNormalMode() => PlayFrom(0, "Play", "normal", "Play");

    [Fact]
    public void PlayBigWaveLoadsTheLevelInBigWaveMode() =>
        PlayFrom(0, "PlayBigWave", "big_wave", "PlayBigWave", p => p.tSavedLevels[0].iScore = p.tSavedLevels[0].iPrevScore = 1);

    [Fact]
    public void PlayAtWaveLoadsTheLevelWithTheCheckpoint()
    {
        PlayFrom(1, "PlayWave", "normal", "", p => p.tSavedLevels[1].iWave = 2);
        // Playing at a wave saves a checkpoint for the level to load, here wave 2.
        Assert.True(LANROREX_GameStateRecorder.HasToLoadSavedState());
        Assert.Equal(2, LANROREX_GameStateRecorder.GetWaveId());
    }

    // Whether the rate popup shows on each of three map visits.
    bool[] RateVisits() => Enumerable.Range(0, 3).Select(i => { Arrive(); return Rate != null; }).ToArray();
    /// <summary>
    /// FindObjectOfType returns only active objects, so null means no rate popup is showing.
    /// </summary>
    static GUI_RateMe Rate => Object.FindObjectOfType<GUI_RateMe>();

    [Fact]
    public void RateYesOpensTheStoreAndNeverAsksAgain()
    {
        Profile(0);
        // The popup first shows on the third visit. After "Yes", it stays away even after a
        // restart.
        Assert.Equal(new[] { false, false, true }, RateVisits());
        Rate.Yes();
        Assert.Equal(new[] { "https://store.example.com/game" }, Host.OpenedUrls);
        Assert.True(Tracked("Show_Rate_Menu") && Tracked("Rate_Menu_Yes"));
        NewStart();
        Assert.DoesNotContain(true, RateVisits());
    }

    [Fact]
    public void RateLaterAsksAgainLaterAndNoNeverAgain()
    {
        Profile(0);
        RateVisits();
        Rate.Later();
        // "Later" starts the count again, so the popup returns on the third visit after it. "No"
        // stops it, and no URL is opened.
        Assert.Equal(new[] { false, false, true }, RateVisits());
        Rate.No();
        Assert.DoesNotContain(true, RateVisits());
        Assert.True(Tracked("Rate_Menu_Later") && Tracked("Rate_Menu_No"));
        Assert.Empty(Host.OpenedUrls);
    }

    [Fact]
    public void FailedShareShowsTheErrorThenTheShareWindowAgain()
    {
        Open(0);
        UICamera.Click(map.goBtnShare);
        Assert.True(map.goShareWindow.activeSelf);
        // The share fails unless nextShareSucceeds is set. The error window replaces the share
        // window, and closing it brings the share window back, with the star count still 0.
        map.ShareFb();
        Assert.True(map.goErrorWindow.activeSelf);
        Assert.False(map.goShareWindow.activeSelf || map.goWait.activeSelf);
        map.HideErrorWindow();
        Assert.True(map.goShareWindow.activeSelf && !map.goErrorWindow.activeSelf);
        Assert.Equal("0", map.lblStars.text);
        Assert.False(map.goStarBust.activeSelf);
    }

    [Fact]
    public void GrantedShareGivesTwelveStarsAndHidesTheButtonForGood()
    {
        Open(0, p => p.iNbStars = 3);
        int before = ResourceManager.GetResourceList()[1].value;
        map.ShowShareWindow();
        // The flag is set before the share so this attempt succeeds.
        LANROREX_FbConnect.nextShareSucceeds = true;
        map.ShareTwitter();
        Assert.True(map.goThanksWindow.activeSelf && !map.goShareWindow.activeSelf);
        // Resource index 1 is "Star". A granted share adds 12, and collecting takes the label from
        // 3 to 15.
        Assert.Equal(before + 12, ResourceManager.GetResourceList()[1].value);
        map.GetStars();
        Assert.Equal("15", map.lblStars.text);
        Assert.False(map.goThanksWindow.activeSelf || map.goBtnShare.activeSelf);
        NewStart();
        Arrive();
        // The stars and the hidden share button are still there after a restart.
        Assert.Equal("15", map.lblStars.text);
        Assert.False(map.goBtnShare.activeSelf);
    }

    [Fact]
    public void MarketAndHomeLoadTheirScenesAndComingBackHidesTheLoading()
    {
        Open(0);
        UICamera.Click(Go("Market"));
        // Home is disabled while the Market loads.
        Assert.False(Go("Home").GetComponent<UIButton>().enabled);
        RunUntil(() => Application.loadedLevelName == "Market");
        LANROREX_Loading.GetInstance().LoadLevel("MenuMap");
        RunUntil(() => (map = Object.FindObjectOfType<GUI_MAP>()) != null && map.goPanel.activeSelf);
        Assert.True(LoadingShown);
        // Returning to the map leaves the loading panel up for about 0.6 s.
        Host.Run(0.6f);
        Assert.False(LoadingShown);
        UICamera.Click(Go("Home"));
        RunUntil(() => Application.loadedLevelName == "Menu");
    }

    [Fact]
    public void PerkButtonOpensThePerkMenu()
    {
        Open(0);
        Host.Frames(2);
        Assert.False(map.scPerkMenu.gameObject.activeSelf);
        UICamera.Click(Go("Perk"));
        // The perk menu is inactive after start-up. The Perk button activates it and sets isOn.
        Assert.True(map.scPerkMenu.gameObject.activeSelf && map.scPerkMenu.isOn);
    }
}
