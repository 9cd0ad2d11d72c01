/*
 * Builds the Market scene from plain objects and drives it through the loading screen, the tower
 * buttons and the description panel. MarketScene.Build puts a three-step orc chain and a single
 * dragon into a LANROREX_TowerMarket showroom. It then hangs GUI_Market, one tower button and the
 * description's Next, Prev, Back and Home buttons under one panel. The test clicks through the orc
 * evolutions, checking the shown tower and the visible arrows at each step, reopens a tower, tries
 * a showroom with no first tower, and leaves for MenuMap with no logged error.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MarketScene;

/// <summary>The "Market" scene: tower buttons, the showroom with its evolution chain, the description panel.</summary>
public static class MarketScene
{
    /// <summary>
    /// The click calls the method named by the string on target, through an EventDelegate on the
    /// new UIButton; every button in these tests is wired this way.
    /// </summary>
    public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        GameObject go = Host.Child(parent, name);
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
        return go;
    }

    /// <summary>The active object of that name.</summary>
    public static GameObject Find(string name) { return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().First(t => t.name == name).gameObject; }

    /// <summary>
    /// The tests later read this AudioSource back through LANROREX_MenuMusic.instance.
    /// </summary>
    public static void Music() { new GameObject("MenuMusic").AddComponent<LANROREX_MenuMusic>().acMenuMusic = new GameObject("Music").AddComponent<AudioSource>(); }

    static UnitTower Tower(GameObject go, int cost, UnitTower next)
    {
        var t = go.AddComponent<UnitTower>();
        // Damage is a tenth of the cost: the orc chain's 30, 60 and 90 give 3, 6 and 9, so
        // TowerOrcV1's description lists "Level 2 : Damage 6.0".
        t.unitName = go.name; t.cost = new[] { cost }; t.damageMin = t.damageMax = cost / 10f;
        t.nextLevelTower = next != null ? next.gameObject : null;
        t.goShadow = Host.Child(go, "Shadow");
        return t;
    }

    public static void Build()
    {
        GameObject ui = Scenes.NguiCamera();
        Music();
        // The chain is built from its end because each tower needs its next level already made:
        // orc3 has none, orc2 points to orc3 and orc1 to orc2.
        UnitTower orc3 = Tower(Host.Prefab("TowerOrcV3"), 90, null), orc2 = Tower(Host.Prefab("TowerOrcV2"), 60, orc3);
        UnitTower orc1 = Tower(Host.Prefab("TowerOrcV1"), 30, orc2), dragon = Tower(Host.Prefab("TowerDragonV1"), 50, null);
        var market = new GameObject("Showroom").AddComponent<LANROREX_TowerMarket>();
        market.tTowers = new[] { orc1, orc2, orc3, dragon };
        market.trsfSpawnPoint = new GameObject("SpawnPoint").transform;
        market.trsfSpawnPoint.position = new Vector3(0, 0, 5);
        // firstTower is a separate dragon that is not in tTowers; the test expects it hidden once
        // another tower is shown.
        market.firstTower = Tower(new GameObject("TowerDragonV1"), 50, null);

        GameObject panel = Host.Child(ui, "Panel");
        var gui = panel.AddComponent<GUI_Market>();
        gui.panel = panel.AddComponent<UIPanel>();
        gui.scrptMarket = market;
        gui.goPanelTowerButtons = Host.Child(panel, "TowerButtons");
        GameObject b = Host.Child(gui.goPanelTowerButtons, "BtnTowerOrcV1");
        var tb = b.AddComponent<GUI_TowerButton>();
        tb.scrptMarket = gui;
        tb.sprt = b.AddComponent<UISprite>();
        tb.sprt.spriteName = "TowerOrcV1";
        gui.goPanelTowerInfos = Host.Child(panel, "TowerInfos");
        var desc = gui.scrptDescription = gui.goPanelTowerInfos.AddComponent<GUI_TowerDescription>();
        desc.scrptTowerMarket = market;
        desc.lblTowerName = Host.Child(gui.goPanelTowerInfos, "Name").AddComponent<UILabel>();
        desc.lblTowerDescription = Host.Child(gui.goPanelTowerInfos, "Description").AddComponent<UILabel>();
        desc.goBtnNext = Button(gui.goPanelTowerInfos, "Next", gui, "NextTower");
        desc.goBtnPrev = Button(gui.goPanelTowerInfos, "Prev", gui, "PrevTower");
        Button(gui.goPanelTowerInfos, "Back", gui, "HideTowerDescription");
        Button(panel, "Home", gui, "Home");
    }
}

public class MarketTests : GameTest
{
    [Fact]
    public void MarketShowsEachTowerAndWalksItsEvolutions()
    {
        Scenes.RegisterLaunch();
        Host.RegisterScene("Market", MarketScene.Build);
        Host.RegisterScene("MenuMap", () => Scenes.NguiCamera());
        LANROREX_Loading.GetInstance().LoadLevel("Market");
        // Waits for both the scene switch and the loading panel going inactive, so the clicks
        // below reach a fully shown scene.
        RunUntil(() => Application.loadedLevelName == "Market" && !LANROREX_Loading.instance.goPanel.activeSelf);
        var gui = Object.FindObjectOfType<GUI_Market>();
        var desc = gui.scrptDescription;
        Assert.True(LANROREX_MenuMusic.instance.acMenuMusic.isPlaying);
        Assert.True(gui.goPanelTowerButtons.activeInHierarchy && !gui.goPanelTowerInfos.activeInHierarchy);
        UnitTower first = gui.scrptMarket.firstTower;
        void Shows(string name, bool next, bool prev)
        {
            Assert.Equal(name, gui.scrptMarket.GetSelectedTower().name);
            Assert.Equal((next, prev), (desc.goBtnNext.activeInHierarchy, desc.goBtnPrev.activeInHierarchy));
        }

        UICamera.Click(Find("BtnTowerOrcV1"));
        UnitTower orc = gui.scrptMarket.GetSelectedTower();
        // TowerOrcV1 starts the chain, so only Next is visible.
        Shows("TowerOrcV1", true, false);
        Assert.Equal(new Vector3(0, 0, 5), orc.transform.position);
        // The shown tower sits at the spawn point with its script disabled and its shadow hidden,
        // and firstTower and the button panel are hidden.
        Assert.False(orc.enabled || orc.goShadow.activeSelf || first.gameObject.activeSelf || gui.goPanelTowerButtons.activeInHierarchy);
        Assert.Equal("Orc", desc.lblTowerName.text);
        Assert.Contains("Cost : 30\n", desc.lblTowerDescription.text);
        Assert.Contains("Level 2 : Damage 6.0", desc.lblTowerDescription.text);

        UICamera.Click(desc.goBtnNext);
        UICamera.Click(desc.goBtnNext);
        // Two Next clicks reach the end of the chain, where only Prev remains.
        Shows("TowerOrcV3", false, true);
        UICamera.Click(desc.goBtnPrev);
        UnitTower orc2 = gui.scrptMarket.GetSelectedTower();
        Shows("TowerOrcV2", true, true);
        Assert.True(orc2.gameObject.activeSelf);
        Assert.Contains("Cost : 60", desc.lblTowerDescription.text);

        UICamera.Click(Find("Back"));
        Assert.True(gui.goPanelTowerButtons.activeInHierarchy && !gui.goPanelTowerInfos.activeInHierarchy);
        UICamera.Click(Find("BtnTowerOrcV1"));
        // Reopening a tower already shown gives back the same instance, and orc2, the last one
        // shown, is hidden again.
        Assert.Same(orc, gui.scrptMarket.GetSelectedTower());
        Assert.True(orc.gameObject.activeSelf && !orc2.gameObject.activeSelf);

        LANROREX_TowerMarket bare = null; // a showroom with no first tower
        // The spawn point is the showroom's own transform and firstTower stays unset; ShowTower
        // still finds the dragon by name.
        Host.Build(() => { bare = new GameObject("Bare").AddComponent<LANROREX_TowerMarket>(); bare.tTowers = gui.scrptMarket.tTowers; bare.trsfSpawnPoint = bare.transform; });
        bare.ShowTower("TowerDragonV1");
        Assert.Equal("TowerDragonV1", bare.GetSelectedTower().name);

        UICamera.Click(Find("Home"));
        // Home disables itself on the click, before MenuMap has loaded.
        Assert.False(Find("Home").GetComponent<UIButton>().enabled);
        RunUntil(() => Application.loadedLevelName == "MenuMap");
        Assert.Empty(Host.Errors);
    }
}
