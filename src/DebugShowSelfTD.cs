/*
 * Editor marker that draws a 0.5-radius wire sphere at the object when selected, or always when
 * AlwaysOn is set.
 */
using UnityEngine;

public class DebugShowSelfTD : MonoBehaviour 
{
	public bool AlwaysOn = false;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, 0.5f);
	}
	void OnDrawGizmos()
	{
		if (AlwaysOn)
			Gizmos.DrawWireSphere(transform.position, 0.5f);
	}
}
