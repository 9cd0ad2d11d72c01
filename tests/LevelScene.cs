/*
 * Builds the level scene "Level1" from code objects and loads it the way the game does. Play
 * registers a builder with Host, prepares profile 0 and the game mode, and starts the loading
 * screen. When Host loads "Level1", the builder creates a LevelScene, which stores itself in the
 * static Current, and then runs the caller's setup. Start steps frames until that scene's UI is
 * ready, and the private helpers Window, C, Filled, Item and Button create the NGUI hierarchy the
 * game reads. Sub, Wave and Preplace let setups change waves and towers, and Drag and Wheel feed
 * mouse input frame by frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The level scene "Level1" in code, wired as a scene: game and toolkit managers, waves on one path,
/// a Grid platform, tower prefabs, the cameras, Datas and the in-game NGUI as UINGUI uses it (fields
/// not set here are filled with new children). Play selects profile slot 0 and loads the level
/// through the loading screen as the map does; setup runs in the scene build, before any Awake.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Play clears this and the scene builder sets it, so a new value means a scene load has
    /// happened. Tests find a reload by comparing it with an earlier instance.
    /// </summary>
    public static LevelScene Current;
    public LANROREX_GameManager game; public LANROREX_GameMode mode; public UINGUI ui; public UINGUIHUD hud;
    public UINGUIWavePreview preview; public UINGUICreeps creeps; public UINGUIOverlay overlay; public GUI_Messages messages;
    public UINGUITowerButtons towerButtons; public UINGUITowerInfo towerInfo; public UINGUIAbilityButtons abilityButtons;
    public UINGUIPauseMenu pause; public UINGUIGameOverMenu gameOver; public GUI_FastBuildButton fastBuild; public GUI_ResourceUpdater coins;
    public GameObject ffButton, slowButton, previewButton, normalOnly, bigWaveOnly;
    public GameControl control; public ResourceManager resources; public SpawnManager spawn, spawnBigWave; public BuildManager build;
    public PlatformTD platform; public AbilityManager abilities; public PerkManager perks; public CameraControl cameraControl;
    public Camera mainCamera; public PathTD path; public LANROREX_ParticleEnd end;
    public UnitCreep creep, flyer, boss;            // prefabs; boss "SpiderV1" can be owned as a tower
    public UnitTower arrow, canon, block, spider;   // prefabs, BuildManager IDs 0..3
    /// <summary>
    /// These are the four message windows, each with an OK child, that Ok scans for the open one.
    /// </summary>
    GameObject[] boxes;

    public static void Play(string gameMode = "normal", Action<LevelScene> setup = null)
    {
        // This is cleared before loading, so Start waits for this load's scene and not an earlier
        // one.
        Current = null;
        Scenes.RegisterLaunch();
        Host.RegisterScene("Level1", () => { Current = new LevelScene(); if (setup != null) setup(Current); });
        Scenes.Datas();
        LANROREX_SavedVariables.Init();
        // The player is created only if missing, so a reload in the same test keeps the progress
        // already saved.
        if (LANROREX_SavedVariables.GetSavedPlayer(0) == null) LANROREX_SavedVariables.CreatePlayer(0);
        // The current level is always the profile's first level.
        LANROREX_SavedVariables.SetCurLevel(LANROREX_SavedVariables.SelectPlayer(0).tSavedLevels[0]);
        EncryptedPlayerPrefs.SetString("mode", gameMode);
        LANROREX_Loading.GetInstance().LoadLevel("Level1");
    }

    /// <summary>Plays the level until the frame after the HUD shows (the tip is then open).</summary>
    public static LevelScene Start(string gameMode = "normal", Action<LevelScene> setup = null)
    {
        Play(gameMode, setup);
        // The loop waits for a built scene, at least one second since load and an enabled UI, for
        // at most 300 frames. The extra step after it gives the frame after the HUD shows.
        for (int i = 0; i < 300 && (Current == null || Time.timeSinceLevelLoad < 1 || !Current.ui.enabled); i++) Host.Step(Host.FrameTime);
        Host.Step(Host.FrameTime);
        return Current;
    }

    /// <summary>Clicks OK on the open message.</summary>
    public void Ok()
    {
        // Each active box gets its OK clicked, and nothing happens when none is open.
        foreach (GameObject m in boxes) if (m.activeInHierarchy) UICamera.Click(m.transform.Find("OK").gameObject);
    }

    /// <summary>
    /// The interval defaults to 1 s and every subwave uses the scene's single path.
    /// </summary>
    public SubWave Sub(UnitCreep unit, int count, float interval = 1) { return new SubWave { unit = unit.gameObject, count = count, interval = interval, path = path }; }
    public static Wave Wave(int score, params SubWave[] subWaves) { return new Wave { score = score, subWaves = subWaves }; }

    /// <summary>A tower placed in the scene (TWEAK_PreplaceTower).</summary>
    public UnitTower Preplace(UnitTower prefab, Vector3 pos)
    {
        // The copy of the prefab, not the prefab, is placed, marked with TWEAK_PreplaceTower and
        // returned.
        var go = (GameObject)Object.Instantiate(prefab.gameObject, pos, Quaternion.identity);
        go.AddComponent<TWEAK_PreplaceTower>();
        return go.GetComponent<UnitTower>();
    }

    LevelScene()
    {
        Scenes.Datas();
        // Each call gives a move speed, then full HP.
        creep = Creep("Creep", 3, 10); flyer = Creep("Flyer", 5, 10); boss = Creep("SpiderV1", 2, 30);
        // The chained assignment sets both flags to true.
        flyer.flying = boss.bCanBeOwnAsTower = true;
        (boss.animationBody = Host.Child(boss.gameObject, "Body")).AddComponent<SkinnedMeshRenderer>();
        // Each call gives damage, then cost.
        arrow = Tower("TowerArrow", 4, 20); canon = Tower("TowerCanon", 8, 40); block = Tower("TowerBlock", 0, 5); spider = Tower("SpiderV1", 6, 60);
        block.type = _TowerType.Block;

        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(40, 0.1f, 40);
        path = new GameObject("Path").AddComponent<PathTD>();
        // The path runs from x -10 to x 10 along z 0.
        path.waypoints = new[] { At(path.gameObject, "Start", new Vector3(-10, 0, 0)), At(path.gameObject, "End", new Vector3(10, 0, 0)) };
        end = path.waypoints[1].gameObject.AddComponent<LANROREX_ParticleEnd>();
        end.ps = end.gameObject.AddComponent<ParticleSystem>();
        platform = new GameObject("Platform").AddComponent<PlatformTD>();
        // The "Grid" tag, position and collider size set the 6 by 4 area at z 4 where towers can
        // be built.
        platform.tag = "Grid";
        platform.transform.position = new Vector3(0, 0, 4);
        platform.gameObject.AddComponent<BoxCollider>().size = new Vector3(6, 0.2f, 4);
        // One TowerAvailability is added for each of 0, 1 and 2.
        for (int i = 0; i < 3; i++) platform.towerAvaiList.Add(new TowerAvailability(i));
        normalOnly = new GameObject("NormalOnly"); bigWaveOnly = new GameObject("BigWaveOnly");

        var managers = new GameObject("GameControl");
        mode = managers.AddComponent<LANROREX_GameMode>();
        control = managers.AddComponent<GameControl>();
        resources = managers.AddComponent<ResourceManager>();
        // Coins start at 100. Stars has no value set.
        resources.resources = new[] { new Resource { name = "Coins", iconName = "coin", value = 100 }, new Resource { name = "Stars", iconName = "star" } };
        build = managers.AddComponent<BuildManager>();
        // The order of this list gives the BuildManager IDs of the four tower prefabs.
        build.towerList = new List<UnitTower> { arrow, canon, block, spider };
        build.indicator = Host.Child(managers, "Indicator"); build.indicator2 = Host.Child(managers, "Indicator2");
        abilities = managers.AddComponent<AbilityManager>();
        abilities.abilityList.Add(new Ability { name = "AirStrike", icon = new Texture { name = "AirStrike" }, enabled = false, damage = 20 });
        perks = managers.AddComponent<PerkManager>();
        spawn = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        // These are the default three normal-mode waves. The tests' setup replaces them before the
        // scene starts.
        spawn.waves = new[] { Wave(10, Sub(creep, 2, 1.5f)), Wave(20, Sub(boss, 1)), Wave(30, Sub(creep, 3, 0.5f), Sub(flyer, 4, 0.5f)) };
        spawnBigWave = new GameObject("SpawnManagerBigWave").AddComponent<SpawnManager>();
        spawnBigWave.waves = new[] { Wave(50, Sub(creep, 10, 0.5f)) };
        mode.goSpawnManagerNormal = spawn.gameObject; mode.goSpawnManagerBigWave = spawnBigWave.gameObject;
        // The mode's starting money is 200 in normal mode and 500 in big-wave mode, and big-wave
        // mode enables the "SpiderV1" tower.
        mode.iMoneyModeNormal = 200; mode.iMoneyModeBigWave = 500; mode.scrptResourceManager = resources;
        mode.tgoToDeactivateNormal = new[] { bigWaveOnly }; mode.tgoToDeactivateBigWave = new[] { normalOnly };
        mode.tsTowerToEnableInWaveMode = new[] { "SpiderV1" };
        game = new GameObject("GameManager").AddComponent<LANROREX_GameManager>();

        mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        mainCamera.tag = "MainCamera";
        mainCamera.transform.rotation = Quaternion.Euler(60, 0, 0);
        // The assignment inside the call moves the main camera and places the CameraControl object
        // at the same point, (0, 10, -5).
        cameraControl = At(null, "CameraControl", mainCamera.transform.position = new Vector3(0, 10, -5)).gameObject.AddComponent<CameraControl>();
        cameraControl.tag = "CameraInGame";
        cameraControl.curCam = mainCamera; cameraControl.trsfCamTarget2 = mainCamera.transform; cameraControl.colRayCast = ground;
        cameraControl.curveXHeightRotate = new AnimationCurve();
        cameraControl.trsfCameraSpawnPosition = At(null, "CameraSpawnPosition", new Vector3(-10, 4, -4));

        GameObject cam = Scenes.NguiCamera(), root = cam.transform.parent.gameObject;
        // This puts the NGUI camera on layer 5, and the root carries the tag "GUI_InGame".
        cam.layer = 5;
        root.tag = "GUI_InGame";
        UIRoot uiRoot = root.GetComponent<UIRoot>();
        // UINGUI must exist before any Window call, because Window stores it in each window.
        ui = root.AddComponent<UINGUI>();
        (ui.lbGlobalMessage = C<UILabel>(cam, "GlobalMessage").gameObject).SetActive(false);

        ui.uiHUD = hud = Window<UINGUIHUD>(cam, "HUD");
        // One button fills both the button field and its root object field.
        hud.goBtnSpawn = (hud.buttonSpawn = Button(hud.gameObject, "Spawn", hud, "OnSpawnButton")).rootObj;
        hud.buttonFastForward = Button(hud.gameObject, "FastForward", ui, "OnFFButton");
        ffButton = hud.buttonFastForward.rootObj; hud.sprtForward = hud.buttonFastForward.spriteIcon;
        NGUIButton slow = Button(hud.gameObject, "SlowMotion", ui, "OnSlowMotionButton");
        slowButton = slow.rootObj; hud.sprtSlow = slow.spriteIcon;
        hud.pm = perks;
        ui.scrptFastBuildButton = fastBuild = C<GUI_FastBuildButton>(hud.gameObject, "FastBuild");
        fastBuild.scrptNGUI = ui;
        ui.goBtnFastBuild = hud.goBtnFastBuild = fastBuild.gameObject;
        // Filled runs first so that goAddPoint exists, and then it is hidden.
        Filled(fastBuild).goAddPoint.SetActive(false);
        (coins = C<GUI_ResourceUpdater>(hud.gameObject, "Coins")).lbl = coins.gameObject.AddComponent<UILabel>();
        (hud.scrptBossMessage = Filled(C<GUI_BossMessage>(cam, "BossMessage"))).gameObject.SetActive(false);
        Filled(hud).goBlackBand.SetActive(false);

        ui.uiWavePreview = preview = Window<UINGUIWavePreview>(cam, "WavePreview");
        preview.panel = Host.Child(preview.gameObject, "Panel");
        preview.previewObj = C<UISprite>(preview.panel, "Preview").gameObject;
        preview.sprtWaveInfosBg = C<UISprite>(preview.panel, "Infos");
        NGUIButton open = Button(preview.panel, "Open", ui, "OnShowWavePreviewInfos");
        previewButton = open.rootObj; preview.sprtWavePreview = open.spriteIcon;
        Filled(preview);

        (ui.uiCreeps = creeps = Window<UINGUICreeps>(cam, "Creeps")).uiroot = uiRoot;
        Filled(creeps);
        (ui.uiOverlay = overlay = Window<UINGUIOverlay>(cam, "Overlay")).uiroot = uiRoot;
        overlay.dmgOverlayObject = C<UILabel>(overlay.gameObject, "Damage").gameObject;
        overlay.rscOverlayObject = C<UILabel>(overlay.gameObject, "Gain").gameObject;
        overlay.goCoins = Filled(Host.Prefab("Coin").AddComponent<GuiCoins>()).gameObject;
        Filled(overlay);

        ui.scMessage = messages = C<GUI_Messages>(cam, "Messages");
        messages.goImgToDuplicate = Filled(C<GUI_Sprite>(messages.gameObject, "Image")).gameObject;
        Filled(messages);
        // Ok scans this list, so a new message window needs adding here.
        boxes = new[] { messages.goMessageOK, messages.goMessageOKImage, messages.goMessageImage, messages.goMessageAbility };
        // Each box gets an OK button wired to the messages component's OK method and starts
        // hidden.
        foreach (GameObject m in boxes) { Button(m, "OK", messages, "OK"); m.SetActive(false); }
        messages.goPanel.SetActive(false);
        messages.goImgToDuplicate.SetActive(false);

        (ui.uiTowerButtons = towerButtons = Window<UINGUITowerButtons>(cam, "TowerButtons")).uiroot = uiRoot;
        towerButtons.tooltipObj = C<UISprite>(towerButtons.gameObject, "Tooltip").gameObject;
        Button(towerButtons.tooltipObj, "Buy", towerButtons, "OnBuyCurTower");
        Button(towerButtons.tooltipObj, "Back", towerButtons, "OnBackFromBuyTower");
        Filled(towerButtons);
        ui.uiTowerInfo = towerInfo = Window<UINGUITowerInfo>(cam, "TowerInfo");
        towerInfo.butUpgrade = Button(towerInfo.gameObject, "Upgrade", towerInfo, "OnUpgradeButton");
        towerInfo.butSell = Button(towerInfo.gameObject, "Sell", towerInfo, "OnSellButton");
        towerInfo.rscTooltipObj = C<UISprite>(towerInfo.gameObject, "RscTooltip").gameObject;
        Filled(towerInfo);
        ui.uiAbilityButtons = abilityButtons = Window<UINGUIAbilityButtons>(cam, "AbilityButtons");
        abilityButtons.abilityButtons.Add(new NGUIButton { rootObj = Button(abilityButtons.gameObject, "ButtonAbility1", null, null).rootObj }); // as a scene holds it: set up by InitButtons only when an ability is active
        abilityButtons.tooltipObj = C<UISprite>(abilityButtons.gameObject, "Tooltip").gameObject;
        Filled(abilityButtons);
        ui.uiPauseMenu = pause = Filled(Window<UINGUIPauseMenu>(cam, "Pause"));
        ui.uiGameOverMenu = gameOver = Window<UINGUIGameOverMenu>(cam, "GameOver");
        gameOver.tgoStars = new GameObject[3];
        // The three stars, Star1 to Star3, are set before Filled runs, so Filled keeps them and
        // they start hidden.
        for (int i = 0; i < 3; i++) (gameOver.tgoStars[i] = Host.Child(gameOver.gameObject, "Star" + (i + 1))).SetActive(false);
        Filled(gameOver);
    }

    /// <summary>
    /// Every window points back to the scene's UINGUI.
    /// </summary>
    T Window<T>(GameObject parent, string name) where T : UINGUIWindow
    {
        T w = C<T>(parent, name);
        w.scrptNGUIParent = ui;
        return w;
    }

    /// <summary>
    /// Each call adds a new child of parent named name and returns the component added to it.
    /// </summary>
    static T C<T>(GameObject parent, string name) where T : Component { return Host.Child(parent, name).AddComponent<T>(); }

    static Transform At(GameObject parent, string name, Vector3 pos)
    {
        // A null parent makes a root object instead of a child.
        Transform t = (parent != null ? Host.Child(parent, name) : new GameObject(name)).transform;
        t.position = pos;
        return t;
    }

    /// <summary>Fills the unset public fields with new children: NGUI items (one in each empty list) and objects.</summary>
    static T Filled<T>(T c) where T : Component
    {
        // Only fields still null or lists still empty are filled, so fields set before this call
        // are kept.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // For a non-generic type e is null. IsAssignableFrom(null) returns false, so array
            // fields get no item here.
            Type t = f.FieldType, e = t.IsGenericType ? t.GetGenericArguments()[0] : null;
            var list = f.GetValue(c) as IList;
            // An empty NGUIItem field gets an item named after the field, and an empty list gets
            // one named after the field plus "1".
            if (typeof(NGUIItem).IsAssignableFrom(t) && f.GetValue(c) == null) f.SetValue(c, Item(t, c.gameObject, f.Name));
            else if (list != null && list.Count == 0 && typeof(NGUIItem).IsAssignableFrom(e)) list.Add(Item(e, c.gameObject, f.Name + "1"));
        }
        // Host.Fill gets the remaining fields and the component's own object.
        return Host.Fill(c, c.gameObject);
    }

    /// <summary>An NGUI item: a sprite with its labels ("Label", "lblHp", "lblSpeed"), or a button ("Icon", "Label").</summary>
    static NGUIItem Item(Type t, GameObject parent, string name)
    {
        // Buttons get no handler here.
        if (t == typeof(NGUIButton)) return Button(parent, name, null, null);
        GameObject go = C<UISprite>(parent, name).gameObject;
        foreach (string l in new[] { "Label", "lblHp", "lblSpeed" }) C<UILabel>(go, l);
        // Each sprite holds the three labels. NGUIRscItem2 gets its own type, and every other item
        // type gets an NGUIRscItem.
        return t == typeof(NGUIRscItem2) ? new NGUIRscItem2(go) : new NGUIRscItem(go);
    }

    static NGUIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        GameObject go = Host.Child(parent, name);
        UIButton b = go.AddComponent<UIButton>();
        // A null target leaves the button with no handler.
        if (target != null) b.onClick.Add(new EventDelegate(target, method));
        C<UISprite>(go, "Icon");
        C<UILabel>(go, "Label");
        return new NGUIButton(go);
    }

    static UnitCreep Creep(string name, float speed, float hp)
    {
        var c = Host.Prefab(name).AddComponent<UnitCreep>();
        // Every creep drops 5 coins and scores 2.
        c.unitName = name; c.moveSpeed = speed; c.fullHP = hp; c.valueMin = new[] { 5 }; c.score = 2;
        // The collider is raised half a unit, so its centre sits above the creep's origin.
        c.gameObject.AddComponent<SphereCollider>().center = new Vector3(0, 0.5f, 0);
        return c;
    }

    static UnitTower Tower(string name, float damage, int cost)
    {
        var t = Host.Prefab(name).AddComponent<UnitTower>();
        // Every tower shares range 4 and a cooldown of 0.5 s. Cost is a single-entry array.
        t.unitName = t.iconName = name; t.damageMin = t.damageMax = damage; t.range = 4; t.cooldown = 0.5f; t.cost = new[] { cost };
        t.gameObject.AddComponent<BoxCollider>();
        // The detector child carries a trigger capsule collider.
        var d = Host.Child(t.gameObject, "Detector").AddComponent<AI_CreepDetector>();
        (d.capsCollider = d.gameObject.AddComponent<CapsuleCollider>()).isTrigger = true;
        return t;
    }

    /// <summary>A left-button drag of dx pixels from a screen point (the centre by default), held until the camera settles, then released.</summary>
    public static void Drag(float dx, Vector3? from = null)
    {
        // The default start point is (640, 360).
        Vector3 p = from ?? new Vector3(640, 360, 0);
        Input.PressMouse(0, p);
        Host.Step(Host.FrameTime);
        // The mouse moves dx in ten equal steps, one step each frame.
        for (int i = 1; i <= 10; i++) { Input.mousePosition = p + new Vector3(dx, 0, 0) * i / 10; Host.Step(Host.FrameTime); }
        // The button is held one second so the camera settles, and another second passes after
        // release.
        Host.Run(1);
        Input.ReleaseMouse(0, Input.mousePosition);
        Host.Run(1);
    }

    /// <summary>The mouse wheel turned for five frames, then time for the camera to settle.</summary>
    public static void Wheel(float v)
    {
        // The wheel axis is set again in each of the five frames, then the camera gets two seconds
        // to settle.
        for (int i = 0; i < 5; i++) { Input.SetAxis("Mouse ScrollWheel", v); Host.Step(Host.FrameTime); }
        Host.Run(2);
    }
}
