/*
 * Plays a particle system for 2.8 seconds. It plays either when another script calls
 * ActivateParticle, or after a spawn-start check confirms that the path found by its nearest-path
 * search is used by the current wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_SpawnParticle : MonoBehaviour {

	private PathTD curPath;
	public ParticleSystem parSystem;

	private Transform trsfCur;
	
	/*-----------------------------------------------------*/
	
	private void Start() {
		trsfCur = transform;
	}
	
	private IEnumerator FindClosestPath() {
		yield return new WaitForSeconds(1f);
	
		List<PathTD> lPathes = SpawnManager.GetAllAvailablePathes();
		
		float fMinDist = 0f;
		float fCurDist = 0f;
		
		for(int i=0; i<lPathes.Count; i++) {
			if(i == 0) {
				// The first path seeds the minimum; later paths replace it only when strictly
				// closer, so ties keep the earlier path.
				fMinDist = (trsfCur.position - lPathes[i].waypoints[0].transform.position).sqrMagnitude;
				curPath = lPathes[i];
			}
			else {
				fCurDist = (trsfCur.position - lPathes[i].waypoints[0].transform.position).sqrMagnitude;
				if(fCurDist < fMinDist) {
					fMinDist = fCurDist;
					curPath = lPathes[i];
				}
			}
		}
	}
	
	private bool IsInSpawn() {
		SubWave[] tSubWaves = SpawnManager.GetCurrentWave().subWaves;
		
		bool bCurWaveIsForThisDoor = false;
		int iSpawnWithoutPath = 0;
		
		foreach(SubWave scrptSubWave in tSubWaves) {
			if(scrptSubWave.path == curPath)
				bCurWaveIsForThisDoor = true;
			if(scrptSubWave.path == null)
				iSpawnWithoutPath += 1;
		}
		// Also true when no subwave has a path: three subwaves with null paths give 3 == 3, and an
		// empty subwave array gives 0 == 0, so both return true.
		if(bCurWaveIsForThisDoor || iSpawnWithoutPath == tSubWaves.Length)
			return true;
		
		return false;
	}
	
	private void OnSpawnStart(int _id) {
		StartCoroutine(DelaySpawnStarted(0.5f));	
	}
	
	public void ActivateParticle() {
		parSystem.Play();
		StartCoroutine(DelayStopParticle(2.8f));
	}
	
	private IEnumerator DelaySpawnStarted(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);

		if(IsInSpawn()) {
			parSystem.Play();
			StartCoroutine(DelayStopParticle(2.8f));
		}
	}
	
	private IEnumerator DelayStopParticle(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);
		
		parSystem.Stop();
	}
}
