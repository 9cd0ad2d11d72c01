/*
 * Builds in code the objects of the scenes the launch visits and the loading-screen prefab, and
 * registers them with Host: each scene under a name and the prefab under a resources path.
 * RegisterLaunch must run before the first scene is loaded, as Program does. The helpers Tween,
 * Clip, Window, NguiCamera and Datas make the parts that LoadingPrefab and Menu assign to the
 * scripts' public fields. Tweens are created disabled, with finish handlers given by method name,
 * so a script starts each one with Play and is then called back on that method.
 */
using System;
using UnityEngine;

/// <summary>
/// The engine's part at launch: the scenes and the prefab that the launch reaches, built in code
/// with the fields a scene would assign (Unity's scene files are not written).
/// </summary>
public static class Scenes
{
    public static void RegisterLaunch()
    {
        // The first scene holds only one object, Boot, with LANROREX_FirstScene.
        Host.RegisterScene("First", () => new GameObject("Boot").AddComponent<LANROREX_FirstScene>());
        // The Loading scene holds only an empty object; the loading screen itself is the prefab
        // registered below.
        Host.RegisterScene("Loading", () => new GameObject("LoadingScene"));
        Host.RegisterScene("Menu", Menu);
        Host.RegisterResource("LANROREX/LANROREX_Loading", LoadingPrefab());
    }

    /// <summary>
    /// Only TweenPosition and TweenScale get from and to; any other UITweener type gets only its
    /// duration. The tween is left disabled, so it does nothing until a script calls Play on it.
    /// With a null onFinished no handler is added, as for the credits tween in Menu.
    /// </summary>
    public static T Tween<T>(GameObject go, Vector3 from, Vector3 to, float duration, MonoBehaviour target, string onFinished) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        var pos = tween as TweenPosition;
        if (pos != null) { pos.from = from; pos.to = to; }
        var scale = tween as TweenScale;
        if (scale != null) { scale.from = from; scale.to = to; }
        tween.duration = duration;
        tween.enabled = false;
        if (onFinished != null) tween.onFinished.Add(new EventDelegate(target, onFinished));
        return tween;
    }

    /// <summary>
    /// The event sits at time equal to length, so it fires as the clip ends and calls endEvent on
    /// the animated object's scripts. For example, Clip("GoTunnel", 3f, "AnimationEnd") calls
    /// AnimationEnd after 3 seconds.
    /// </summary>
    public static AnimationClip Clip(string name, float length, string endEvent = null)
    {
        var clip = new AnimationClip { name = name, length = length };
        if (endEvent != null) clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
        return clip;
    }

    /// <summary>The persistent loading screen, LANROREX/LANROREX_Loading.</summary>
    public static GameObject LoadingPrefab()
    {
        GameObject go = Host.Prefab("LANROREX_Loading");
        var loading = go.AddComponent<LANROREX_Loading>();
        loading.goPanel = Host.Child(go, "Panel");
        // The panel starts inactive, so the loading screen stays hidden until its script shows it.
        loading.goPanel.SetActive(false);
        loading.scrptAnchorCenter = Host.Child(loading.goPanel, "AnchorCenter").AddComponent<UIAnchor>();
        loading.scrptAnchorBottom = Host.Child(loading.goPanel, "AnchorBottom").AddComponent<UIAnchor>();
        loading.acClosingGate = Host.Child(go, "ClosingGate").AddComponent<AudioSource>();
        loading.acOpeningGate = Host.Child(go, "OpeningGate").AddComponent<AudioSource>();
        // Both tweens sit on the root and drive its localPosition. Show slides from y 800 down to
        // 0 in half a second and calls TweenFinished; hide slides back up and calls
        // TweenHideFinished.
        loading.tweenShow = Tween<TweenPosition>(go, new Vector3(0, 800, 0), Vector3.zero, 0.5f, loading, "TweenFinished");
        loading.tweenHide = Tween<TweenPosition>(go, Vector3.zero, new Vector3(0, 800, 0), 0.5f, loading, "TweenHideFinished");
        return go;
    }

    /// <summary>The NGUI root with its camera tagged CameraNGUI; returns the camera's object.</summary>
    public static GameObject NguiCamera()
    {
        var root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        GameObject cam = Host.Child(root, "Camera");
        cam.tag = "CameraNGUI";
        // The UI camera is orthographic, as NGUI draws its widgets flat.
        cam.AddComponent<Camera>().orthographic = true;
        return cam;
    }

    /// <summary>
    /// A window is a child of parent with a GUI_MenuWindow and a Button child. It has one show
    /// tween, scaling from 0 to 1 in 0.3 s and calling TweenShowFinished. It has one hide tween,
    /// scaling from 1 to 0 and calling TweenHideFinished.
    /// </summary>
    public static GUI_MenuWindow Window(GameObject parent, string name)
    {
        GameObject go = Host.Child(parent, name);
        var window = go.AddComponent<GUI_MenuWindow>();
        Host.Child(go, "Button").AddComponent<UIButton>();
        window.tTweenShow = new UITweener[] { Tween<TweenScale>(go, Vector3.zero, Vector3.one, 0.3f, window, "TweenShowFinished") };
        window.tTweenHide = new UITweener[] { Tween<TweenScale>(go, Vector3.one, Vector3.zero, 0.3f, window, "TweenHideFinished") };
        return window;
    }

    /// <summary>The game's data object with a small level list (five castles of one level) and the towers src names.</summary>
    public static LANROREX_Datas Datas()
    {
        var datas = new GameObject("Datas").AddComponent<LANROREX_Datas>();
        // Level i has level, castle and level-in-castle index i. Only level 0 is unlocked, and the
        // names run from Level1 to Level5.
        datas.tDefaultLevels = new Level[5];
        for (int i = 0; i < datas.tDefaultLevels.Length; i++)
            datas.tDefaultLevels[i] = new Level { iLevelIndice = i, iCastleIndice = i, iLevelWithCastleIndice = i, bIsUnlocked = i == 0, sLevelName = "Level" + (i + 1) };
        datas.tTowersName = new[] { "TowerArrow", "TowerCanon", "TowerBlock", "SpiderV1" };
        datas.bFreeVersion = true;
        datas.bEarlyAccess = true;
        datas.bEnableShare = true;
        // Only the full-version and default addresses are set. GetCurUrl therefore gives a set
        // address only on platforms outside its iPhone, Android and OS X cases.
        datas.sFullVersionUrl = "https://store.example.com/full-version";
        datas.sDefaultStoreUrl = "https://store.example.com/game";
        return datas;
    }

    /// <summary>The Menu scene: main menu, its windows, door, camera tunnel, credits, music, perks and analytics.</summary>
    public static void Menu()
    {
        // The return value is unused; the data object stays in the scene as Datas.
        Datas();
        new GameObject("Analytics").AddComponent<UnityAnalyticsIntegration>();
        new GameObject("PerkManager").AddComponent<PerkManager>();
        GameObject ui = NguiCamera();
        // The music source is a separate object, not a child of MenuMusic. Program later reads it
        // through LANROREX_MenuMusic.instance to report whether it plays.
        new GameObject("MenuMusic").AddComponent<LANROREX_MenuMusic>().acMenuMusic = new GameObject("Music").AddComponent<AudioSource>();

        var door = new GameObject("Door").AddComponent<GUI_Door>();
        door.aniSolver = door.gameObject.AddComponent<Animation>();
        // Both door clips last 1.5 s and have no end event. Each is added to the Animation under
        // its own name so it can be played by that name.
        door.acOpen = Clip("DoorOpen", 1.5f);
        door.acOpenOnce = Clip("DoorOpenOnce", 1.5f);
        door.aniSolver.AddClip(door.acOpen, door.acOpen.name);
        door.aniSolver.AddClip(door.acOpenOnce, door.acOpenOnce.name);
        Host.Fill(door);

        var camera = new GameObject("Main Camera");
        // The MainCamera tag makes this the camera that Camera.main returns.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var cameraMenu = camera.AddComponent<AI_CameraMenu>();
        cameraMenu.aniSolver = camera.AddComponent<Animation>();
        // The 3-second GoTunnel clip ends with an AnimationEnd event. That event reaches the
        // scripts on this camera object, AI_CameraMenu among them.
        cameraMenu.acGoTunnel = Clip("GoTunnel", 3f, "AnimationEnd");
        cameraMenu.aniSolver.AddClip(cameraMenu.acGoTunnel, cameraMenu.acGoTunnel.name);
        GameObject sphere = Host.Child(camera, "WhiteSphere");
        cameraMenu.scrptSphere = sphere.AddComponent<AI_WhiteSphere>();
        cameraMenu.scrptSphere.rdr = sphere.AddComponent<MeshRenderer>();
        Host.Fill(cameraMenu);

        var menu = new GameObject("MainMenu").AddComponent<GUI_MainMenu>();
        menu.scrptDoor = door;
        menu.scrptCameraMenu = cameraMenu;
        // The three windows become children of the NGUI camera object.
        menu.scrptGUIStart = Window(ui, "Start");
        menu.scrptGUISlot = Window(ui, "Slots");
        menu.scrptGUIStartBg = Window(ui, "StartBackground");
        GameObject credits = Host.Child(ui, "Credits");
        menu.scrptGUICredits = credits.AddComponent<GUI_Credits>();
        // The credits tween has no finish handler.
        menu.scrptGUICredits.tweenShow = Tween<TweenScale>(credits, Vector3.zero, Vector3.one, 0.3f, null, null);
        // The credits object is deactivated after its parts are added, so the credits start
        // hidden.
        credits.SetActive(false);
    }
}
