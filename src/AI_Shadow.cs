/*
 * Keeps this object at its starting horizontal offset from a target every frame, pinned to height
 * zero.
 */
using UnityEngine;

public class AI_Shadow : MonoBehaviour {
	private Transform trsfCur;
	private Vector3 vDiff;
	Vector3 vTmp;

	public Transform trsfTarget;
	
	/*-----------------------------------------------------------*/
	
	private void Awake() {
		trsfCur = transform;
		vDiff = trsfCur.position - trsfTarget.position;
	}
	
	private void LateUpdate() {
		vTmp = trsfTarget.position + vDiff;
		vTmp.y = 0f;
		trsfCur.position = vTmp;
	}
}
