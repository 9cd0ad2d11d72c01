/*
 * Checks building towers in a level: a click on free ground opens a pie of tower buttons around
 * the snapped build point, buying spends resources and builds, the info panel upgrades, sells and
 * sets targeting, fast build places blocks where a finger touches, killing ownable creeps unlocks
 * towers, and the test also covers drag-and-drop mode, preplaced towers, tower perks and pie
 * geometry. Helpers turn ground points into screen points and read results from the towers in the
 * scene, from the recorder's private tower list by reflection and from message labels; every test
 * ends expecting Host.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    LevelScene s;

    /// <summary>Plays the level to the HUD and closes the tip.</summary>
    LevelScene Level(System.Action<LevelScene> setup = null)
    {
        // Setup runs before the level starts; Ok closes the tip and two frames follow before the
        // test acts.
        s = LevelScene.Start(setup: setup);
        s.Ok();
        Host.Frames(2);
        return s;
    }

    /// <summary>
    /// Height 0.1 is where towers and the build indicator stand, as the position asserts show.
    /// </summary>
    Vector3 At(float x, float z) { return s.mainCamera.WorldToScreenPoint(new Vector3(x, 0.1f, z)); }
    /// <summary>
    /// Press and release are both set before a single step, so that frame sees the button go down
    /// and up; the stub's Input clears both flags at the end of the frame.
    /// </summary>
    static void Click(Vector3 screen) { Input.PressMouse(0, screen); Input.ReleaseMouse(0, screen); Host.Step(Host.FrameTime); }
    static Touch Touch(Vector3 screen) { return new Touch { position = screen }; }
    GameObject Tooltip(string button) { return s.towerButtons.tooltipObj.transform.Find(button).gameObject; }
    /// <summary>
    /// Clicking a tower button opens its tooltip, and clicking the tooltip's Buy child commits the
    /// purchase.
    /// </summary>
    void Buy(int button) { UICamera.Click(s.towerButtons.towerButtons[button].rootObj); UICamera.Click(Tooltip("Buy")); }
    static UnitTower[] Towers() { return Object.FindObjectsOfType(typeof(UnitTower)).Cast<UnitTower>().ToArray(); }
    /// <summary>
    /// Reads the private static field lTowers by reflection; if the field is renamed, GetField
    /// gives null and GetValue throws.
    /// </summary>
    static List<UnitTower> Recorded() { return (List<UnitTower>)typeof(LANROREX_GameStateRecorder).GetField("lTowers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
    /// <summary>
    /// Global messages are clones under the parent of lbGlobalMessage, so this lists every message
    /// shown.
    /// </summary>
    string[] Said() { return s.ui.lbGlobalMessage.transform.parent.GetComponentsInChildren<UILabel>().Where(l => l.name.EndsWith("(Clone)")).Select(l => l.text).ToArray(); }
    bool[] Shown() { return s.towerButtons.towerButtons.Select(b => b.rootObj.activeSelf).ToArray(); }

    [Fact]
    public void AClickOnAFreePointOpensThePlatformsTowersAroundItAndOneOutsideClosesThem()
    {
        Level();
        // The point (1, 4.2) snaps to the build point (1, 0.1, 4); three buttons show with costs
        // 20, 40 and 5, and the fourth, a tower not yet unlocked, stays hidden.
        Click(At(1, 4.2f));
        Assert.True(s.towerButtons.gameObject.activeSelf);
        Assert.Equal(new[] { true, true, true, false }, Shown());
        Assert.Equal(new[] { "20", "40", "5" }, s.towerButtons.towerButtons.Take(3).Select(b => b.label.text));
        Assert.True(s.build.indicator2.activeSelf && s.build.indicator2.transform.position == new Vector3(1, 0.1f, 4));
        Vector3 centre = s.mainCamera.WorldToScreenPoint(s.build.indicator2.transform.position);
        Vector3[] pie = s.towerButtons.towerButtons.Take(3).Select(b => b.rootT.localPosition).ToArray();
        // The first button sits straight below the centre, and the three positions average to the
        // centre, so the buttons ring the point.
        Assert.True(Mathf.Abs(centre.x - pie[0].x) < 1e-3f && pie[0].y < centre.y);
        Assert.Equal(centre.x, pie.Average(p => p.x), 3);
        Assert.Equal(centre.y, pie.Average(p => p.y), 3);

        UICamera.Click(s.towerButtons.towerButtons[1].rootObj);
        Assert.True(s.towerButtons.tooltipObj.activeSelf);
        Assert.Equal("TowerCanon", s.towerButtons.lbTowerName.text);
        Assert.Equal("40", s.towerButtons.rscTowerCost[0].label.text);
        Assert.False(s.towerButtons.rscTowerCost[1].rootObj.activeSelf);
        // While the tooltip is open all tower buttons hide; Back closes it and brings the same
        // three back.
        Assert.Equal(new[] { false, false, false, false }, Shown());
        UICamera.Click(Tooltip("Back"));
        Assert.False(s.towerButtons.tooltipObj.activeSelf);
        Assert.Equal(new[] { true, true, true, false }, Shown());

        Click(At(8, -8));
        Assert.False(s.towerButtons.gameObject.activeSelf || s.build.indicator2.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyingBuildsWhenTheMoneyCoversItAndSaysWhyWhenNot()
    {
        Level();
        var events = new List<string>();
        UnitTower.onBuildStartedE += t => events.Add("started " + t.unitName);
        UnitTower.onBuildCompleteE += t => events.Add("complete " + t.unitName);
        s.towerButtons.evtTowerBuild += t => events.Add("built " + t.unitName);
        Click(At(0, 4));
        Buy(0);
        UnitTower arrow = Assert.Single(Towers());
        Assert.Equal("TowerArrow", arrow.unitName);
        Assert.Equal(new Vector3(0, 0.1f, 4), arrow.transform.position);
        // Starting resources of 200 minus the arrow's 20 leave 180, and the three events fire in
        // the order started, complete, built.
        Assert.Equal(180, ResourceManager.GetResourceVal());
        Assert.Equal(new[] { "started TowerArrow", "complete TowerArrow", "built TowerArrow" }, events);
        Assert.Equal(new[] { arrow }, Recorded());
        Assert.False(s.towerButtons.gameObject.activeSelf || s.build.indicator2.activeSelf);

        // 30 is below the canon's 40, so the purchase is refused with a message, nothing is spent
        // and the tooltip stays open.
        ResourceManager.SetResourceVal(30);
        Click(At(2, 4));
        Buy(1);
        Assert.Equal(new[] { "Insufficient Resource" }, Said());
        Assert.Single(Towers());
        Assert.Equal(30, ResourceManager.GetResourceVal());
        Assert.True(s.towerButtons.tooltipObj.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TowerInfoShowsTheTowerUpgradesAndSellsIt()
    {
        Level(l =>
        {
            // A second-level arrow with damage 8, range 5, cooldown 0.5 s and cost 30, unlocked
            // for the current player so that the upgrade is offered.
            var next = Host.Prefab("TowerArrow2").AddComponent<UnitTower>();
            next.unitName = "TowerArrow2"; next.damageMin = next.damageMax = 8; next.range = 5; next.cooldown = 0.5f; next.cost = new[] { 30 };
            l.arrow.nextLevelTower = next.gameObject;
            LANROREX_SavedVariables.EnableTowerCurPlayer("TowerArrow2");
        });
        Click(At(0, 4));
        Buy(0);
        UnitTower tower = Towers()[0];
        Click(At(0, 4));
        UINGUITowerInfo info = s.towerInfo;
        Assert.True(info.gameObject.activeSelf);
        Assert.Same(tower, UINGUI.selectedTower);
        Assert.Equal("TowerArrow", info.lbName.text);
        Assert.Equal("Level : 1\nCost : 20\nDamage : 4.0\nRange : 4.0\nCooldown : 0.5s\nLevel 2 : Damage 8.0, Range 5.0, Cooldown 0.5s, Cost 30\n", info.lbInfo.text);
        Assert.Equal("Lvl 1 > Lvl 2", info.lblLvl2.text);
        Assert.Equal("30", info.lblUpdgradeCost.text);
        // A level-1 arrow that cost 20 sells for 10, half of what was paid.
        Assert.Equal("10", info.lblSellCost.text);
        Assert.Equal("TowerArrow2", info.sprtEvolution.spriteName);
        Assert.True(info.butUpgrade.rootObj.activeSelf);

        // 29 is one short of the upgrade's 30, so the upgrade is refused and the tower stays at
        // level 1.
        ResourceManager.SetResourceVal(29);
        UICamera.Click(info.butUpgrade.rootObj);
        Assert.Equal(new[] { "Insufficient Resource" }, Said());
        Assert.Equal(1, tower.level);
        ResourceManager.SetResourceVal(100);
        UICamera.Click(info.butUpgrade.rootObj);
        Assert.Equal(70, ResourceManager.GetResourceVal());
        Assert.Equal("TowerArrow2", tower.unitName);
        Assert.StartsWith("Level : 2\nCost : 30\nDamage : 8.0\nRange : 5.0\n", info.lbInfo.text);
        Assert.Equal("Lvl 2", info.lblLvl2.text);
        Assert.True(!info.butUpgrade.rootObj.activeSelf && info.butSell.rootObj.activeSelf);

        var destroyed = new List<UnitTower>();
        UnitTower.onDestroyE += t => destroyed.Add(t);
        UICamera.Click(info.butSell.rootObj);
        Host.Step(Host.FrameTime);
        // After upgrading, the tower has cost 20 + 30 = 50 and sells for half, 25, which returns
        // 70 to 95.
        Assert.Equal(70 + 25, ResourceManager.GetResourceVal());
        Assert.Equal(new[] { tower }, destroyed);
        Assert.Empty(Towers());
        Assert.Empty(Recorded());
        Assert.False(info.gameObject.activeSelf || UINGUI.selectedTower != null);
        // Selling frees the build point, so it checks as available again.
        Assert.Equal(_TileStatus.Available, BuildManager.CheckBuildPoint(At(0, 4)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheDirectionSliderAndPriorityListSetTheTargeting()
    {
        Level(l =>
        {
            UINGUITowerInfo info = l.towerInfo;
            // Binds the panel's slider and priority list to its handlers by method name and gives
            // the list five starting entries.
            info.sliderDirection.onChange.Add(new EventDelegate(info, "OnTowerTargetingDirection"));
            info.popUpTargetPriority.items.AddRange(new[] { "First", "Nearest", "Weakest", "Toughest", "Random" });
            info.popUpTargetPriority.onChange.Add(new EventDelegate(info, "OnTowerTargetingPriority"));
            l.Preplace(l.arrow, new Vector3(-2, 0, 4)).targetMode = _TargetMode.Air;
            l.Preplace(l.canon, new Vector3(2, 0, 4)).targetingArea = _TargetingArea.StraightLine;
        });
        UINGUITowerInfo panel = s.towerInfo;
        Click(At(-2, 4));
        UnitTower arrow = UINGUI.selectedTower;
        Assert.Equal("TowerArrow", arrow.unitName);
        Assert.False(panel.sliderDirection.gameObject.activeSelf);
        Assert.True(panel.popUpTargetPriority.gameObject.activeSelf);
        Assert.Equal("First", panel.popUpTargetPriority.value);
        panel.popUpTargetPriority.value = "Only air";
        Assert.Equal(_TargetPriority.OnlyAir, arrow.targetPriority);
        // After the air-targeting arrow is selected the list holds seven entries, and choosing
        // "Only air" sets the arrow's priority to OnlyAir.
        Assert.Equal(7, panel.popUpTargetPriority.items.Count);

        Click(At(2, 4));
        UnitTower canon = UINGUI.selectedTower;
        Assert.Equal("TowerCanon", canon.unitName);
        Assert.True(panel.sliderDirection.gameObject.activeSelf);
        Assert.False(panel.popUpTargetPriority.gameObject.activeSelf);
        // A slider value of 0.25 gives a direction of 90, a quarter of 360 degrees, which the
        // label also shows.
        panel.sliderDirection.value = 0.25f;
        Assert.Equal(90, canon.targetingDirection);
        Assert.Equal("90", panel.lbDirection.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HoldingFastBuildBuildsBlocksWhereAFingerTouches()
    {
        // Puts the fast build button on layer 5 with a collider at a fixed point, so a touch at
        // its screen position hits it.
        Level(l => { l.fastBuild.gameObject.layer = 5; l.fastBuild.gameObject.AddComponent<BoxCollider>(); l.fastBuild.transform.position = new Vector3(-7, -3.5f, 1); });
        Vector3 button = s.ui.GetComponentInChildren<Camera>().WorldToScreenPoint(s.fastBuild.transform.position);
        Input.SetTouches(Touch(button));
        // Pressing fast build turns off camera control, so touches on the ground build instead of
        // moving the camera.
        s.fastBuild.OnBtnPress();
        Assert.False(s.cameraControl.enabled);
        Host.Step(Host.FrameTime);
        Assert.True(s.fastBuild.bIsClicked && s.fastBuild.goAddPoint.activeSelf);
        // A second finger on the ground at (0, 4) builds a block there within three frames; 200
        // minus 5 leaves 195.
        Input.SetTouches(Touch(button), Touch(At(0, 4)));
        Host.Frames(3);
        UnitTower block = Assert.Single(Towers());
        Assert.Equal("TowerBlock", block.unitName);
        Assert.Equal(new Vector3(0, 0.1f, 4), block.transform.position);
        Assert.Equal(195, ResourceManager.GetResourceVal());

        // With no resources, holding the finger for 1.5 s gives two refusal messages and builds
        // nothing more.
        ResourceManager.SetResourceVal(0);
        Input.SetTouches(Touch(button), Touch(At(2, 4)));
        Host.Run(1.5f);
        Assert.Equal(new[] { "Insufficient Resource", "Insufficient Resource" }, Said());
        Assert.Single(Towers());
        Input.SetTouches();
        s.fastBuild.OnBtnRelease();
        Host.Step(Host.FrameTime);
        Assert.True(s.cameraControl.enabled);
        Assert.False(s.fastBuild.bIsClicked || s.fastBuild.goAddPoint.activeSelf);

        ResourceManager.SetResourceVal(100);
        Input.SetTouches(Touch(button));
        s.fastBuild.OnBtnPress();
        Host.Step(Host.FrameTime);
        // With no touch left on the button, fast build ends within two frames even though the
        // ground is touched, and nothing is built.
        Input.SetTouches(Touch(At(-2, 4)), Touch(At(2, 4)));
        Host.Frames(2);
        Assert.False(s.fastBuild.bIsClicked);
        Assert.Single(Towers());
        Assert.Empty(Host.Errors);
    }

    LevelScene KillBoss(System.Action<LevelScene> setup = null)
    {
        // Preplaces a canon near the path and swaps the first wave for one holding the boss, then
        // launches it and waits for the image message that reports the unlock.
        Level(l => { l.Preplace(l.canon, new Vector3(0, 0, 2)); l.spawn.waves[0] = LevelScene.Wave(10, l.Sub(l.boss, 1)); if (setup != null) setup(l); });
        UICamera.Click(s.hud.goBtnSpawn);
        RunUntil(() => s.messages.goMessageOKImage.activeInHierarchy);
        return s;
    }

    [Fact]
    public void KillingAnOwnableCreepUnlocksItsTowerForThisAndTheNextLevel()
    {
        KillBoss();
        GUI_Messages m = s.messages;
        Assert.Equal("New tower", m.lblMessageOKImageTitle.text);
        Assert.Equal("Tower unlocked : SpiderV1", m.lblMessageOKImageText.text);
        Assert.Equal("Damage : 6.0\nRange : 4.0\nCooldown : 0.5s", m.lblMessageOKImageTextStats.text);
        Assert.Equal("SpiderV1", m.sprtImageOK.spriteName);
        Assert.True(s.hud.goBlackBand.activeSelf);
        // The kill enables tower ID 3 in this level's list, makes the spider tower available and
        // saves the unlock under the key for player 0.
        Assert.Contains(s.platform.towerAvaiList, t => t.ID == 3 && t.enabledInLvl);
        Assert.True(BuildManager.IsTowerAvailable(s.spider.gameObject));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("Player_0_SpiderV1"));
        s.Ok();
        Assert.False(s.hud.goBlackBand.activeSelf);

        // A fresh level keeps the unlock: all four buttons show and the fourth builds SpiderV1;
        // the filter skips the canon.
        Level();
        Click(At(0, 4));
        Assert.Equal(new[] { true, true, true, true }, Shown());
        Buy(3);
        Assert.Equal("SpiderV1", Assert.Single(Towers(), t => t.unitName != "TowerCanon").unitName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KillingAnEvolvedCreepShowsItsEvolutionsAndEnablesOnlyItsTower()
    {
        KillBoss(l =>
        {
            // The boss is evolution number 2, and the spider's next-level tower is a SpiderV2
            // prefab with damage 9.
            l.boss.unitName = "SpiderV2"; l.boss.bIsEvolution = true; l.boss.iEvolutionNumber = 2;
            var v2 = Host.Prefab("SpiderV2").AddComponent<UnitTower>();
            v2.unitName = "SpiderV2"; v2.damageMin = v2.damageMax = 9;
            l.spider.nextLevelTower = v2.gameObject;
        });
        GUI_Messages m = s.messages;
        Assert.Equal("SpiderV2", m.lblMessageOKImageTitle.text);
        Assert.Equal("New evolution of SpiderV1 unlocked", m.lblMessageOKImageText.text);
        Assert.StartsWith("Damage : 9.0", m.lblMessageOKImageTextStats.text);
        GUI_Sprite[] icons = m.goMessageOKImage.GetComponentsInChildren<GUI_Sprite>();
        Assert.Equal(new[] { "SpiderV1", "SpiderV2" }, icons.Select(i => i.sprt.spriteName));
        // An evolution does not add the base tower's ID 3; only the evolved tower becomes
        // available.
        Assert.DoesNotContain(s.platform.towerAvaiList, t => t.ID == 3);
        Assert.True(BuildManager.IsTowerAvailable(s.spider.nextLevelTower));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("Player_0_SpiderV2"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InDragAndDropModeTheTowerIsBuiltWhereTheButtonIsReleased()
    {
        // In drag-and-drop mode a ground click neither moves the indicator nor opens the pie, and
        // Buy starts dragging the canon instead.
        Level(l => l.ui.buildMode = _BuildMode.DragNDrop);
        Click(At(0, 4));
        Assert.Equal(Vector3.zero, s.build.indicator2.transform.position);
        Assert.False(s.towerButtons.isOn);
        Buy(1);
        Input.PressMouse(0, At(2, 4));
        Host.Frames(2);
        // While the mouse is held, the indicator follows the cursor to the snapped build point,
        // and nothing is built until release.
        Assert.Equal(new Vector3(2, 0.1f, 4), s.build.indicator2.transform.position);
        Assert.Empty(Towers());
        Input.ReleaseMouse(0, At(2, 4));
        Host.Step(Host.FrameTime);
        UnitTower canon = Assert.Single(Towers());
        Assert.Equal(new Vector3(2, 0.1f, 4), canon.transform.position);
        // Release builds the canon there for 200 - 40 = 160 and selects it in the info panel.
        Assert.Equal(160, ResourceManager.GetResourceVal());
        Assert.Same(canon, UINGUI.selectedTower);
        Assert.True(s.towerInfo.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APreplacedTowerBlocksItsPoint()
    {
        // The arrow's collider is shrunk to 0.5, so a click at (1.4, 3.6) misses the tower yet
        // snaps to its taken point, where buying is refused.
        Level(l => { l.arrow.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 0.5f); l.Preplace(l.arrow, new Vector3(1, 0, 4)); });
        UnitTower arrow = Assert.Single(Towers());
        Assert.Equal(new[] { arrow }, Recorded());
        Assert.True(LANROREX_SavedVariables.GetCurPlayerUnlockedTowers()["TowerArrow"]);
        Click(At(1.4f, 3.6f));
        Assert.True(s.towerButtons.isOn);
        Buy(2);
        Assert.Equal(new[] { "Select a build point first" }, Said());
        Assert.Single(Towers());
        Assert.Equal(200, ResourceManager.GetResourceVal());
        // A click on the tower itself closes the buttons and selects it; a second click deselects
        // it and hides the info panel.
        Click(At(1, 4));
        Assert.False(s.towerButtons.isOn);
        Assert.Same(arrow, UINGUI.selectedTower);
        Click(At(1, 4));
        Assert.False(UINGUI.selectedTower != null || s.towerInfo.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ATowerPerkBoughtInTheLevelAddsItsOwnButtonAndWithoutThePieTheRowStartsAtTheFirst()
    {
        Level(l =>
        {
            var frost = Host.Prefab("TowerFrost").AddComponent<UnitTower>();
            // A perk tower costing 70 that targets air; with the pie menu off and the panel scaled
            // by 0.5, world and local positions no longer match.
            frost.unitName = frost.iconName = "TowerFrost"; frost.cost = new[] { 70 }; frost.targetMode = _TargetMode.Air;
            l.perks.perkList.Add(new Perk { name = "Frost", type = _PerkType.NewTower, tower = frost, costs = new[] { 0, 2 } });
            PerkScene.InLevel(l);
            l.towerButtons.usePieMenu = false; l.towerButtons.colAir = Color.red;
            l.towerButtons.towerButtons[0].rootObj.transform.localPosition = new Vector3(-500, -300, 0);
            l.towerButtons.transform.localScale = new Vector3(0.5f, 0.5f, 1); // world and local positions differ
        });
        PerkScene.BuyInLevel(s, 0);
        NGUIButton added = s.towerButtons.towerButtons[4];
        // The added button shows the cost 70 and takes colAir because its tower targets air.
        Assert.Equal(("70", Color.red), (added.label.text, added.uiButton.defaultColor));
        Click(At(1, 4.2f));
        // Without the pie, the row starts at button 0's x of -500 and steps 130 per shown button;
        // hidden button 3 is skipped, so button 4 lands at -110.
        Assert.Equal(new[] { -500, -370, -240, -110 }, new[] { 0, 1, 2, 4 }.Select(i => (int)s.towerButtons.towerButtons[i].rootT.localPosition.x));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePieMenuRingsThePointAndStaysOnScreen()
    {
        Level();
        UINGUITowerButtons b = s.towerButtons;
        // A single button is placed 20 above the point.
        Assert.Equal(new Vector2(300, 220), Assert.Single(b.GetPieMenuPos(1, new Vector3(300, 200), 100)));
        Vector2[] ring = b.GetPieMenuPos(4, new Vector3(300, 300), 100);
        // The ring radius is count times size times 2.1 over 2π: 4 x 100 x 2.1 / 6.283 gives about
        // 133.7, with buttons below, right, above, then left of the point.
        float r = 4 * 100 * 2.1f / (2 * Mathf.PI);
        Vector2[] expected = { new Vector2(300, 300 - r), new Vector2(300 + r, 300), new Vector2(300, 300 + r), new Vector2(300 - r, 300) };
        for (int i = 0; i < 4; i++) Assert.True((ring[i] - expected[i]).magnitude < 1e-3f, ring[i] + " != " + expected[i]);
        // A ring fully on screen needs no shift; points near the bottom-left corner are pushed up
        // and right, and points near the top-right of the 1280 x 720 screen down and left.
        Assert.Equal(new Vector2(0, 0), b.CheckShiftPiePos(ring, 100, 100, 1));
        Assert.Equal(new Vector2(42, 65), b.CheckShiftPiePos(new[] { new Vector2(10, 10), new Vector2(30, 50) }, 100, 100, 1));
        Assert.Equal(new Vector2(-42, -32), b.CheckShiftPiePos(new[] { new Vector2(1270, 700), new Vector2(1200, 690) }, 100, 100, 1));
    }
}
