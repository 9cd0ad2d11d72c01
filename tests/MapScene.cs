/*
 * Builds the MenuMap scene for the map tests. It is made of a UI camera with the map GUI, its
 * buttons and windows, a perk menu, a map camera over a ground collider, and five castles.
 * Register hooks Build up to the "MenuMap" name and registers bare objects for the Market and
 * Level scenes, so a test can tell which scene loaded by name. Build wires every reference the map
 * components read, so each field must be set before the scene starts.
 */
using UnityEngine;

/// <summary>The MenuMap scene as the scene wires it (castles on layer 8 along z, UI on layer 31), and the scenes it loads.</summary>
public static class MapScene
{
    public static void Register()
    {
        // The launch scenes come first so the map can be reached from the main menu as well as
        // loaded directly.
        Scenes.RegisterLaunch();
        Host.RegisterScene("MenuMap", Build);
        Host.RegisterScene("Market", () => new GameObject("MarketScene"));
        // Level names run from "Level1" to "Level5", so castle i loads "Level" + (i + 1).
        for (int i = 1; i <= 5; i++) Host.RegisterScene("Level" + i, () => new GameObject("LevelScene"));
    }

    /// <summary>
    /// Creates a named child and returns the component it adds to that child.
    /// </summary>
    static T Comp<T>(GameObject parent, string name) where T : Component { return Host.Child(parent, name).AddComponent<T>(); }

    /// <summary>
    /// Creates a named child that starts inactive, for windows and markers the map code shows
    /// later.
    /// </summary>
    static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Host.Child(parent, name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        GameObject go = Host.Child(parent, name);
        // The UI layer and a BoxCollider let the NGUI camera raycast hit the button. A click calls
        // the method with that name on the target through an EventDelegate.
        go.layer = 31;
        // Each button sits at the same local corner position. MapTests moves "Home" over a castle
        // and then puts it back here.
        go.transform.localPosition = new Vector3(-8, 4.5f, 1);
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
        return go;
    }

    static GameObject[] Stars(GameObject castle, string name)
    {
        // Each castle gets three inactive star objects, named with an index suffix from 0 to 2.
        var stars = new GameObject[3];
        for (int i = 0; i < 3; i++) stars[i] = Hidden(castle, name + i);
        return stars;
    }

    public static void Build()
    {
        // Shared game data is built first, because the components below read it.
        Scenes.Datas();
        new GameObject("MenuMusic").AddComponent<LANROREX_MenuMusic>().acMenuMusic = new GameObject("Music").AddComponent<AudioSource>();
        // The order of resources matters: index 0 is "Gold" and index 1 is "Star", which the share
        // test reads by index.
        new GameObject("ResourceManager").AddComponent<ResourceManager>().resources = new[] { new Resource { name = "Gold" }, new Resource { name = "Star" } };
        new GameObject("PerkManager").AddComponent<PerkManager>().perkList.Add(new Perk { name = "PerkA", costs = new[] { 0, 2 } });
        var thumbs = new GameObject("Thumbnails").AddComponent<LANROREX_MenuMapLevelThumbnails>();
        thumbs.tTextures = new Texture[5];
        // One named thumbnail texture per castle, matched by index.
        for (int i = 0; i < 5; i++) thumbs.tTextures[i] = new Texture2D { name = "Thumb" + i };

        GameObject ui = Scenes.NguiCamera();
        ui.layer = 31;
        var map = Host.Child(ui, "Map").AddComponent<GUI_MAP>();
        GameObject panel = map.goPanel = Host.Child(map.gameObject, "Panel");
        Button(panel, "Home", map, "GoHome");
        Button(panel, "Market", map, "GoMarket");
        Button(panel, "Perk", map, "ShowPerk");
        map.goBtnShare = Button(panel, "Share", map, "ShowShareWindow");
        map.lblStars = Comp<UILabel>(panel, "Stars");
        map.goStarBust = Host.Child(panel, "StarBurst");
        map.tweenStarBust = Scenes.Tween<TweenScale>(map.goStarBust, Vector3.zero, Vector3.one, 0.5f, null, null);
        map.sprtClickHere = Hidden(panel, "ClickHere").transform;
        Host.Child(panel, "EarlyAccessBanner").AddComponent<TWEAK_NotEarlyAccessDisabler>();
        // The level-info window is filled with Host.Fill once its buttons exist, then deactivated
        // so it only appears when a castle is picked.
        map.scrptGUILvlInfos = Scenes.Window(panel, "LevelInfos");
        GameObject w = map.scrptGUILvlInfos.gameObject;
        var infos = map.scrptLvlInfos = w.AddComponent<GUI_LevelInfos>();
        infos.scrptThumbnails = thumbs;
        Button(w, "Play", map, "Play");
        infos.goBtnPlayWave = Button(w, "PlayWave", map, "PlayAtWave");
        infos.goBigWaveButton = Button(w, "PlayBigWave", map, "PlayBigWave");
        infos.scrptBtnPlayBigWave = infos.goBigWaveButton.GetComponent<UIButton>();
        Host.Fill(infos);
        w.SetActive(false);
        map.goShareWindow = Hidden(ui, "ShareWindow");
        map.goThanksWindow = Hidden(ui, "ThanksWindow");
        map.goErrorWindow = Hidden(ui, "ErrorWindow");
        map.goWait = Hidden(ui, "Wait");
        (map.goEndFreeVersion = Hidden(ui, "EndFreeVersion")).AddComponent<GUI_BuyFullversion>();
        (map.goEarlyAccess = Hidden(ui, "EarlyAccess")).AddComponent<GUI_EarlyAccess>();
        Comp<GUI_RateMe>(ui, "RateMe");

        var perk = map.scPerkMenu = Comp<UINGUIPerkMenu>(ui, "PerkMenu");
        // The perk menu gets one button and one cost item, each with the child sprites and labels
        // the menu looks up.
        GameObject pm = perk.gameObject, pb = Host.Child(pm, "PerkButton"), cost = Host.Child(pm, "Cost");
        pb.AddComponent<UIButton>();
        foreach (string s in new[] { "Icon", "Icon2", "Background" }) Comp<UISprite>(pb, s);
        Comp<UILabel>(pb, "Label");
        cost.AddComponent<UISprite>();
        Comp<UILabel>(cost, "Label");
        perk.perkButtons.Add(new NGUIButton { rootObj = pb });
        perk.rscPerkCost.Add(new NGUIRscItem { rootObj = cost });
        perk.scrptMenuMap = map;
        perk.selectedHighlight = Host.Child(pm, "Highlight").transform;
        perk.lbNameUnderline = Comp<UISprite>(pm, "Underline");
        perk.lbPerkName = Comp<UILabel>(pm, "Name");
        perk.lbPerkDesp = Comp<UILabel>(pm, "Desp");
        perk.lbRequire = Comp<UILabel>(pm, "Require");
        perk.goBtnUndo = Host.Child(pm, "Undo");
        perk.buttonUnlock = Host.Child(pm, "Unlock");

        var cam = new GameObject("MapCamera");
        cam.transform.position = new Vector3(0, 10, 0);
        // The map camera looks down at 58 degrees. The ground collider, 400 by 400 and 0.1 thick,
        // is what its raycasts hit when dragging.
        cam.transform.rotation = Quaternion.Euler(58, -90, 0);
        var cm = map.scrptCameraMap = map.scrptCamera = cam.AddComponent<AI_CameraMap>();
        map.camMenu = cm.curCam = cam.AddComponent<Camera>();
        cm.asWind = cam.AddComponent<AudioSource>();
        cm.scrptSphere = Comp<AI_WhiteSphere>(cam, "WhiteSphere");
        cm.scrptSphere.rdr = cm.scrptSphere.gameObject.AddComponent<MeshRenderer>();
        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(400, 0.1f, 400);
        cm.colRayCast = ground;
        cm.trsfCamTarget2 = new GameObject("CameraTarget").transform;
        cm.trsfBlackTrans = new GameObject("BlackSlab").transform;
        map.psSelection = new GameObject("Selection").AddComponent<ParticleSystem>();

        for (int i = 0; i < 5; i++)
        {
            var go = new GameObject("Castle" + i) { layer = 8 };
            // Castles lie along z, starting at -10 and spaced 7.5 apart: -10, -2.5, 5, 12.5 and
            // 20. x stays at -6.25.
            go.transform.position = new Vector3(-6.25f, 0, -10 + 7.5f * i);
            // A sphere collider of radius 1.5 on layer 8 is what a click on a castle hits.
            go.AddComponent<SphereCollider>().radius = 1.5f;
            var castle = go.AddComponent<AI_CastleMenu>();
            castle.scrptMenuMap = map;
            castle.scrptThumbnails = thumbs;
            // Castle index and level index are equal, so castle i opens level i.
            castle.iCastleIndice = castle.iLevelIndice = i;
            castle.goQuadPreview = Comp<MeshRenderer>(go, "Preview").gameObject;
            castle.tgoStars = Stars(go, "Star");
            castle.tgoStarsBigWave = Stars(go, "BigWaveStar");
            castle.aniDoor = Comp<Animation>(go, "Door");
            // The door animation gets a one-second "OpenDoorDungeon" clip that the castle plays
            // when its level is revealed.
            castle.aniDoor.AddClip(Scenes.Clip("OpenDoorDungeon", 1f), "OpenDoorDungeon");
        }
    }
}
