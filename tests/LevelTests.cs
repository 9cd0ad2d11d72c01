/*
 * Runs the level scene through input and time, checking the HUD, waves, messages, score and game
 * over. LevelScene.Start builds each level, optionally after a setup callback edits its parts. The
 * Go helper also dismisses the opening tip. The other helpers press buttons, click world points,
 * or read widget texts. Waves are driven by clicking the spawn button, running the host until the
 * wave reports cleared, then stepping one more frame before the state is checked.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// The level opens with a tip popup that holds Time.timeScale at 0, as the first test shows. Go
    /// presses Ok on that popup so time runs before the test starts.
    /// </summary>
    static LevelScene Go(Action<LevelScene> setup = null) { var s = LevelScene.Start(setup: setup); s.Ok(); return s; }
    /// <summary>
    /// Labels give their text and any other widget is cast to UISprite for its sprite name. A
    /// widget of another kind throws InvalidCastException, so only labels and sprites may be
    /// passed.
    /// </summary>
    static string[] Texts(System.Collections.Generic.IEnumerable<UIWidget> w) { return w.Select(x => x is UILabel ? ((UILabel)x).text : ((UISprite)x).spriteName).ToArray(); }
    /// <summary>
    /// Returns the first active GuiCoins whose label matches, or null when none does. This lets
    /// tests poll for an overlay that has not yet spawned.
    /// </summary>
    static GuiCoins Coin(string text) { return Object.FindObjectsOfType(typeof(GuiCoins)).Cast<GuiCoins>().FirstOrDefault(c => c.lblText.text == text); }

    void PlayWave(LevelScene s, int id)
    {
        UICamera.Click(s.hud.goBtnSpawn);
        // RunUntil keeps advancing frames until the wave's cleared flag is set.
        RunUntil(() => s.spawn.waves[id].cleared);
        // The extra frame lets what follows a clear land before callers assert, as
        // AWaveIsFoughtToItsEnd does with money, life and the wave label.
        Host.Step(Host.FrameTime);
    }

    static void Click(LevelScene s, Vector3 world)
    {
        // Press and release go through the main camera at the same world point, a frame apart, so
        // the scene sees two separate input events.
        Input.PressMouse(0, s.mainCamera.WorldToScreenPoint(world));
        Host.Step(Host.FrameTime);
        Input.ReleaseMouse(0, s.mainCamera.WorldToScreenPoint(world));
        Host.Step(Host.FrameTime);
    }

    [Fact]
    public void LevelStartsWithItsModeTowersHudAndATip()
    {
        // Enabling SpiderV1 before the scene builds makes it the fourth tower button.
        var s = LevelScene.Start(setup: l => LANROREX_SavedVariables.EnableTowerCurPlayer("SpiderV1"));
        Assert.False(s.spawnBigWave.gameObject.activeSelf || s.bigWaveOnly.activeSelf);
        Assert.Equal(200, ResourceManager.GetResourceVal());
        Assert.Contains(s.platform.towerAvaiList, t => t.ID == 3);
        // Buttons keep the order of the available tower list, with the enabled extra tower last.
        Assert.Equal(new[] { "TowerArrow", "TowerCanon", "TowerBlock", "SpiderV1" }, Texts(s.towerButtons.towerButtons.Select(b => b.spriteIcon)));
        Assert.False(LANROREX_Loading.instance.goPanel.activeSelf);
        Assert.Equal("Menu", AudioManager.currentMusic);
        Assert.True(s.hud.gameObject.activeSelf && s.preview.gameObject.activeSelf && s.messages.goMessageOK.activeInHierarchy);
        Assert.Equal("Tip 2", s.messages.lblMessageOKText.text);
        // The saved tip index is checked as 1 while the text reads "Tip 2".
        Assert.Equal(1, PlayerPrefs.GetInt("Player_0_iCurTip"));
        // The popup pauses the game until it is acknowledged; Ok restores normal speed.
        Assert.Equal(0, Time.timeScale);
        s.Ok();
        Assert.Equal(1, Time.timeScale);
        Assert.False(s.messages.goPanel.activeSelf);
    }

    [Fact]
    public void HudShowsLifeWithItsCapMoneyWaveAndEnergy()
    {
        // These setup values reach the life label as "current/cap", here "12/20".
        var s = Go(l => { l.control.playerLife = 12; l.control.playerLifeCap = 20; });
        Host.Run(1);
        Assert.Equal(new[] { "12/20", "200", "Wave 1/3" }, Texts(new[] { s.hud.lbLife, s.hud.rscItems[0].label, s.hud.lbWave }));
        Assert.True(AbilityManager.GetCurrentEnergy() > 50);
        // The energy label rounds to a whole number with "f0", so an energy of 57.4 reads "57 /
        // 100".
        Assert.Equal(AbilityManager.GetCurrentEnergy().ToString("f0") + " / 100", s.hud.energyItem.label.text);
    }

    [Fact]
    public void AWaveIsFoughtToItsEnd()
    {
        var s = Go(l =>
        {
            // The arrow tower sits beside the path so it can kill the ordinary creeps. The tough
            // unit with 100 HP and a delay of 3 is built to get through.
            l.Preplace(l.arrow, new Vector3(0, 0, 2));
            var tough = l.Sub(l.creep, 1);
            tough.overrideHP = 100; tough.delay = 3;
            l.spawn.waves[0] = LevelScene.Wave(10, l.Sub(l.creep, 2, 1.5f), tough);
        });
        UICamera.Click(s.hud.goBtnSpawn);
        // Pressing spawn shows the black band and hides the spawn button and the preview. The
        // camera jumps to its spawn position.
        Assert.True(s.hud.goBlackBand.activeSelf && !s.hud.goBtnSpawn.activeSelf && !s.preview.panel.activeSelf);
        Assert.Equal(s.cameraControl.trsfCameraSpawnPosition.position, s.mainCamera.transform.position);
        Assert.Equal("Wave", AudioManager.currentMusic);
        Host.Run(0.1f);
        // After 0.1 s only one creep exists, so a wave's units appear over time and not all at
        // once.
        Assert.Single(Object.FindObjectsOfType(typeof(UnitCreep)));
        RunUntil(() => s.spawn.waves[0].cleared);
        Host.Step(Host.FrameTime);
        Assert.Equal(4, Object.FindObjectOfType<AI_CreepDetector>().capsCollider.radius);
        // The expected values are money 200 + 10 = 210, a coin counter that matches it, one life
        // lost to the leaked unit (19), and the wave counter moved to 2 of 3.
        Assert.Equal(new[] { "210", "210", "19", "Wave 2/3" }, Texts(new[] { s.hud.rscItems[0].label, s.coins.lbl, s.hud.lbLife, s.hud.lbWave }));
        Assert.Equal(1, s.end.ps.playCount);
        // Expected score is written as 2 * 2 + 10 = 14.
        Assert.Equal(2 * 2 + 10, ScoreManager.GetPlayerScore());
        // The recorder still reports wave 0 right after the first wave clears.
        Assert.Equal(0, LANROREX_GameStateRecorder.GetWaveId());
        Assert.True(s.hud.goBtnSpawn.activeSelf && s.preview.panel.activeSelf);
        // The preview now describes the next wave, whose first unit uses the slow-land icon.
        Assert.Equal("creep_land_slow", s.preview.unitItems[0].icon.spriteName);
    }

    [Fact]
    public void ABossWaveShowsItsMessageAndTheSpawnButtonReturnsWhenTheBossLeaks()
    {
        // Swapping the two waves puts the boss wave first, so the first spawn triggers the boss
        // message.
        var s = Go(l => l.spawn.waves = new[] { l.spawn.waves[1], l.spawn.waves[0] });
        UICamera.Click(s.hud.goBtnSpawn);
        GUI_BossMessage boss = s.hud.scrptBossMessage;
        Assert.Equal("Fight", AudioManager.currentMusic);
        Assert.Equal("SpiderV1", boss.lblTowerName.text);
        GameObject model = boss.cam.transform.GetChild(0).gameObject;
        Assert.Equal(5, model.layer);
        Host.Run(2.6f);
        // The model is tested with UnityEngine.Object's bool conversion, which turns false once
        // the object is destroyed. After 2.6 s both the message and its model are gone.
        Assert.False(boss.gameObject.activeSelf || model);
        RunUntil(() => s.spawn.waves[0].cleared);
        Host.Step(Host.FrameTime);
        // The boss is not killed, so it leaks and costs one life.
        Assert.Equal(19, GameControl.GetPlayerLife());
        Assert.True(s.hud.goBtnSpawn.activeSelf);
    }

    [Fact]
    public void SpeedButtonsSwitchTimeAndIconsAndTheIntroLiftsSlowMotion()
    {
        var s = Go();
        UICamera.Click(s.ffButton);
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(new[] { "play", "arrow" }, Texts(new[] { s.hud.sprtForward, s.hud.sprtSlow }));
        // A second press of fast-forward and then slow shows that slow motion is 0.2 and that the
        // two icons swap.
        UICamera.Click(s.ffButton);
        UICamera.Click(s.slowButton);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(new[] { "arrow", "play" }, Texts(new[] { s.hud.sprtForward, s.hud.sprtSlow }));
        UICamera.Click(s.hud.goBtnSpawn);
        // Starting a wave forces normal speed during the intro. After 2.2 s the chosen slow speed
        // returns and the camera settles at (0, 10, -5).
        Assert.Equal(1, Time.timeScale);
        Host.Run(2.2f);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(new Vector3(0, 10, -5), s.mainCamera.transform.position);
    }

    [Fact]
    public void WavePreviewShowsTheNextWaveAndItsInfos()
    {
        var s = Go(l =>
        {
            var big = l.Sub(l.boss, 1);
            big.overrideHP = 50;
            // The wave mixes a single creep, a group of 3, a flying group of 4 and a boss with 50
            // HP. The four preview rows follow that order.
            l.spawn.waves[0] = LevelScene.Wave(10, l.Sub(l.creep, 1), l.Sub(l.creep, 3, 0.5f), l.Sub(l.flyer, 4, 0.5f), big);
        });
        var items = s.preview.unitItems;
        Assert.Equal(new[] { "creep_land", "creep_land_group", "creep_air_group", "creep_land_slow" }, Texts(items.Select(i => i.icon)));
        Assert.Equal(new[] { "1", "3", "4", "1" }, Texts(items.Select(i => i.label)));
        // The preview background is sized to 190 for these four rows.
        Assert.Equal(190, s.preview.previewObj.GetComponent<UISprite>().height);
        UICamera.Click(s.previewButton);
        Assert.True(s.preview.sprtWaveInfosBg.gameObject.activeSelf && !s.preview.previewObj.activeSelf);
        var infos = s.preview.unitItemsInfos;
        Assert.Equal(new[] { "HP : 10", "HP : 10", "HP : 10", "HP : 50" }, Texts(infos.Select(i => i.labelHp)));
        // Speeds use NGUI colour markup, where [-] ends the colour.
        Assert.Equal(new[] { "[f59a0b]Fast [-] ", "[f59a0b]Fast [-] ", "[82b130]Super fast[-] ", "[c71414]Slow[-] " }, Texts(infos.Select(i => i.labelSpeed)));
        UICamera.Click(s.hud.goBtnSpawn);
        Assert.False(s.preview.panel.activeSelf || s.preview.sprtWaveInfosBg.gameObject.activeSelf);
    }

    [Fact]
    public void ClickingACreepShowsItsPanelUntilAClickElsewhere()
    {
        var s = Go();
        UICamera.Click(s.hud.goBtnSpawn);
        // Three seconds give the first creep time to spawn and walk onto the path.
        Host.Run(3);
        UnitCreep creep = Object.FindObjectOfType<UnitCreep>();
        // The click aims half a unit above the creep's pivot to hit its body, and the extra step
        // lets the selection panel refresh.
        Click(s, creep.transform.position + Vector3.up * 0.5f);
        Host.Step(Host.FrameTime);
        Assert.True(s.creeps.goPanel.activeSelf);
        Assert.Equal(new[] { "Life : 10/10", "Coins : 5" }, Texts(new[] { s.creeps.lblText, s.creeps.lblTextGain }));
        Assert.Equal(creep.transform.position, s.creeps.trsfIndicator.position);
        // A click on empty ground at (0, 0, -3) closes the panel and hides the indicator.
        Click(s, new Vector3(0, 0, -3));
        Assert.False(s.creeps.goPanel.activeSelf || s.creeps.trsfIndicator.gameObject.activeSelf);
    }

    [Fact]
    public void GainOverlayShowsAtTheCreepForItsTimeAndDamageOverlayIsOff()
    {
        var s = Go(l => l.Preplace(l.arrow, new Vector3(0, 0, 2)));
        UICamera.Click(s.hud.goBtnSpawn);
        GuiCoins coin = null;
        // The assignment inside the lambda keeps the coin that ended the wait. The lookup for "4"
        // then shows that no damage number was spawned.
        RunUntil(() => (coin = Coin("+5")) != null);
        Assert.Null(Coin("4"));
        Assert.InRange(coin.trsfCur.position.x, 0.3f, 0.7f);
        Assert.InRange(coin.trsfCur.position.y, 0.2f, 0.8f);
        // After 0.7 s the gain overlay has deactivated itself.
        Host.Run(0.7f);
        Assert.False(coin.gameObject.activeSelf);
    }

    [Fact]
    public void MessagesFreezeTimeWaitInOrderAndFloatingTextsExpire()
    {
        var s = LevelScene.Start();
        // Messages queue behind the opening tip and show one at a time in call order. Each one
        // keeps time at 0 until Ok is pressed.
        s.ui.ShowMessageOK("First", "1");
        s.ui.ShowMessageOK("Second", "2");
        foreach (string title in new[] { "Tip", "First", "Second" })
        {
            Assert.Equal(title, s.messages.lblMessageOKTitle.text);
            Assert.Equal(0, Time.timeScale);
            s.Ok();
            Host.Step(Host.FrameTime);
        }
        Assert.False(s.messages.goPanel.activeSelf);
        // Fast-forward is set first so the test can check that closing the popups restores 2 and
        // not 1.
        UICamera.Click(s.ffButton);
        bool answered = false;
        s.ui.ShowMessageOK("Paused", "3"); // the image opens over this paused popup
        s.ui.ShowMessageImage("Look", "icon", () => answered = true);
        Assert.Equal(0, Time.timeScale);
        // One Ok answers the image popup, runs its callback and lets time resume at the fast
        // speed.
        s.Ok();
        Assert.True(answered && Time.timeScale == 2);
        UINGUI.DisplayMessage("a");
        UINGUI.DisplayMessage("b");
        Func<UILabel[]> texts = () => Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => l.text == "a" || l.text == "b").ToArray();
        // Floating messages stack downward from the global label, 40 units apart: the first at
        // offset 0 and the second at -40.
        Assert.Equal(new[] { 0f, -40f }, texts().Select(l => l.transform.localPosition.y - s.ui.lbGlobalMessage.transform.localPosition.y));
        // Within 1.1 s both floating texts are removed.
        Host.Run(1.1f);
        Assert.Empty(texts());
    }

    [Fact]
    public void CleanWavesComboTheBossAddsItsBonusALeakResetsAndTheLastWaveWins()
    {
        var s = Go(l =>
        {
            UnitTower t = l.Preplace(l.arrow, new Vector3(0, 0, 2));
            // Damage of 100 kills any ordinary unit in one shot. The 1000-HP unit in the second
            // wave is still built to leak.
            t.damageMin = t.damageMax = 100;
            var leak = l.Sub(l.creep, 1);
            leak.overrideHP = 1000;
            l.spawn.waves = new[] { LevelScene.Wave(10, l.Sub(l.creep, 1)), LevelScene.Wave(10, leak), LevelScene.Wave(10, l.Sub(l.boss, 1)) };
        });
        bool? won = null;
        GameControl.onGameOverE += w => won = w;
        PlayWave(s, 0);
        // The first clean wave is expected to give 2 + 10 * 2 = 22.
        Assert.Equal(2 + 10 * 2, ScoreManager.GetPlayerScore());
        PlayWave(s, 1);
        // The leaking wave adds only 10, for 32, and does not end the game.
        Assert.Equal(22 + 10, ScoreManager.GetPlayerScore());
        Assert.Null(won);
        PlayWave(s, 2);
        // The final total adds 2, then (10 + 1) * 2 = 22, then 19 * 5 = 95, then the score gained
        // over time. 19 is the life left after the single leak.
        Assert.Equal(32 + 2 + (10 + 1) * 2 + 19 * 5 + ScoreManager.GetScoreGainedOverTime(), ScoreManager.GetPlayerScore());
        Assert.True(won);
    }

    [Fact]
    public void LifeAtZeroLosesTheGame()
    {
        // With one life, the first leak is enough to trigger game over.
        var s = Go(l => l.control.playerLife = 1);
        bool? won = null;
        GameControl.onGameOverE += w => won = w;
        UICamera.Click(s.hud.goBtnSpawn);
        RunUntil(() => won != null);
        Assert.False(won);
        // At zero the life label shows just "0", with no cap.
        Assert.Equal("0", s.hud.lbLife.text);
    }

    [Fact]
    public void TipsTurnRandomAfterTheLastAndAForcedTipStaysCurrent()
    {
        // A saved tip index of 10 pushes past the last tip. The shown tip is then random among
        // "Tip 1" to "Tip 11", and the saved index becomes 11.
        var s = LevelScene.Start(setup: l => LANROREX_SavedVariables.GetCurPlayerDatas().iCurTip = 10);
        Assert.Matches("^Tip ([1-9]|1[01])$", s.messages.lblMessageOKText.text);
        Assert.Equal(11, PlayerPrefs.GetInt("Player_0_iCurTip"));
        // The host is shut down and restarted so the second scene starts afresh from saved data.
        Host.Shutdown();
        Restart();
        // A forced index of 3 shows "Tip 4" and leaves the saved index at 3. The random flag is
        // still set.
        s = LevelScene.Start(setup: l => l.game.iTipsForceIndice = 3);
        Assert.True(LANROREX_SavedVariables.GetCurPlayerDatas().bRandomTips);
        Assert.Equal("Tip 4", s.messages.lblMessageOKText.text);
        Assert.Equal(3, LANROREX_SavedVariables.GetCurPlayerDatas().iCurTip);
    }

    [Fact]
    public void BigWaveModeSwitchesSpawnManagerMoneyObjectsAndTowers()
    {
        // Big-wave mode disables the normal spawn manager and the normal-only objects. It starts
        // with 500 money and a single wave.
        var s = LevelScene.Start("big_wave");
        Assert.False(s.spawn.gameObject.activeSelf || s.normalOnly.activeSelf);
        Assert.Equal(new[] { "500", "Wave 1/1" }, Texts(new[] { s.hud.rscItems[0].label, s.hud.lbWave }));
        Assert.Contains(s.platform.towerAvaiList, t => t.ID == 3);
    }

    [Fact]
    public void WaveLabelHasNoTotalWithoutWaves()
    {
        // With an empty wave array the label drops the "/total" part.
        Assert.Equal("Wave 1", LevelScene.Start(setup: l => l.spawn.waves = new Wave[0]).hud.lbWave.text);
    }
}
