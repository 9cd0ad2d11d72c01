/*
 * Cycles an Animation through a list of clips at 0.7 speed after an initial delay, pausing a
 * random 4 to 8 seconds between clips, and separately crossfades a second Animation on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_CockRoachMenu : MonoBehaviour {

	public Animation aniSolver;
	public AnimationClip[] tAnims;
	private string sCurAnim;

	public Animation aniSOlverCockRoach;
	public int iCurAnim = 0;
	
	public float fDelayBeforeStart;
	
	/*-----------------------------------------------------------*/
	
	private IEnumerator Start() {
	
		yield return new WaitForSeconds(fDelayBeforeStart);
		
		StartCoroutine(ChangeAnim(0f));
	}
	
	private IEnumerator CheckForAnimEnd() {
		while(aniSolver[sCurAnim].normalizedTime < 0.9f) {
			yield return null;
		}
		
		StartCoroutine(ChangeAnim(Random.Range(4f, 8f)));
	}
	
	private IEnumerator ChangeAnim(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);
	
		// The index advances before playing, so starting from 0 the first clip played is index 1,
		// and the sequence wraps to 0 after the last clip.
		iCurAnim += 1;
		if(iCurAnim >= tAnims.Length)
			iCurAnim = 0;
		
		sCurAnim = tAnims[iCurAnim].name;
		aniSolver.Play(sCurAnim);
		aniSolver[sCurAnim].speed = 0.7f;
		
		StartCoroutine(CheckForAnimEnd());
	}
	
	/*-----------------------------------------------------------*/
	
	public void CockRoachPlayAnim(string _sName) {
		aniSOlverCockRoach.CrossFade(_sName);
	}
}
