/*
 * Hides this object only when the FirstGame key is unset or 1, then stores 0 so later runs keep it
 * shown.
 */
using UnityEngine;

public class TWEAK_DisableOnFirstGame : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if( PlayerPrefs.GetInt("FirstGame", 1) == 1 )
		{
			gameObject.SetActive(false);
			PlayerPrefs.SetInt("FirstGame", 0);
		}
	}
}
