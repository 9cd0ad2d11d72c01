/*
 * Returns its GameObject to the object pool a set number of seconds after each enable;
 * StopAndRelaunchCoroutines restarts that countdown.
 */
using UnityEngine;
using System.Collections;

public class SelfDeactivator : MonoBehaviour {

	public float duration=1;
	
	void OnEnable () {
		StartCoroutine(DeactivateRoutine());
	}
	
	IEnumerator DeactivateRoutine(){
		yield return new WaitForSeconds(duration);
		ObjectPoolManager.Unspawn(gameObject);
	}

	public void StopAndRelaunchCoroutines(){
		StopAllCoroutines();
		StartCoroutine(DeactivateRoutine());
	}
}
