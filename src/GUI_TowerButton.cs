/*
 * On click, passes the market the sprite name cached in Awake as the tower name.
 */
using UnityEngine;

public class GUI_TowerButton : MonoBehaviour 
{
	public GUI_Market scrptMarket;
	public UISprite sprt;
	string sTowerName;
	
	private void Awake()
	{
		sTowerName = sprt.spriteName;
	}
	
	private void OnClick()
	{
		scrptMarket.TowerSelected(sTowerName);
	}
}
