/*
 * Locks the world rotation captured in Start by reapplying it in every LateUpdate, after the
 * frame's Update movement.
 */
using UnityEngine;

public class TWEAK_KeepROtation : MonoBehaviour 
{
	Quaternion qRot;
	Transform trsfCur;
	// Use this for initialization
	void Start () 
	{
		trsfCur = transform;
		qRot = trsfCur.rotation;
	}
	
	void LateUpdate()
	{
		trsfCur.rotation = qRot;
	}
}
