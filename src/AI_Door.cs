/*
 * Opens and closes a spawn door in step with the wave system and toggles the indicators of the
 * paths that start nearest to it. After a short delay it picks the nearest ground path and the
 * nearest air path by their first waypoint. It then reacts to static wave events. On wave clear it
 * shows each indicator only if the next wave's subwaves select that path. On spawn start it hides
 * the indicators and opens the door if the current wave uses either path. When spawning on one of
 * its paths ends, it plays the open clip backwards to close the door.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Door : MonoBehaviour {
	public AI_SpawnParticle scrptSpawnParticle;
	
	public Animation aniSolver;
	public AnimationClip acOpen;

	private PathTD curPath;

	private PathTD curPathAir;
	private bool bSelectedCurPath = false;
	private bool bSelectedCurPathAir = false;

	private Transform trsfCur;

	private bool bDoorOpened = false;

	/*-----------------------------------------------------*/
		
	private void Start() {
		// AlwaysAnimate keeps the door clip running even when the door is off screen.
		aniSolver.cullingType = AnimationCullingType.AlwaysAnimate;
		StartCoroutine(FindClosestPath());
		
		trsfCur = transform;
	}
	
	private IEnumerator FindClosestPath() {
		// trsfCur is assigned only after this coroutine is started, so this wait ensures it is set
		// before the distance loops read it.
		yield return new WaitForSeconds(0.7f);
	
		List<PathTD> lPathes = SpawnManager.GetAllAvailablePathes();
		List<PathTD> lPathesAir = SpawnManager.GetAllAvailablePathesAir();

		float fMinDist = 0f;
		float fCurDist = 0f;
		
		for(int i=0; i<lPathes.Count; i++) {
			if(i == 0) {
				// Squared distances rank the paths the same way real distances would, without a
				// square root; ties keep the earlier path.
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

		for(int i=0; i<lPathesAir.Count; i++) {
			if(i == 0) {
				fMinDist = (trsfCur.position - lPathesAir[i].waypoints[0].transform.position).sqrMagnitude;
				curPathAir = lPathesAir[i];
			}
			else {
				fCurDist = (trsfCur.position - lPathesAir[i].waypoints[0].transform.position).sqrMagnitude;
				if(fCurDist < fMinDist) {
					fMinDist = fCurDist;
					curPathAir = lPathesAir[i];
				}
			}
		}

		if(curPathAir != null) {
			curPathAir.transform.GetComponent<PathIndicator>().enabled = true;
			curPathAir.transform.GetComponent<PathIndicator>().bIsAirPath = true;
		}
		// With no available ground path, the door falls back to the manager's default path.
		if(curPath == null)
			curPath = SpawnManager.GetDefaultPath();

		// Called once directly so the indicators reflect the first upcoming wave before any clear
		// event fires.
		OnWaveCleared(0);
	}
	
	private bool IsInSpawn() {
		SubWave[] tSubWaves = SpawnManager.GetCurrentWave().subWaves;
		
		bool bCurWaveIsForThisDoor = false;
		int iSpawnWithoutPath = 0;

		bSelectedCurPath = false;
		bSelectedCurPathAir = false;
		// The result is true when any subwave of the current wave selects either this door's
		// ground path or its air path.
		foreach(SubWave scrptSubWave in tSubWaves) {
			if(curPath != null && scrptSubWave.lSelectedPath.Contains(curPath))
				bCurWaveIsForThisDoor = true;
			if(curPathAir != null) {
				if(scrptSubWave.lSelectedPath.Contains(curPathAir))
					bCurWaveIsForThisDoor = true;
				if(scrptSubWave.path == null)
					iSpawnWithoutPath += 1;
			}
		}
		if(bCurWaveIsForThisDoor)
			return true;
		
		return false;
	}
	
	private void OnEnable() {
		SpawnManager.onWaveClearedE += OnWaveCleared;
		SpawnManager.onWaveStartSpawnE += OnSpawnStart;
		SpawnManager.onWaveEndSpawnPath += OnSpawnFinish;
	}
	
	private void OnDisable() {
		// Unsubscribing matters because the events are static and would otherwise keep calling a
		// disabled or destroyed door.
		SpawnManager.onWaveClearedE -= OnWaveCleared;
		SpawnManager.onWaveStartSpawnE -= OnSpawnStart;
		SpawnManager.onWaveEndSpawnPath -= OnSpawnFinish;
	}
	
	private void OnWaveCleared(int _iWave) {
		Wave curWave = SpawnManager.GetNextWave();
		
		if(curWave != null) {
			
			SubWave[] tSubWaves = curWave.subWaves;
			if(tSubWaves != null) {
				bSelectedCurPath = false;
				bSelectedCurPathAir = false;
		
				// If the next wave's subwave list is empty, the current wave's subwaves are used
				// instead.
				if(tSubWaves.Length == 0)
					tSubWaves = SpawnManager.GetCurrentWave().subWaves;
				foreach(SubWave scrptSubWave in tSubWaves) {
					if(curPath != null && scrptSubWave.lSelectedPath.Contains(curPath))
						bSelectedCurPath = true;
					if(curPathAir != null && scrptSubWave.lSelectedPath.Contains(curPathAir))
						bSelectedCurPathAir = true;
				}
				
				if(!bSelectedCurPath && curPath != null)
					curPath.gameObject.GetComponent<PathIndicator>().EnablePath(false);
				else if(curPath != null)
					curPath.gameObject.GetComponent<PathIndicator>().EnablePath(true);
				
				if(!bSelectedCurPathAir && curPathAir != null)
					curPathAir.gameObject.GetComponent<PathIndicator>().EnablePath(false);
				else if(curPathAir != null)
					curPathAir.gameObject.GetComponent<PathIndicator>().EnablePath(true);
			}
		}
	}	
	
	public void OnSpawnStart(int _id) {
		if(curPathAir != null)
			curPathAir.gameObject.GetComponent<PathIndicator>().EnablePath(false);
		if(curPath != null)
			curPath.gameObject.GetComponent<PathIndicator>().EnablePath(false);
			
		StartCoroutine(DelaySpawnStarted(0f));	
	}
	
	private IEnumerator DelaySpawnStarted(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);

		// bDoorOpened prevents a second opening while the door is already open.
		if(!bDoorOpened && IsInSpawn()) {
			if(scrptSpawnParticle != null) scrptSpawnParticle.ActivateParticle();
			bDoorOpened = true;
			aniSolver[acOpen.name].speed = 1f;
			aniSolver.Play(acOpen.name);
		}
	}
	
	public void OnSpawnFinish(PathTD _path) {
		if(bDoorOpened) {
			if(curPath == _path || curPathAir == _path) {
				bDoorOpened = false;
				// Playing at speed -1 from normalized time 1 runs the open clip backwards from its
				// end, which closes the door.
				aniSolver[acOpen.name].speed = -1f;
				aniSolver[acOpen.name].normalizedTime = 1f;
				aniSolver.Play(acOpen.name);
			}
		}
	}
}
