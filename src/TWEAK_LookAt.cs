using UnityEngine;

public class TWEAK_LookAt : MonoBehaviour 
{
	Transform trsfCur;
	public Transform trsfCam;
	Vector3 vPrevCameraPos;
	
	// Use this for initialization
	void Start () 
	{
		trsfCur = transform;
		vPrevCameraPos = trsfCam.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Re-aims only when camera x changes; moves in y or z alone are ignored.
		if( vPrevCameraPos.x != trsfCam.position.x )
		{
			trsfCur.LookAt(trsfCam.position);
			vPrevCameraPos = trsfCam.position;
		}
	}
}
