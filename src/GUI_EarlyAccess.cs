/*
 * An early-access prompt that either hides itself or opens the game's website and then hides.
 */
using UnityEngine;

public class GUI_EarlyAccess : MonoBehaviour
{
	
	public void Skip ()
	{
		NGUITools.SetActive (gameObject, false);
	}
	
	public void Buy ()
	{
        Application.OpenURL("http://www.game-site.example");
		NGUITools.SetActive (gameObject, false);
	}
}
