/*
 * Turns one or two trail renderers on by first enabling them with a time of -1, then restoring the
 * time saved in Awake 0.01 s later.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_TrailEnablerer : MonoBehaviour {
	public TrailRenderer tr ; 
	public TrailRenderer trAdd ; 
	float fTime ; 
	
	void Awake()
	{
		// trAdd is also given this length from tr, not its own.
		fTime = tr.time ; 
	}
	
	public void EnableTrail()
	{
		tr.time = -1 ; 
		tr.enabled = true ; 
		
		StartCoroutine(DelayStartTr(tr));
		
		if (trAdd)
		{
			trAdd.time = -1 ; 
			trAdd.enabled = true ; 
			
			StartCoroutine(DelayStartTr(trAdd));
		}
	}

	IEnumerator DelayStartTr(TrailRenderer _tr)
	{
		yield return new WaitForSeconds(0.01f) ; 
		
		_tr.enabled = true ; 
		_tr.time = fTime ; 
	}
	
	public void DisableTrail()
	{
		// A restore still waiting would enable the trail again.
		StopAllCoroutines() ; 
		tr.enabled = false ; 
		
		if (trAdd)
		{
			trAdd.enabled = false ; 
		}
	}
}
