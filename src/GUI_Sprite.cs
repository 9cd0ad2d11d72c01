/*
 * Holds two sprite references for other scripts to assign or read.
 */
using UnityEngine;

public class GUI_Sprite : MonoBehaviour 
{
	public UISprite sprt;
	public UISprite sprt2;
}
