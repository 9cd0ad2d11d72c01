/*
 * While the object is visible to a camera, each frame moves trsfCur to follow trsfTarget at the
 * offset measured in Start. trsfCur keeps its own height and rotation, and the loop stops once the
 * object is no longer visible.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_KeepOnFloorNoRotation : MonoBehaviour 
{
	public Transform trsfCur;
	public Transform trsfTarget;
	Vector3 vTmp;
	Vector3 vOffSet;
	
	private void Start()
	{
		vOffSet = trsfCur.position - trsfTarget.position;
	}
	
	private void OnBecameVisible()
	{
		StartCoroutine( KeepOnFloor() );
	}
	
	private IEnumerator KeepOnFloor()
	{
		while(true)
		{
			vTmp = trsfTarget.position + vOffSet;
			vTmp.y = trsfCur.position.y;
			trsfCur.position = vTmp;
			Debug.Log("ok");
			yield return null;
		}
	}
	
	private void OnBecameInvisible()
	{
		StopAllCoroutines();
	}
}
