/*
 * Drives the main menu from launch through the slot page, the door and camera tunnel, saved
 * progress, profile deletion, the start page and credits, the sound buttons, analytics,
 * localisation, tips and level checkpoints. Launch registers MenuScene and loads "First"; most
 * tests then pick a slot through ShowSlots or PlaySlot, which sets LANROREX_SavedVariables'
 * current profile. Persistence is checked by writing through the game's own calls, quitting,
 * calling Restart and launching again, so a value counts as saved only when it comes back in the
 * new run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>The launch up to the main menu's start page.</summary>
    static GUI_MainMenu Launch()
    {
        MenuScene.Register();
        Application.LoadLevel("First");
        // Gives the launch time to get from First to the main menu before the menu script is
        // looked up.
        Host.Run(3);
        return Object.FindObjectOfType<GUI_MainMenu>();
    }

    static GUI_Slot[] ShowSlots(GUI_MainMenu menu)
    {
        menu.ShowSlots();
        // One host step after ShowSlots lets the slot page lay out its slots before they are
        // collected.
        Host.Run(1);
        // Sorting by iIndice makes index 0 the first slot whatever the child order; MenuScene
        // builds one slot at y 150 and the test expects three, at 150, 0 and -150.
        return menu.scrptGUISlot.GetComponentsInChildren<GUI_Slot>().OrderBy(s => s.iIndice).ToArray();
    }

    static GUI_BtnSound SoundButton(string type)
    {
        return Object.FindObjectOfType<GUI_MainMenu>().scrptGUIStart.GetComponentsInChildren<GUI_BtnSound>().First(b => b.sType == type);
    }

    /// <summary>
    /// Keys of the recorded analytics events, in the order they were logged.
    /// </summary>
    static string[] Events() { return UnityAnalytics.events.Select(e => e.Key).ToArray(); }

    /// <summary>Selects the slot that the player clicks (through the slot page) and returns its profile.</summary>
    static SavedPlayer PlaySlot(GUI_MainMenu menu, int slot)
    {
        UICamera.Click(ShowSlots(menu)[slot].gameObject);
        return LANROREX_SavedVariables.GetCurPlayerDatas();
    }

    /// <summary>A first run: slot 0 gets progress as the map and levels write it, then the player quits.</summary>
    static void SeedSlot0AndQuit()
    {
        GUI_MainMenu menu = Launch();
        PlaySlot(menu, 0);
        // Writes progress as the map and a level would: the share flag, one unlocked tower, perk 0
        // and a score in each mode on the first level.
        LANROREX_SavedVariables.HasShared();
        LANROREX_SavedVariables.EnableTowerCurPlayer("TowerCanon");
        PerkManager.Unlock(0);
        LANROREX_SavedVariables.SetCurLevel(LANROREX_SavedVariables.GetLevelByIndice(0, 0));
        EncryptedPlayerPrefs.SetString("mode", "normal");
        // 3 stars in normal mode and 1 in big_wave make the 4 of "4/30" on the slot; 30 is five
        // levels at six stars each.
        LANROREX_SavedVariables.SaveScore(3);
        EncryptedPlayerPrefs.SetString("mode", "big_wave");
        LANROREX_SavedVariables.SaveScore(1);
        menu.Quit();
        Assert.True(Host.QuitRequested);
        // Restart begins a new run over what was saved, which the caller then launches again.
        Restart();
    }

    [Fact]
    public void SlotPageShowsThreeEmptySlotsAndAnEmptySlotStartsADefaultProfile()
    {
        GUI_Slot[] slots = ShowSlots(Launch());

        Assert.Equal(new[] { 150f, 0f, -150f }, slots.Select(s => s.transform.localPosition.y));
        Assert.All(slots, s => Assert.True(s.goSlotOff.activeInHierarchy && !s.goSlotOn.activeInHierarchy));
        UICamera.Click(slots[1].gameObject);
        SavedPlayer player = LANROREX_SavedVariables.GetCurPlayerDatas();
        Assert.Equal("Player_1", player.sId);
        // A fresh profile has five levels with only the first unlocked, and every tower of
        // LANROREX_Datas listed but locked.
        Assert.Equal(new[] { true, false, false, false, false }, player.tSavedLevels.Select(l => l.bIsUnlocked));
        Assert.Equal(LANROREX_Datas.Instance.tTowersName, player.dUnlockedTowers.Keys);
        Assert.DoesNotContain(true, player.dUnlockedTowers.Values);
        // The Slot_Clicked event carries the profile's star count, 0 for a new profile.
        Assert.Equal(0, UnityAnalytics.events.Single(e => e.Key == "Slot_Clicked").Value["Nb_Stars"]);
    }

    [Fact]
    public void SelectingASlotOpensTheDoorAndTheCameraTunnelLeadsToTheMap()
    {
        GUI_MainMenu menu = Launch();
        UICamera.Click(ShowSlots(menu)[0].gameObject);

        Assert.True(menu.scrptDoor.aniSolver.IsPlaying("DoorOpenOnce"));
        // After 0.4 the start background and slot window are hidden while the camera has not
        // moved; 0.2 later the tunnel animation runs and the sphere's echo alpha is partway
        // through its fade.
        Host.Run(0.4f);
        Assert.False(menu.scrptGUIStartBg.gameObject.activeSelf);
        Assert.False(menu.scrptGUISlot.gameObject.activeSelf);
        Assert.False(menu.scrptCameraMenu.aniSolver.isPlaying);
        Host.Run(0.2f);
        Assert.True(menu.scrptCameraMenu.aniSolver.IsPlaying("GoTunnel"));
        Assert.InRange(menu.scrptCameraMenu.scrptSphere.rdr.material.GetVector("_echoRGBA").w, 0.01f, 0.9f);
        RunUntil(() => Application.loadedLevelName == "MenuMap");
        Assert.True(LANROREX_Loading.instance);
        // The loader records Menu as the level it came from.
        Assert.Equal("Menu", LANROREX_Loading.instance.sPrevLoadedLevel);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressSurvivesARestartAndAUsedSlotShowsAndLoadsIt()
    {
        SeedSlot0AndQuit();
        GUI_MainMenu menu = Launch();
        GUI_Slot[] slots = ShowSlots(menu);

        Assert.True(slots[0].goSlotOn.activeInHierarchy);
        // Stars of both modes over six a level; the share bonus is not progress.
        Assert.Equal("4/30", slots[0].lblAvancelent.text);
        Assert.True(slots[1].goSlotOff.activeInHierarchy);
        UICamera.Click(slots[0].gameObject);
        SavedPlayer player = LANROREX_SavedVariables.GetCurPlayerDatas();
        Assert.Equal(16, player.iNbStars);
        Assert.True(player.bHasShared);
        Assert.True(player.dUnlockedTowers["TowerCanon"]);
        // Level 0,0 keeps the normal-mode score 3, not the big_wave 1 written after it.
        Assert.Equal(3, LANROREX_SavedVariables.GetLevelByIndice(0, 0).iScore);
        Assert.True(PerkManager.GetAllPerks()[0].unlocked);
    }

    [Fact]
    public void DeletingAProfileAsksFirstThenEmptiesTheSlotForAFreshProfile()
    {
        SeedSlot0AndQuit();
        GUI_Slot slot = ShowSlots(Launch())[0];

        slot.OnDeleteSlot();
        Assert.True(slot.goSlotDelete.activeInHierarchy && !slot.goSlotOn.activeInHierarchy);
        // While the delete prompt shows, a click does not select the slot, so no Slot_Clicked
        // event is logged.
        UICamera.Click(slot.gameObject);
        Assert.DoesNotContain("Slot_Clicked", Events());
        slot.CancelDelete();
        Assert.True(!slot.goSlotDelete.activeInHierarchy && slot.goSlotOn.activeInHierarchy);

        slot.OnDeleteSlot();
        // Confirming wipes the profile string and the key of ability 7, the AirStrike perk that
        // MenuScene adds.
        slot.ValidDelete();
        Assert.True(slot.goSlotOff.activeInHierarchy && !slot.goSlotOn.activeInHierarchy);
        Assert.Equal("", EncryptedPlayerPrefs.GetString("Player_0"));
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("Player_0_Ability_7"));
        // The emptied slot then starts a new profile with no stars, progress, share flag, tower or
        // perk.
        UICamera.Click(slot.gameObject);
        SavedPlayer player = LANROREX_SavedVariables.GetCurPlayerDatas();
        Assert.Equal(0, player.iNbStars + player.GetAvancement());
        Assert.False(player.bHasShared || player.dUnlockedTowers["TowerCanon"] || PerkManager.GetAllPerks()[0].unlocked);
    }

    [Fact]
    public void StartPageAndCreditsOpenAndCloseAndTheFollowLinkIsRecorded()
    {
        GUI_MainMenu menu = Launch();
        ShowSlots(menu);
        menu.ShowStartPage();
        Host.Run(0.5f);
        Assert.False(menu.scrptGUISlot.gameObject.activeSelf);
        Assert.True(menu.scrptGUIStart.GetComponentInChildren<UIButton>().enabled);

        GUI_Credits credits = menu.scrptGUICredits;
        menu.ShowCredits();
        Host.Run(0.15f);
        // The credits window scales in: partway after 0.15 and at full size 0.3 later.
        Assert.InRange(credits.transform.localScale.x, 0.2f, 0.8f);
        Host.Run(0.3f);
        Assert.Equal(1f, credits.transform.localScale.x);
        credits.FollowTwitter();
        // The link is recorded in Host.OpenedUrls.
        Assert.Equal(new[] { "https://twitter.com/example_dev" }, Host.OpenedUrls);
        credits.Hide();
        Assert.False(credits.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SoundButtonsMuteAndRestoreTheirVolumeAndTheMusicFollowsAcrossARestart()
    {
        GUI_MainMenu menu = Launch();
        GUI_BtnSound music = SoundButton("music_volume"), sound = SoundButton("sound_volume");
        AudioSource track = LANROREX_MenuMusic.instance.acMenuMusic;
        Assert.Equal(1f, track.volume);

        // The music button toggles the menu track between 0 and 1 and shows its cross while muted;
        // each click also plays the button's click clip.
        UICamera.Click(music.gameObject);
        Assert.True(music.goCross.activeSelf);
        Assert.Equal(0f, track.volume);
        Assert.Contains(music.GetComponent<AI_ButtonSound>().acSound, NGUITools.playedSounds);
        UICamera.Click(music.gameObject);
        Assert.False(music.goCross.activeSelf);
        Assert.Equal(1f, track.volume);
        // The sound button acts on AudioListener.volume instead and restores it to 0.45, not 1.
        UICamera.Click(sound.gameObject);
        Assert.True(sound.goCross.activeSelf);
        Assert.Equal(0f, AudioListener.volume);
        UICamera.Click(sound.gameObject);
        Assert.False(sound.goCross.activeSelf);
        Assert.Equal(0.45f, AudioListener.volume);

        // The fade brings the track to about half volume after 0.5 and then stops it.
        LANROREX_MenuMusic.instance.StopMusicMenuFade();
        Host.Run(0.5f);
        Assert.InRange(track.volume, 0.4f, 0.6f);
        RunUntil(() => !track.isPlaying);

        // Muting right before quitting is kept: after the restart the track starts silent with the
        // cross shown.
        UICamera.Click(music.gameObject);
        menu.Quit();
        Restart();
        Launch();
        Assert.Equal(0f, LANROREX_MenuMusic.instance.acMenuMusic.volume);
        Assert.True(SoundButton("music_volume").goCross.activeSelf);
    }

    [Fact]
    public void ShareForHelpIsRefusedByTheUnreachableService()
    {
        Launch().Share();
        // With no reachable service the connector's last answer is FAILURE.
        Assert.Equal(LANROREX_FbConnect.FAILURE, LANROREX_FbConnect.GetInstance().sLastAnswer);
    }

    [Fact]
    public void AnalyticsSessionStartsAndTheFirstLaunchIsTrackedOnce()
    {
        Launch().Quit();
        Assert.True(UnityAnalytics.sessionStarted);
        // First_Launch_notsure is logged only on the first run; after Restart the list holds only
        // the new run's events.
        Assert.Equal(new[] { "First_Launch_notsure", "Reach_Main_Menu" }, Events());
        Restart();
        Launch();
        Assert.Equal(new[] { "Reach_Main_Menu" }, Events());
    }

    [Fact]
    public void LabelsAreLocalisedAndEveryKeyTheCodeAsksForHasText()
    {
        GUI_MainMenu menu = Launch();
        UILabel[] labels = menu.scrptGUIStart.GetComponentsInChildren<UILabel>();
        // Title's key START has text, so the label changes; Hint's key has none, so the label
        // keeps the key.
        Assert.Equal("Start", labels.Single(l => l.name == "Title").text);
        Assert.Equal("NO_SUCH_KEY", labels.Single(l => l.name == "Hint").text);

        string[] keys = { "START", "PLAY_WAVE", "TIPS_TITLE", "UNLOCKED_TOWER", "TOWER_UNLOCKED", "EVOLUTION_UNLOCKED_0", "EVOLUTION_UNLOCKED_1",
            "VICTORY", "GAME_OVER", "CONTINUE", "MENU", "TOTAL_KILL", "WAVE", "INSUFICIENT_RESOURCES", "Require", "OnlyAir", "OnlyGround", "FAST", "SLOW", "SUPER_FAST", "DESCRIPTION_LEVEL1", "DESCRIPTION_LEVEL15" };
        // A key that comes back unchanged from Language.Get counts as having no text.
        Assert.All(keys, k => Assert.NotEqual(k, Language.Get(k)));
    }

    [Fact]
    public void TipsCounterIsKeptInTheProfileAndEveryTipHasItsText()
    {
        GUI_MainMenu menu = Launch();
        SavedPlayer player = PlaySlot(menu, 2);
        Assert.Equal(0, player.iCurTip);
        // The tip counter at its end value and the random flag are saved here and must both come
        // back after the restart.
        player.iCurTip = LANROREX_SavedVariables.iNbTips;
        player.bRandomTips = true;
        player.SerializeOnlyFields();
        menu.Quit();
        Restart();

        player = PlaySlot(Launch(), 2);
        Assert.Equal(LANROREX_SavedVariables.iNbTips, player.iCurTip);
        Assert.True(player.bRandomTips);
        for (int i = 0; i < LANROREX_SavedVariables.iNbTips; i++)
            Assert.NotEqual("TIPS_" + i, Language.Get("TIPS_" + i));
    }

    [Fact]
    public void EachLevelIsFoundByItsKeyAndItsCheckpointIsReadBackUnderTheSameKeys()
    {
        GUI_MainMenu menu = Launch();
        SavedPlayer player = PlaySlot(menu, 1);
        Level[] levels = LANROREX_Datas.Instance.tDefaultLevels;
        for (int i = 0; i < levels.Length; i++)
            Assert.Same(player.tSavedLevels[i], LANROREX_SavedVariables.GetLevelByIndice(levels[i].iLevelIndice, levels[i].iCastleIndice));
        LANROREX_SavedVariables.SetCurLevel(LANROREX_SavedVariables.GetLevelByIndice(4, 4));
        EncryptedPlayerPrefs.SetString("mode", "normal");
        // Checkpoint of level 4,4: 120 money, wave 5 and 8 lives, read back in that order after
        // the restart.
        LANROREX_SavedVariables.SaveWave(120, 5, 8);
        menu.Quit();
        Restart();

        PlaySlot(Launch(), 1);
        SavedLevel level = LANROREX_SavedVariables.GetLevelByIndice(4, 4);
        Assert.Equal(new[] { 120, 5, 8 }, new[] { level.iMoney, level.iWave, level.iLife });
    }
}
