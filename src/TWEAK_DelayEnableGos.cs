/*
 * Each time the object is enabled, waits fDelay seconds and then sets every object in tgos active
 * or inactive according to bEnable.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_DelayEnableGos : MonoBehaviour 
{
	public GameObject[] tgos;
	public bool bEnable;
	public float fDelay;
	void OnEnable () 
	{
		StartCoroutine( DelayEnable(fDelay) );	
	}
	
	IEnumerator DelayEnable(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		foreach(GameObject go in tgos)
		{
			go.SetActive(bEnable);
		}
	}
}
