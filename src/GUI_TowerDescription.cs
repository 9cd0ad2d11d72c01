/*
 * Shows the market's currently selected tower: its localized name, its info text, a next button
 * only when the tower has an evolution, and a previous button only when it is one. It refreshes
 * only when UpdateTowerInfos is called.
 */
using UnityEngine;

public class GUI_TowerDescription : MonoBehaviour 
{
	public LANROREX_TowerMarket scrptTowerMarket;
	public UILabel lblTowerName;
	public UILabel lblTowerDescription;
	public GameObject goBtnNext;
	public GameObject goBtnPrev;
	
	public void UpdateTowerInfos()
	{
		lblTowerName.text = Language.Get(scrptTowerMarket.GetSelectedTower().unitName);
		lblTowerDescription.text = scrptTowerMarket.GetSelectedTower().GetTowerInfoText();
		
		LANROREX_StaticUtils.NGUIActivate(goBtnNext, scrptTowerMarket.TowerHasEvolution(scrptTowerMarket.GetSelectedTower()));
		LANROREX_StaticUtils.NGUIActivate(goBtnPrev, scrptTowerMarket.TowerIsEvolution(scrptTowerMarket.GetSelectedTower()));
	}
}
