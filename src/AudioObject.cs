/*
 * Pairs an AudioSource with a Transform and an inUse flag, which starts false.
 */
using UnityEngine;

[System.Serializable]
public class AudioObject{
	public AudioSource source;
	public bool inUse;
	public Transform thisT;
	
	public AudioObject(AudioSource src, Transform t){
		source=src;
		thisT=t;
	}
}
