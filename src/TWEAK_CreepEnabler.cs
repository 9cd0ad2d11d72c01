/*
 * Wakes the creep from its spawned state after the delay passed to StartDelayInit.
 */
using UnityEngine;
using System.Collections;
 
public class TWEAK_CreepEnabler : MonoBehaviour 
{
	public UnitCreep creep;
	
	public void StartDelayInit(float _fDelay)
	{
		StartCoroutine( DelayInitCreep(_fDelay) );
	}
	
	IEnumerator DelayInitCreep(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		creep.WakeUpFromSpawned();
	}
}
