using UnityEngine;

public class TWEAK_DelayDestroy : MonoBehaviour 
{
	public float fDuration;
	
	// Use this for initialization
	void Start () 
	{
		// Destroys the whole GameObject fDuration seconds after Start.
		Destroy(gameObject, fDuration);
	}
}
