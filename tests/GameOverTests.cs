/*
 * Plays a level built in code through the game's own menus and checks what the game-over menu and
 * the pause menu show, where their buttons lead, and what the saved profile holds afterwards. Each
 * test builds its level with Level or OneWave and drives it with Spawn, Click and frame stepping.
 * It then checks the UI, the static managers and EncryptedPlayerPrefs. A second group of tests
 * calls LANROREX_SavedVariables directly after Select, with no scene loaded. The checkpoint tests
 * share TwoWavesPlayed and Reloaded, and they track the reload by comparing LevelScene.Current
 * with the earlier instance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    /// <summary>The menus' buttons and sliders and the HUD's pause button, as the level scene wires them.</summary>
    static void Wire(LevelScene l)
    {
        // Every button gets the name that the tests' Click looks up under the menu, and its
        // handler is found by method name on the given target.
        UINGUIGameOverMenu g = l.gameOver; UINGUIPauseMenu p = l.pause;
        // Only the game-over menu has Next, and it is also stored in buttonNextLevel.
        g.buttonNextLevel = MapScene.Button(g.gameObject, "Next", g, "OnNextButton");
        foreach (string b in new[] { "Menu", "Restart", "RestartLastWave" })
        {
            // "RestartLastWave" becomes the handler OnRestartLastWaveButton, and both menus get
            // each of the three buttons.
            MapScene.Button(g.gameObject, b, g, "On" + b + "Button");
            MapScene.Button(p.gameObject, b, p, "On" + b + "Button");
        }
        MapScene.Button(p.gameObject, "Resume", p, "OnResumeButton");
        p.sliderVolumeSFX.onChange.Add(new EventDelegate(p, "OnSFXVolume"));
        p.sliderVolumeMusic.onChange.Add(new EventDelegate(p, "OnMusicVolume"));
        // The HUD's Pause button calls the UINGUI component, not the pause menu, so the tests'
        // Pause goes through the same path as play.
        MapScene.Button(l.hud.gameObject, "Pause", l.ui, "OnPauseButton");
    }

    static LevelScene Level(Action<LevelScene> setup = null)
    {
        // The map scene is registered first, so the Menu and Next buttons have a MenuMap to load.
        MapScene.Register();
        // Wire runs before the caller's setup, so a setup can still replace wired objects. Both
        // run while the scene is built.
        var s = LevelScene.Start(setup: l => { Wire(l); setup?.Invoke(l); });
        // Start returns with the tip message open, and Ok closes it so clicks reach the HUD.
        s.Ok();
        return s;
    }

    /// <summary>
    /// Transform.Find looks only at direct children by name, so the button must be a child of the
    /// menu's own object, as Wire makes it.
    /// </summary>
    static void Click(MonoBehaviour menu, string button) => UICamera.Click(menu.transform.Find(button).gameObject);
    static void Pause(LevelScene s) => Click(s.hud, "Pause");

    /// <summary>A level of one wave of n creeps that a strong tower kills, or that leak when spared.</summary>
    static LevelScene OneWave(int n, bool kill = true, Action<LevelScene> setup = null) => Level(l =>
    {
        // A zone-damage tower at 100 damage kills every creep of the 10 HP type set in
        // LevelScene.Creep. With kill false, no tower exists and all n creeps reach the end.
        if (kill) { UnitTower t = l.Preplace(l.arrow, new Vector3(0, 0, 2)); t.bZoneDamage = true; t.damageMin = t.damageMax = 100; }
        // The scene's default waves are replaced by one wave of score 10 with n creeps 0.1 s
        // apart.
        l.spawn.waves = new[] { LevelScene.Wave(10, l.Sub(l.creep, n, 0.1f)) };
        // The caller's setup runs last, so it can overwrite these waves, as
        // GameOverWaitsForTheOpenMessage does with a boss wave.
        setup?.Invoke(l);
    });

    /// <summary>
    /// The 2.5 s run gives the wave time to start spawning before the test goes on.
    /// </summary>
    static void Spawn(LevelScene s) { UICamera.Click(s.hud.goBtnSpawn); Host.Run(2.5f); }

    /// <summary>
    /// This reads the current player's data afresh on each use.
    /// </summary>
    static SavedPlayer Profile => LANROREX_SavedVariables.GetCurPlayerDatas();

    [Fact]
    public void WinShowsVictoryStarsKillsAndSavesTheProfile()
    {
        var s = OneWave(40);
        UINGUIGameOverMenu g = s.gameOver;
        Spawn(s);
        // Fast-forward shortens the wait for the 40 creeps.
        UICamera.Click(s.ffButton);
        RunUntil(() => GameControl.gameState == _GameState.Ended);
        // At 0.2 s after the end the menu is still hidden, and by 0.3 s it shows, which fixes its
        // delay to that window.
        Host.Run(0.2f);
        Assert.False(g.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.True(g.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Victory", g.lbOutcome.text);
        Assert.Equal("Continue", g.lblBtnMenu.text);
        Assert.Equal("Win", AudioManager.currentMusic);
        // The expected total is 200. Its first term matches 40 creeps at the score of 2 that
        // LevelScene.Creep gives each.
        Assert.Equal(40 * 2 + 10 * 2 + 20 * 5, ScoreManager.GetPlayerScore());
        // The score label starts at "0" and is counted up later. It reads "40" once the sequence
        // ends.
        Assert.Equal("0", g.lbScoreVal.text);
        Host.Run(1.5f);
        // Stars appear one at a time: none at 1.5 s after the menu shows, the first 0.1 s later,
        // and all three by 0.6 s after that. Each one plays acStar once.
        Assert.Equal(new[] { false, false, false }, g.tgoStars.Select(t => t.activeSelf));
        Host.Run(0.1f);
        Assert.Equal(new[] { true, false, false }, g.tgoStars.Select(t => t.activeSelf));
        Host.Run(0.6f);
        Assert.All(g.tgoStars, t => Assert.True(t.activeSelf));
        Assert.Equal(3, g.acStar.playCount);
        Host.Run(0.5f);
        Assert.Equal("40", g.lbScoreVal.text);
        // acStartPop plays 20 times while the score label counts up.
        Assert.Equal(20, g.acStartPop.playCount);
        SavedLevel lvl = Profile.tSavedLevels[0];
        // A three-star win stores score 3, unlocks big-wave mode for the level, adds 3 to the
        // player's star total and moves the current level to 1.
        Assert.True(lvl.iScore == 3 && lvl.bIsBigWaveModeUnlocked && Profile.iNbStars == 3 && Profile.iCurLevel == 1);
        Assert.True(Profile.tSavedLevels[1].bIsUnlocked);
        // Both checks read the values back from encrypted preferences, so the win is written to
        // storage, not only held in memory.
        Assert.Equal(3, EncryptedPlayerPrefs.GetInt("Player_0_iNbStars"));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("Player_0_level_1_1_bIsUnlocked"));

        Click(g, "Menu");
        // Leaving through Menu clears the recorder's wave id to -1 at once, before the map loads.
        Assert.Equal(-1, LANROREX_GameStateRecorder.GetWaveId());
        RunUntil(() => Application.loadedLevelName == "MenuMap");
        Host.Frames(2);
        AI_CameraMap cam = UnityEngine.Object.FindObjectOfType<AI_CameraMap>();
        // The map camera's black transition object starts at one z position and moves to another
        // within three seconds.
        Assert.Equal(-6.24f, cam.trsfBlackTrans.position.z, 3);
        Host.Run(3);
        Assert.Equal(1.26f, cam.trsfBlackTrans.position.z, 3);
        // The first castle on the map shows all three stars that were earned.
        Assert.All(GameObject.Find("Castle0").GetComponent<AI_CastleMenu>().tgoStars, t => Assert.True(t.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LossShowsGameOverAndRecordsNothing()
    {
        // With one life, the single spared creep ends the game in a loss.
        var s = OneWave(1, false, l => l.control.playerLife = 1);
        Spawn(s);
        RunUntil(() => s.gameOver.gameObject.activeSelf);
        Assert.Equal("Game over", s.gameOver.lbOutcome.text);
        Assert.Equal("Menu", s.gameOver.lblBtnMenu.text);
        Assert.Equal("Loose", AudioManager.currentMusic);
        Assert.Equal(0, ScoreManager.GetPlayerScore());
        Host.Run(2.5f);
        // After a loss the score label stays at "0" and no count-up sound plays, even after 2.5 s.
        Assert.True(s.gameOver.lbScoreVal.text == "0" && s.gameOver.acStartPop.playCount == 0);
        Assert.DoesNotContain(s.gameOver.tgoStars, t => t.activeSelf);
        // A loss writes no score, adds no stars and unlocks no level.
        Assert.True(Profile.tSavedLevels[0].iScore == 0 && Profile.iNbStars == 0 && !Profile.tSavedLevels[1].bIsUnlocked);
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("Player_0_level_0_0_iScore"));
        Pause(s);
        // Once the game-over menu shows, the HUD's Pause button no longer opens the pause menu.
        Assert.False(s.pause.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Each case picks the open menu and a button, then names the scene it must reach and the music
    /// it must leave. A null music skips that check.
    /// </summary>
    [Theory]
    [InlineData(false, "Next", "MenuMap", "")]
    [InlineData(false, "Menu", "MenuMap", "")]
    [InlineData(false, "Restart", "Level1", "")]
    [InlineData(false, "RestartLastWave", "Level1", "Loose")]
    [InlineData(true, "Menu", "MenuMap", "")]
    [InlineData(true, "Restart", "Level1", null)]
    [InlineData(true, "RestartLastWave", "Level1", "Wave")]
    public void MenuButtonsReachTheirScene(bool pause, string button, string scene, string music)
    {
        var s = OneWave(1, false, l => l.control.playerLife = 1);
        Spawn(s);
        // With pause true the click happens mid-game from the pause menu. Otherwise the test waits
        // until the game-over menu shows.
        if (pause) Pause(s);
        else RunUntil(() => s.gameOver.gameObject.activeSelf);
        Click(pause ? s.pause : s.gameOver, button);
        // Every button puts time back to normal speed before the next scene loads.
        Assert.Equal(1, Time.timeScale);
        if (music != null) Assert.Equal(music, AudioManager.currentMusic);
        // RestartLastWave flags a saved state to load. Next leaves the recorder's wave id at 0,
        // and every other button resets it to -1.
        if (button == "RestartLastWave") Assert.True(LANROREX_GameStateRecorder.HasToLoadSavedState());
        else Assert.Equal(button == "Next" ? 0 : -1, LANROREX_GameStateRecorder.GetWaveId());
        // A restart loads "Level1" again under the same name, so reaching it is known only when a
        // new LevelScene replaces s.
        RunUntil(() => Application.loadedLevelName == scene && (scene == "MenuMap" || LevelScene.Current != s));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseStopsTimeAndResumeKeepsTheSpeed()
    {
        var s = Level();
        // Fast-forward first, so the speed restored after Resume can be told apart from normal
        // speed: it is 2.
        UICamera.Click(s.ffButton);
        UICamera.Click(s.previewButton);
        Assert.True(s.preview.sprtWaveInfosBg.gameObject.activeSelf);
        Pause(s);
        Assert.Equal(0, Time.timeScale);
        Assert.True(s.pause.gameObject.activeSelf && UINGUI.IsPaused());
        // Pausing hides the open wave-preview infos.
        Assert.False(s.preview.sprtWaveInfosBg.gameObject.activeSelf);
        Host.Run(1);
        Click(s.pause, "Resume");
        Assert.Equal(2, Time.timeScale);
        Assert.False(s.pause.gameObject.activeSelf);
        // UINGUI.IsPaused clears one frame after Resume, not at the click.
        Host.Frames(1);
        Assert.False(UINGUI.IsPaused());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void VolumeSlidersShowAndSetTheVolumes()
    {
        var s = Level();
        AudioManager.SetSFXVolume(0.3f);
        AudioManager.SetMusicVolume(0.6f);
        Pause(s);
        // When the pause menu opens, its sliders show the volumes set beforehand.
        Assert.Equal(0.3f, s.pause.sliderVolumeSFX.value);
        Assert.Equal(0.6f, s.pause.sliderVolumeMusic.value);
        // Setting a slider value fires its onChange, which Wire links to the menu's volume
        // handlers.
        s.pause.sliderVolumeSFX.value = 0.25f;
        s.pause.sliderVolumeMusic.value = 0.5f;
        Assert.Equal(0.25f, AudioManager.GetSFXVolume());
        Assert.Equal(0.5f, AudioManager.GetMusicVolume());
    }

    /// <summary>
    /// Ten leaked creeps leave two stars and eleven leave one. The same count is saved as the
    /// level's score.
    /// </summary>
    [Theory]
    [InlineData(10, 2)]
    [InlineData(11, 1)]
    public void StarsFollowTheLifeLeft(int leaks, int stars)
    {
        var s = OneWave(leaks, false);
        Spawn(s);
        RunUntil(() => s.gameOver.gameObject.activeSelf);
        Host.Run(2.5f);
        Assert.Equal(stars, s.gameOver.tgoStars.Count(t => t.activeSelf));
        Assert.Equal(stars, Profile.tSavedLevels[0].iScore);
    }

    /// <summary>Three waves (or as many as given) of two creeps the towers kill and one that leaks; plays waves 1 and 2 (to their end).</summary>
    static LevelScene TwoWavesPlayed(int waves = 3)
    {
        var s = Level(l =>
        {
            l.Preplace(l.arrow, new Vector3(0, 0, 2)); l.Preplace(l.canon, new Vector3(2, 0, 2));
            // Each wave holds two normal creeps that the towers kill and one creep with 1000 HP
            // that leaks. After two waves the player has lost two lives.
            l.spawn.waves = Enumerable.Range(0, waves).Select(i => { SubWave tough = l.Sub(l.creep, 1); tough.overrideHP = 1000; return LevelScene.Wave(10, l.Sub(l.creep, 2), tough); }).ToArray();
        });
        // The test waits for each wave's cleared flag before spawning the next, so both waves end
        // before it returns.
        for (int w = 0; w < 2; w++) { Spawn(s); RunUntil(() => s.spawn.waves[w].cleared); }
        return s;
    }

    /// <summary>The level loaded after old, once its HUD shows.</summary>
    static LevelScene Reloaded(LevelScene old)
    {
        // This is the same readiness test as LevelScene.Start: a new scene, at least one second
        // since load, and the UI enabled.
        RunUntil(() => LevelScene.Current != old && Time.timeSinceLevelLoad >= 1 && LevelScene.Current.ui.enabled);
        return LevelScene.Current;
    }

    /// <summary>
    /// Only built towers count, sorted by x, so the arrow at x 0 comes before the canon at x 2.
    /// </summary>
    static UnitTower[] Towers => UnityEngine.Object.FindObjectsOfType(typeof(UnitTower)).Cast<UnitTower>().Where(t => t.built).OrderBy(t => t.transform.position.x).ToArray();

    [Fact]
    public void RestartAtTheLastWaveRestoresTowersMoneyWaveAndLife()
    {
        var s = TwoWavesPlayed();
        Assert.Equal(220, ResourceManager.GetResourceVal());
        // Life is 18 after the two leaks, but the checkpoint holds 19, the life before the second
        // wave's leak.
        Assert.Equal(18, GameControl.GetPlayerLife());
        SavedLevel lvl = Profile.tSavedLevels[0];
        // The saved money of 270 is 210 plus the costs 20 and 40 of the two preplaced towers that
        // LevelScene.Tower sets.
        Assert.True(lvl.iWave == 1 && lvl.iMoney == 210 + 20 + 40 && lvl.iLife == 19);
        Assert.Equal(270, EncryptedPlayerPrefs.GetInt("Player_0_level_0_0_iMoney"));
        Pause(s);
        Click(s.pause, "RestartLastWave");
        // The towers are rebuilt before the HUD shows, while money still holds the mode's starting
        // 200.
        RunUntil(() => LevelScene.Current != s && Towers.Length == 2);
        Assert.Equal(new[] { "TowerArrow", "TowerCanon" }, Towers.Select(t => t.unitName));
        Assert.Equal(new Vector3(2, 0, 2), Towers[1].transform.position);
        Assert.Equal(200, ResourceManager.GetResourceVal());
        s = Reloaded(s);
        // Once the level is ready, the restored money is 210, because the rebuilt towers' costs
        // come out of the saved 270.
        Assert.Equal(210, ResourceManager.GetResourceVal());
        Assert.Equal(19, GameControl.GetPlayerLife());
        Assert.Equal("Wave 2/3", s.hud.lbWave.text);
        Assert.Equal("19", s.hud.lbLife.text);
        s.Ok();
        Spawn(s);
        // After Spawn the current wave id is 2, so play resumes at the saved wave, not at the
        // first.
        Assert.Equal(2, SpawnManager.GetCurrentWaveID());
        Assert.Empty(Host.Errors);
    }

    /// <summary>From the map after the pause menu's Menu, or after a won level's Next (which keeps the recorder).</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PlayAtTheSavedWaveFromTheMap(bool won)
    {
        // The won case uses only two waves, so clearing them ends the level and opens the
        // game-over menu.
        var s = TwoWavesPlayed(won ? 2 : 3);
        if (won) { RunUntil(() => s.gameOver.gameObject.activeSelf); Click(s.gameOver, "Next"); }
        else { Pause(s); Click(s.pause, "Menu"); }
        RunUntil(() => Application.loadedLevelName == "MenuMap");
        Host.Frames(3);
        GUI_MAP map = UnityEngine.Object.FindObjectOfType<GUI_MAP>();
        // Clicks are ignored during the map camera's intro, so the test waits for it to end.
        RunUntil(() => !map.scrptCameraMap.bIntro);
        // The castle is clicked at its screen position as seen by the map camera, with a press and
        // release a frame apart.
        Vector3 castle = map.camMenu.WorldToScreenPoint(GameObject.Find("Castle0").transform.position);
        Input.PressMouse(0, castle);
        Host.Frames(1);
        Input.ReleaseMouse(0, castle);
        Host.Frames(2);
        Assert.Equal("Play wave 2", map.scrptLvlInfos.lblPlayWave.text);
        UICamera.Click(map.scrptLvlInfos.goBtnPlayWave);
        s = Reloaded(s);
        // Playing the saved wave from the map places no towers and gives back the whole saved 270
        // as money, unlike a restart from the pause menu.
        Assert.Empty(Towers);
        Assert.Equal(270, ResourceManager.GetResourceVal());
        Assert.Equal(19, GameControl.GetPlayerLife());
        Assert.Equal(won ? "Wave 2/2" : "Wave 2/3", s.hud.lbWave.text);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Before any wave of this run, after a run whose wave was launched and then restarted.</summary>
    [Fact]
    public void RestartAtTheLastWaveBeforeAnyWaveIsAPlainRestart()
    {
        var s = Level(l => l.Preplace(l.arrow, new Vector3(0, 0, 2)));
        Spawn(s);
        Pause(s);
        Click(s.pause, "Restart");
        s = Reloaded(s);
        s.Ok();
        Pause(s);
        Click(s.pause, "RestartLastWave");
        // The earlier run was restarted before any wave of this run, so no saved state is flagged.
        Assert.False(LANROREX_GameStateRecorder.HasToLoadSavedState());
        Reloaded(s);
        // Only the preplaced tower exists, money is the starting 200 and the wave id is 0, so the
        // restart behaves like a plain one.
        Assert.Single(Towers);
        Assert.Equal(200, ResourceManager.GetResourceVal());
        Assert.Equal(0, SpawnManager.GetCurrentWaveID());
    }

    /// <summary>Profile 0 on level 0 in the given mode, as the map leaves it.</summary>
    static SavedLevel Select(string mode, int level = 0)
    {
        // This builds the game data without a level scene, then creates and selects profile 0 with
        // a clean save.
        Host.Build(() => Scenes.Datas());
        LANROREX_SavedVariables.Init();
        LANROREX_SavedVariables.CreatePlayer(0);
        SavedLevel lvl = LANROREX_SavedVariables.SelectPlayer(0).tSavedLevels[level];
        LANROREX_SavedVariables.SetCurLevel(lvl);
        EncryptedPlayerPrefs.SetString("mode", mode);
        return lvl;
    }

    [Fact]
    public void SaveWaveKeepsTheFurthestNormalCheckpoint()
    {
        SavedLevel lvl = Select("normal");
        Func<int, int, int, string> save = (money, wave, life) =>
        {
            LANROREX_SavedVariables.SaveWave(money, wave, life);
            return lvl.iMoney + "/" + lvl.iWave + "/" + lvl.iLife;
        };
        // Traced: wave 0 is not recorded. Wave 2 is recorded, and a lower wave is ignored. At the
        // same wave, more money alone changes nothing, while more life (12 over 10) replaces the
        // checkpoint. A higher wave replaces it even with less life.
        Assert.Equal("0/0/0", save(100, 0, 20));
        Assert.Equal("100/2/10", save(100, 2, 10));
        Assert.Equal("100/2/10", save(150, 1, 20));
        Assert.Equal("100/2/10", save(150, 2, 10));
        Assert.Equal("160/2/12", save(160, 2, 12));
        Assert.Equal("170/3/1", save(170, 3, 1));
        // In big-wave mode SaveWave changes neither the level nor the stored preferences.
        EncryptedPlayerPrefs.SetString("mode", "big_wave");
        Assert.Equal("170/3/1", save(300, 5, 20));
        Assert.Equal(3, EncryptedPlayerPrefs.GetInt("Player_0_level_0_0_iWave"));
        Assert.Equal(170, EncryptedPlayerPrefs.GetInt("Player_0_level_0_0_iMoney"));
    }

    [Fact]
    public void SaveScoreRecordsBetterScoresAndUnlocks()
    {
        SavedLevel lvl = Select("normal");
        SavedPlayer p = Profile;
        LANROREX_SavedVariables.SaveScore(1);
        // Even one star unlocks the next level and moves the current level to 1, but big-wave mode
        // stays locked.
        Assert.True(lvl.iScore == 1 && p.iNbStars == 1 && !lvl.bIsBigWaveModeUnlocked);
        Assert.True(p.tSavedLevels[1].bIsUnlocked && p.iCurLevel == 1 && p.iLevelHasToShownStarsIndice == 0);
        LANROREX_SavedVariables.SaveScore(1);
        // Repeating a score or passing -1 leaves the star total at 1.
        LANROREX_SavedVariables.SaveScore(-1);
        Assert.Equal(1, p.iNbStars);
        LANROREX_SavedVariables.SaveScore(3);
        // Raising the score from 1 to 3 raises the total to 3, so the total counts only the gain,
        // and three stars unlock big-wave mode.
        Assert.True(lvl.iScore == 3 && p.iNbStars == 3 && lvl.bIsBigWaveModeUnlocked && p.iCurLevel == 1);
        EncryptedPlayerPrefs.SetString("mode", "big_wave");
        LANROREX_SavedVariables.SaveScore(2);
        // The big-wave score is kept apart from the normal score and its 2 stars add to the total
        // (3 + 2 = 5). It does not unlock level 2.
        Assert.True(lvl.iScore == 3 && lvl.iScoreBigWave == 2 && p.iNbStars == 5 && !p.tSavedLevels[2].bIsUnlocked);
        Assert.Equal(5, EncryptedPlayerPrefs.GetInt("Player_0_iNbStars"));
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("Player_0_level_0_0_iScore_big_wave"));
        LANROREX_SavedVariables.SetCurLevel(p.tSavedLevels[4]);
        EncryptedPlayerPrefs.SetString("mode", "normal");
        LANROREX_SavedVariables.SaveScore(2);
        // Scoring on level 4 adds its 2 stars (total 7) but leaves the current level at 1.
        Assert.True(p.tSavedLevels[4].iScore == 2 && p.iNbStars == 7 && p.iCurLevel == 1);
    }

    [Fact]
    public void GameOverWaitsForTheOpenMessage()
    {
        // The boss wave replaces OneWave's creeps while its killing tower stays.
        var s = OneWave(1, true, l => l.spawn.waves = new[] { LevelScene.Wave(10, l.Sub(l.boss, 1)) });
        Spawn(s);
        RunUntil(() => GameControl.gameState == _GameState.Ended);
        Host.Run(2);
        // When the game ends, the open message with an image holds back the game-over menu for at
        // least two seconds.
        Assert.True(s.messages.goMessageOKImage.activeInHierarchy);
        Assert.False(s.gameOver.gameObject.activeSelf);
        s.Ok();
        // Once the message is closed, the menu shows between 0.45 and 0.55 s later.
        Host.Run(0.45f);
        Assert.False(s.gameOver.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.Equal("Victory", s.gameOver.lbOutcome.text);
        Assert.Empty(Host.Errors);
    }
}
