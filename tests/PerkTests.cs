/*
 * Builds the perk menu in two scenes, the world map and a cut-down level, over a ResourceManager
 * with gold and stars and a PerkManager holding four perks. Open builds a scene, selects profile 0
 * with an optional star count, waits for the Perks button and opens the menu. Pick and Unlock
 * click a perk button and the unlock button, and Unlock checks which clip was played to tell a
 * purchase from a refusal. Saved reads profile 0's keys back, so the tests see what was stored as
 * well as what the menu shows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MarketScene;

/// <summary>The perk menu as the map and a level hold it, over the toolkit's resources (gold, stars) and perks.</summary>
public static class PerkScene
{
    static Perk P(string name, int lvl, int id, int stars, params int[] prereq)
    {
        // costs holds gold at index 0, always 0 here, and stars at index 1; prereq holds indices
        // into the perk list, so 0 means the first PERK_LIFE.
        return new Perk { name = name, iconName = name, iLvl = lvl, abilityID = id, costs = new[] { 0, stars }, prereq = prereq.ToList() };
    }

    /// <summary>PERK_LIFE I (2 stars) and II (3); PERK_CHEAP (1 star, needs PERK_LIFE I and 2 perk points, towers at half cost); one perk not in levels.</summary>
    public static void Toolkit()
    {
        var rm = new GameObject("ResourceManager").AddComponent<ResourceManager>();
        rm.resources = new[] { new Resource { iconName = "Gold", value = 100 }, new Resource { iconName = "Star" } };
        // PERK_CHEAP needs perk 0 and, through perkMin 2, two perks already bought; with TowerCost
        // 50 the level test expects a 40 tower to drop to 20.
        Perk cheap = P("PERK_CHEAP", 1, 12, 1, 0), onMap = P("PERK_MAP", 1, 13, 1);
        cheap.type = _PerkType.TowerCost; cheap.value = 50; cheap.perkMin = 2; onMap.enableInlvl = false;
        // The tests address perks by these indices: 0 and 1 are the two PERK_LIFE levels, 2 is
        // PERK_CHEAP and 3 is PERK_MAP.
        rm.gameObject.AddComponent<PerkManager>().perkList = new List<Perk> { P("PERK_LIFE", 1, 10, 2), P("PERK_LIFE", 2, 11, 3, 0), cheap, onMap };
    }

    static UILabel Label(GameObject parent, string name) { return Host.Child(parent, name).AddComponent<UILabel>(); }

    public static UINGUIPerkMenu Menu(GameObject ui, GUI_MAP map, UINGUI parent, string close)
    {
        GameObject go = Host.Child(ui, "PerkMenu");
        var menu = go.AddComponent<UINGUIPerkMenu>();
        menu.scrptMenuMap = map; menu.scrptNGUIParent = parent;
        var atlas = Host.Child(go, "Atlas").AddComponent<UIAtlas>();
        GameObject button = Host.Child(go, "ButtonAbility1"), cost = Host.Child(go, "ResourceItem1");
        button.AddComponent<UIButton>();
        foreach (string n in new[] { "Icon", "Icon2", "Background" }) Host.Child(button, n).AddComponent<UISprite>().atlas = atlas;
        Label(button, "Label");
        cost.AddComponent<UISprite>();
        Label(cost, "Label");
        // Only one button and one cost item are built; the tests expect three perk buttons and a
        // cost item for each of gold and stars once the menu opens.
        menu.perkButtons.Add(new NGUIButton { rootObj = button });
        menu.rscPerkCost.Add(new NGUIRscItem { rootObj = cost });
        menu.lbPerkName = Label(go, "Name"); menu.lbPerkDesp = Label(go, "Desp"); menu.lbRequire = Label(go, "Require");
        menu.lbNameUnderline = Host.Child(go, "Underline").AddComponent<UISprite>();
        menu.selectedHighlight = Host.Child(go, "Highlight").transform;
        menu.asUnlockPerk = go.AddComponent<AudioSource>();
        menu.acUnlockPerk = new AudioClip(); menu.acCantUnlockPerk = new AudioClip();
        menu.buttonUnlock = Button(go, "Unlock", menu, "OnUnlockPerk");
        menu.goBtnUndo = Button(go, "Undo", menu, "OnUndoPerk");
        // Close calls the map when there is one, else the level's UINGUI; the cast lets ?? choose
        // between the two types.
        Button(go, "Close", (MonoBehaviour)map ?? parent, close);
        return menu;
    }

    /// <summary>The world map with its stars label and its "Perks" button.</summary>
    public static void Map()
    {
        Scenes.Datas(); Toolkit(); Music();
        GameObject ui = Scenes.NguiCamera();
        var cam = new GameObject("Main Camera");
        var camMap = cam.AddComponent<AI_CameraMap>();
        camMap.curCam = cam.AddComponent<Camera>();
        GameObject sphere = Host.Child(cam, "WhiteSphere");
        camMap.scrptSphere = sphere.AddComponent<AI_WhiteSphere>();
        camMap.scrptSphere.rdr = sphere.AddComponent<MeshRenderer>();
        camMap.trsfBlackTrans = new GameObject("BlackTrans").transform;
        camMap.trsfCamTarget2 = new GameObject("CamTarget").transform;
        var map = Host.Child(ui, "Map").AddComponent<GUI_MAP>();
        map.scrptCameraMap = map.scrptCamera = camMap;
        map.goPanel = Host.Child(ui, "MapPanel");
        map.lblStars = Label(map.goPanel, "Stars");
        map.goStarBust = Host.Child(map.goPanel, "StarBust");
        // The star bust scales from zero to full size over 0.3.
        map.tweenStarBust = Scenes.Tween<TweenScale>(map.goStarBust, Vector3.zero, Vector3.one, 0.3f, null, null);
        map.psSelection = new GameObject("Selection").AddComponent<ParticleSystem>();
        map.scrptGUILvlInfos = Scenes.Window(ui, "LevelInfos");
        Button(map.goPanel, "Perks", map, "ShowPerk");
        map.scPerkMenu = Menu(ui, map, null, "HidePerkMenu");
    }

    /// <summary>The level's perk menu behind a "Perks" button on its HUD, with 2 stars to spend.</summary>
    public static void InLevel(LevelScene l)
    {
        // Gives the selected profile two stars before the menu opens.
        LANROREX_SavedVariables.GetCurPlayerDatas().iNbStars = 2;
        MarketScene.Button(l.hud.gameObject, "Perks", l.ui, "OnPerkMenuButton");
        l.ui.uiPerkMenu = Menu(l.ui.gameObject, null, l.ui, "OnClosePerkMenu");
    }

    /// <summary>Opens the level's perk menu, buys perk i and closes the menu.</summary>
    public static void BuyInLevel(LevelScene s, int i)
    {
        UINGUIPerkMenu menu = s.ui.uiPerkMenu;
        UICamera.Click(s.hud.transform.Find("Perks").gameObject);
        UICamera.Click(menu.perkButtons[i].rootObj);
        UICamera.Click(menu.buttonUnlock);
        UICamera.Click(menu.transform.Find("Close").gameObject);
    }

    /// <summary>Only what UINGUI needs in a level for its perk menu: the HUD (its script off: its set-up is the level's) with a "Perks" button, one tower button (cost 40).</summary>
    public static void Level()
    {
        Scenes.Datas(); Toolkit();
        // The GUI root is the NGUI camera's parent; Parts under it holds the pieces of UINGUI that
        // this scene does not build.
        GameObject root = Scenes.NguiCamera().transform.parent.gameObject, parts = Host.Child(root, "Parts");
        root.tag = "GUI_InGame";
        var ui = root.AddComponent<UINGUI>();
        new GameObject("CameraInGame") { tag = "CameraInGame" };
        // Parts is deactivated before anything is added to it, so the components the loop puts
        // there do not start running.
        parts.SetActive(false);
        // Every public instance field of UINGUI named from "ui" gets a component of its own type
        // on the inactive Parts, so none is null; uiHUD and uiPerkMenu are replaced below.
        foreach (var f in typeof(UINGUI).GetFields().Where(f => !f.IsStatic && f.Name.StartsWith("ui"))) // its other parts, asleep
            f.SetValue(ui, parts.AddComponent(f.FieldType));
        GameObject towerButton = Host.Child(parts, "ButtonTower1");
        // The tower button's label starts at the tower's cost, 40, which PERK_CHEAP later halves.
        Label(towerButton, "Label").text = "40";
        ui.uiTowerButtons.towerButtons.Add(new NGUIButton(towerButton));
        var tower = Host.Prefab("TowerOrcV1").AddComponent<UnitTower>();
        tower.cost = new[] { 40 };
        new GameObject("BuildManager").AddComponent<BuildManager>().towerList.Add(tower);
        GameObject hud = Host.Child(root, "HUD");
        ui.uiHUD = hud.AddComponent<UINGUIHUD>();
        // The HUD script is off, but its object is still hidden and shown by the perk menu.
        ui.uiHUD.enabled = false;
        Button(hud, "Perks", ui, "OnPerkMenuButton");
        ui.uiPerkMenu = Menu(root, null, ui, "OnClosePerkMenu");
    }
}

public class PerkTests : GameTest
{
    UINGUIPerkMenu menu;

    /// <summary>
    /// Index 1 of the resource list is stars, as Toolkit orders them.
    /// </summary>
    static Resource Stars { get { return ResourceManager.GetResourceList()[1]; } }
    static List<Perk> Perks { get { return PerkManager.GetAllPerks(); } }
    static int Saved(string key) { return EncryptedPlayerPrefs.GetInt("Player_0_" + key); }

    /// <summary>Builds the scene, selects profile 0 as a slot does (stars -1: as saved), opens the perk menu.</summary>
    void Open(System.Action scene, int stars = -1)
    {
        Scenes.RegisterLaunch();
        Host.Build(scene);
        LANROREX_SavedVariables.Init();
        // Profile 0 is created only when none is saved, so a run after Restart keeps the saved
        // one.
        if (LANROREX_SavedVariables.GetSavedPlayer(0) == null) LANROREX_SavedVariables.CreatePlayer(0);
        SavedPlayer player = LANROREX_SavedVariables.SelectPlayer(0);
        // A star count of -1 keeps the saved count; any other is written and saved without the
        // levels.
        if (stars >= 0) { player.iNbStars = stars; player.SerializeNoLvl(); }
        menu = UINGUIPerkMenu.instance;
        // Waits until the menu is hidden and the Perks button is active before clicking it.
        RunUntil(() => !menu.gameObject.activeSelf && Find("Perks").activeInHierarchy);
        UICamera.Click(Find("Perks"));
    }

    void Pick(int button) { UICamera.Click(menu.perkButtons[button].rootObj); }
    void Unlock(bool refused = false)
    {
        UICamera.Click(menu.buttonUnlock);
        // A purchase plays acUnlockPerk and a refusal acCantUnlockPerk, so the last one-shot clip
        // tells which happened.
        Assert.Same(refused ? menu.acCantUnlockPerk : menu.acUnlockPerk, menu.asUnlockPerk.lastOneShot);
    }

    [Fact]
    public void UnlockOnTheMapSpendsStarsAndSurvivesARestart()
    {
        Open(PerkScene.Map, 5);
        // Labels follow the perk levels, I, II and I; Icon2 shows on the two perks with a
        // prerequisite; the gold cost item is hidden because gold costs 0.
        Assert.Equal(new[] { "I", "II", "I" }, menu.perkButtons.Select(b => b.label.text));
        Assert.Equal(new[] { false, true, true }, menu.perkButtons.Select(b => b.spriteIcon2.gameObject.activeSelf));
        Assert.Equal(new[] { "Gold", "Star" }, menu.rscPerkCost.Select(r => r.icon.spriteName));
        Assert.Equal("PERK_LIFE", menu.lbPerkName.text);
        Assert.Equal("2", menu.rscPerkCost[1].label.text);
        Assert.False(menu.rscPerkCost[0].rootObj.activeSelf || menu.goBtnUndo.activeSelf);

        // 5 stars minus PERK_LIFE I's 2 leaves 3 on the resource, the profile and the map's label;
        // both saved keys of ability 10 are set, and the cost shown moves on to PERK_LIFE II's 3.
        Unlock();
        Assert.True(Perks[0].unlocked && Perks[0].bBought);
        Assert.True(Stars.value == 3 && LANROREX_SavedVariables.GetCurPlayerDatas().iNbStars == 3);
        Assert.Equal("3", Find("Stars").GetComponent<UILabel>().text);
        Assert.Equal(2, Saved("Ability_10") + Saved("AbilityBought_10"));
        Assert.Equal("3", menu.rscPerkCost[1].label.text);
        UICamera.Click(Find("Close"));
        Assert.False(menu.gameObject.activeSelf);

        // After shutdown and restart the unlock and the 3 stars come back from the save, and Undo
        // is offered.
        Host.Shutdown();
        Restart();
        Open(PerkScene.Map);
        Assert.True(Perks[0].unlocked && !Perks[1].unlocked && menu.goBtnUndo.activeSelf);
        Assert.Equal(3, Stars.value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PerkWithALockedPrerequisiteTooFewPointsOrTooFewStarsIsRefused()
    {
        Open(PerkScene.Map, 3);
        Pick(2);
        Assert.Equal("Requires : PERK_LIFEI", menu.lbRequire.text);
        Unlock(refused: true);
        Pick(0);
        Unlock();
        Pick(2);
        Assert.Equal("Require 2 perk points", menu.lbRequire.text);
        Unlock(refused: true);
        Pick(1);
        Assert.Equal("", menu.lbRequire.text);
        Unlock(refused: true);
        Assert.False(Perks[1].unlocked || Perks[2].unlocked);
        Assert.Equal(1, Stars.value);
        Assert.Equal(0, Saved("Ability_11"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UndoGivesBackOnlyTheHighestUnlockedLevel()
    {
        Open(PerkScene.Map, 5);
        Unlock();
        Unlock();
        Assert.Equal(0, Stars.value);
        Pick(0);
        Assert.False(menu.goBtnUndo.activeSelf);
        Pick(1);
        UICamera.Click(menu.goBtnUndo);
        Assert.False(Perks[1].unlocked || Perks[1].bBought);
        Assert.Equal(3, Stars.value);
        Assert.Equal(0, Saved("Ability_11"));
        Assert.Equal("2", menu.rscPerkCost[1].label.text);
        UICamera.Click(menu.goBtnUndo);
        Assert.False(Perks[0].unlocked);
        Assert.Equal(5, Stars.value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProfilesKeepTheirOwnPerks()
    {
        Open(PerkScene.Map, 5);
        Unlock();
        // The Menu scene builds a fresh perk list, so nothing shows as unlocked until a slot
        // applies its profile.
        Host.RegisterScene("Menu", () => { Scenes.Menu(); PerkScene.Toolkit(); });
        Application.LoadLevel("Menu");
        Host.Frames(2);
        LANROREX_SavedVariables.CreatePlayer(1);
        Assert.False(Perks[0].unlocked || Perks[0].bBought);
        LANROREX_SavedVariables.SelectPlayer(0);
        Object.FindObjectOfType<GUI_MainMenu>().OnSlotSelected();
        Assert.True(Perks[0].unlocked);
        Assert.Equal(3, Stars.value);
        LANROREX_SavedVariables.SelectPlayer(1);
        Object.FindObjectOfType<GUI_MainMenu>().OnSlotSelected();
        Assert.False(Perks[0].unlocked);
        Assert.Equal(0, Stars.value);

        // Deleting profile 0 clears both of its keys for ability 10.
        LANROREX_SavedVariables.DeletePlayer(0);
        Assert.Equal(0, Saved("Ability_10") + Saved("AbilityBought_10"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PerkMenuInALevelFreezesTheGameAndUpdatesTowerCosts()
    {
        Open(PerkScene.Level, 6);
        GameObject hud = UINGUI.instance.uiHUD.gameObject;
        // Opening the menu in a level sets the time scale to 0 and hides the HUD.
        Assert.Equal(0, Time.timeScale);
        Assert.True(!hud.activeSelf && menu.gameObject.activeSelf);

        UILabel cost = UINGUI.instance.uiTowerButtons.towerButtons[0].label;
        // The two unlocks buy both PERK_LIFE levels for 2 + 3 of the 6 stars, leaving 1 for
        // PERK_CHEAP, whose two perk points are now met; its 50 takes the tower button from 40 to
        // 20.
        Unlock();
        Unlock();
        Pick(2);
        Assert.Equal("40", cost.text);
        Unlock();
        Assert.Equal("20", cost.text);

        // Closing restores the time scale and the HUD at once; the menu itself goes inactive one
        // frame later.
        UICamera.Click(Find("Close"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(hud.activeSelf);
        Host.Step(Host.FrameTime);
        Assert.False(menu.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
