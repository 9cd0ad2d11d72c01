/*
 * Each time the object is enabled, waits fDelay seconds and then sets the object active or
 * inactive according to bEnable.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_DelayEnable : MonoBehaviour 
{
	public bool bEnable;
	public float fDelay;
	void OnEnable () 
	{
		StartCoroutine( DelayEnable(fDelay) );	
	}
	
	IEnumerator DelayEnable(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		gameObject.SetActive(bEnable);
	}
}
