/*
 * Unity component holding a fire animation object and clip, plus an Animation reference hidden
 * from the inspector.
 */
using UnityEngine;

[AddComponentMenu("TDTK/InGameObject/BaseObject")] 
public class BaseObject : MonoBehaviour {
	
	public GameObject fireAniObj;
	public AnimationClip	fireAnimation;
	
	[HideInInspector]	public Animation aniBody;
	
}
