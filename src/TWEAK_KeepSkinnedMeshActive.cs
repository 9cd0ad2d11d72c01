/*
 * On UnSpawn, detaches the skinned object and moves it 1000 units up instead of disabling it. On
 * enable, reattaches it under trsfCurObject at the local offset recorded in Awake.
 */
using UnityEngine;

public class TWEAK_KeepSkinnedMeshActive : MonoBehaviour 
{
	Vector3 vOffset;
	public GameObject goSkinnedObject;
	public Transform trsfSkinnedObject;
	public Transform trsfCurObject;
	
	Vector3 vAway;
	bool bInited = false;
	
	private void Awake()
	{
		bInited = true;
		vAway = new Vector3(0, 1000, 0);
		vOffset = trsfSkinnedObject.localPosition;
	}
	
	public void UnSpawn()
	{
		trsfSkinnedObject.parent = null;
		trsfSkinnedObject.position = vAway;
	}
	
	private void OnEnable()
	{
		if( bInited )
		{
			trsfSkinnedObject.parent = trsfCurObject;
			trsfSkinnedObject.localPosition = vOffset;
		}
	}
}
