/*
 * Deactivates its own object as soon as it starts.
 */
using UnityEngine;

public class TWEAK_FPS_Counter : MonoBehaviour 
{
	public float fInterval; 
	float fTimer;
	
	void Start()
	{
		gameObject.SetActive(false);
	}
}
