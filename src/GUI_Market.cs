/*
 * Drives the tower market screen, which toggles between a panel of tower buttons and a panel of
 * tower details. Selecting a tower or stepping through evolutions changes the market's shown tower
 * first, then refreshes the description so it matches.
 */
using UnityEngine;

public class GUI_Market : MonoBehaviour {
	
	public UIPanel panel;
	public LANROREX_TowerMarket scrptMarket;
	public GUI_TowerDescription scrptDescription;
	public GameObject goPanelTowerButtons;
	public GameObject goPanelTowerInfos;

	// Use this for initialization
	void Start () {
		// Hides the loading screen and starts with the button panel shown and the details panel
		// hidden.
		LANROREX_Loading.GetInstance().HideLoading();
		LANROREX_MenuMusic.instance.PlayMusicMenu();
		LANROREX_StaticUtils.NGUIActivate(goPanelTowerButtons,true);
		LANROREX_StaticUtils.NGUIActivate(goPanelTowerInfos,false);
	}

	public void NextTower() {
		// The market moves to the next evolution before the description is refreshed, so the
		// refresh sees the new tower.
		scrptMarket.ShowNextEvolution ();
		scrptDescription.UpdateTowerInfos ();
	}
	
	public void PrevTower() {
		scrptMarket.ShowPrevEvolution ();
		scrptDescription.UpdateTowerInfos ();
	}

	public void TowerSelected(string _sTowerName) {
		scrptMarket.ShowTower (_sTowerName);
		LANROREX_StaticUtils.NGUIActivate(goPanelTowerButtons,false);
		LANROREX_StaticUtils.NGUIActivate(goPanelTowerInfos,true);
		scrptDescription.UpdateTowerInfos ();
	}

	public void HideTowerDescription() {
		LANROREX_StaticUtils.NGUIActivate(goPanelTowerButtons,true);
		LANROREX_StaticUtils.NGUIActivate(goPanelTowerInfos,false);
	}

	public void Home() {
		// Calls DeactivateButton on the panel before the loading screen loads "MenuMap".
		LANROREX_StaticUtils.DeactivateButton (panel.gameObject);
		LANROREX_Loading.GetInstance().LoadLevel("MenuMap");
	}

}
