/*
 * At start, scales the font to screen height: 40 at 1024 pixels, clamped to 20 to 50, so 768 gives
 * 30.
 */
using UnityEngine;
 
public class GuiCoins : MonoBehaviour 
{
	public UILabel lblCoins;
	public GUIText lblText;
	public Transform trsfCur;
	
	private void Start()
	{
		lblText.fontSize = Mathf.Clamp(Mathf.FloorToInt( 40 * Screen.height / 1024f ), 20, 50);
	}
}
