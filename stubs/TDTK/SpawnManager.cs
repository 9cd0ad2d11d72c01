// Stand-in for TDTK's SpawnManager with Wave, SubWave, PathTD and PathIndicator: waves of creeps spawned
// along their path's waypoints, wave start / spawn end / clear events, the last wave cleared wins the game.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SubWave{
	public GameObject unit;			// creep prefab (with a UnitCreep)
	public int count=1;
	public float interval=1;
	public float delay=0;
	public PathTD path;
	public List<PathTD> lSelectedPath=new List<PathTD>();	// paths used in turn; filled with path when empty
	public float overrideMoveSpd=-1;
	public float overrideHP=-1;
}

[System.Serializable]
public class Wave{
	public SubWave[] subWaves=new SubWave[0];
	public int score=0;				// score given when the wave is cleared (ScoreManager)
	[System.NonSerialized] public int activeUnit, leaked, subWaveLeft;
	[System.NonSerialized] public bool spawned, cleared;
}

public class PathTD : MonoBehaviour{
	public Transform[] waypoints=new Transform[0];
	public bool flying=false;		// an air path (SpawnManager.GetAllAvailablePathesAir)
}

// Shows a path's arrows (indicator object) while the path is enabled.
public class PathIndicator : MonoBehaviour{
	public bool bIsAirPath;
	public GameObject indicator;
	[HideInInspector] public bool isShown;

	public void EnablePath(bool enable){
		isShown=enable;
		if(indicator!=null) indicator.SetActive(enable);
	}
}

public class SpawnManager : MonoBehaviour {
	public delegate void WaveHandler(int waveID);
	public static event WaveHandler onWaveStartSpawnE;
	public static event WaveHandler onWaveClearedE;
	public static event WaveHandler onWaveClearedSkippedE;	// argument: the units left in the skipped wave
	public static event WaveHandler onWaveIdModifyed;		// argument: the number (1-based) of the next wave
	public delegate void TimeHandler(float time);
	public static event TimeHandler onContinousWaveSkippedE;
	public delegate void FlagHandler(bool flag);
	public static event FlagHandler onClearForSpawningE;
	public delegate void PathHandler(PathTD path);
	public static event PathHandler onWaveEndSpawnPath;
	public delegate void PoolingFinishHandler();
	public event PoolingFinishHandler onPoolingFinish;

	public static SpawnManager spawnManager;

	public Wave[] waves=new Wave[0];
	public List<PathTD> pathList=new List<PathTD>();	// filled with the scene's paths when empty
	public PathTD defaultPath;
	public float continuousInterval=0;	// above 0, the next wave spawns on its own this long after a wave starts
	public int poolSize=5;				// creeps of each prefab created ahead in the pool

	private int currentWaveID=0;		// waves started (the next wave to spawn is waves[currentWaveID])
	private float nextWaveTime=-1;

	// The active spawn manager (a level can hold one per game mode, one of them switched off).
	static SpawnManager Get(){
		if(spawnManager==null || !spawnManager.gameObject.activeInHierarchy){
			spawnManager=null;
			foreach(SpawnManager sm in FindObjectsOfType(typeof(SpawnManager))){
				if(sm.gameObject.activeInHierarchy){ spawnManager=sm; break; }
			}
		}
		return spawnManager;
	}

	void Awake(){
		if(spawnManager==null || !spawnManager.gameObject.activeInHierarchy) spawnManager=this;
		if(pathList.Count==0) foreach(PathTD p in FindObjectsOfType(typeof(PathTD))) pathList.Add(p);
		if(defaultPath==null && pathList.Count>0) defaultPath=pathList[0];
		foreach(Wave w in waves) foreach(SubWave sw in w.subWaves){
			if(sw.lSelectedPath==null) sw.lSelectedPath=new List<PathTD>();
			if(sw.lSelectedPath.Count==0 && sw.path!=null) sw.lSelectedPath.Add(sw.path);
		}
	}

	void OnEnable(){ spawnManager=this; }

	void Start(){ StartCoroutine(PoolRoutine()); }

	IEnumerator PoolRoutine(){
		List<GameObject> pooled=new List<GameObject>();
		foreach(Wave w in waves) foreach(SubWave sw in w.subWaves){
			if(sw.unit==null || pooled.Contains(sw.unit)) continue;
			pooled.Add(sw.unit);
			ObjectPoolManager.New(sw.unit, Mathf.Min(sw.count, poolSize));
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		if(onPoolingFinish!=null) onPoolingFinish();
	}

	void Update(){
		if(continuousInterval>0 && nextWaveTime>0 && Time.time>=nextWaveTime){
			nextWaveTime=-1;
			SpawnNext();
		}
	}

	public static void Spawn(){
		SpawnManager sm=Get();
		if(sm!=null) sm.SpawnNext();
	}

	void SpawnNext(){
		if(GameControl.gameState==_GameState.Ended || currentWaveID>=waves.Length) return;
		if(currentWaveID>0){
			Wave prev=waves[currentWaveID-1];
			if(!prev.cleared && onWaveClearedSkippedE!=null) onWaveClearedSkippedE(prev.activeUnit);
			if(nextWaveTime>0 && Time.time<nextWaveTime && onContinousWaveSkippedE!=null) onContinousWaveSkippedE(nextWaveTime-Time.time);
		}
		int id=currentWaveID;
		currentWaveID++;
		Wave wave=waves[id];
		wave.activeUnit=0; wave.leaked=0; wave.spawned=false; wave.cleared=false;
		wave.subWaveLeft=wave.subWaves.Length;
		GameControl.gameState=_GameState.Started;
		if(onClearForSpawningE!=null) onClearForSpawningE(false);
		if(onWaveStartSpawnE!=null) onWaveStartSpawnE(id);
		LANROREX_GameStateRecorder.SpawnStart(id);
		nextWaveTime=continuousInterval>0 ? Time.time+continuousInterval : -1;
		if(wave.subWaves.Length==0){ wave.spawned=true; CheckCleared(id); }
		foreach(SubWave sw in wave.subWaves) StartCoroutine(SpawnSubWave(sw, id));
	}

	IEnumerator SpawnSubWave(SubWave sw, int id){
		Wave wave=waves[id];
		if(sw.delay>0) yield return new WaitForSeconds(sw.delay);
		List<PathTD> paths=new List<PathTD>(sw.lSelectedPath);
		if(paths.Count==0) paths.Add(sw.path!=null ? sw.path : defaultPath);
		for(int i=0; i<sw.count; i++){
			if(GameControl.gameState==_GameState.Ended) break;
			SpawnUnit(sw.unit, paths[i%paths.Count], id, sw.overrideHP, sw.overrideMoveSpd);
			if(i<sw.count-1) yield return new WaitForSeconds(sw.interval);
		}
		wave.subWaveLeft--;
		if(wave.subWaveLeft>0) yield break;
		wave.spawned=true;
		List<PathTD> ended=new List<PathTD>();
		foreach(SubWave s in wave.subWaves){
			foreach(PathTD p in s.lSelectedPath.Count>0 ? s.lSelectedPath : new List<PathTD>{ s.path!=null ? s.path : defaultPath }){
				if(ended.Contains(p)) continue;
				ended.Add(p);
				if(onWaveEndSpawnPath!=null) onWaveEndSpawnPath(p);
			}
		}
		CheckCleared(id);
	}

	// Creates a creep of the wave at the start of the path (taken from the pool) and sets it walking.
	public static UnitCreep SpawnUnit(GameObject prefab, PathTD path, int waveID, float overrideHP, float overrideSpd){
		SpawnManager sm=Get();
		if(prefab==null) return null;
		GameObject obj=ObjectPoolManager.Spawn(prefab);
		UnitCreep creep=obj.GetComponent<UnitCreep>();
		if(sm!=null && waveID>=0 && waveID<sm.waves.Length) sm.waves[waveID].activeUnit++;
		creep.Init(path, waveID, overrideHP, overrideSpd);
		return creep;
	}

	// A creep of the wave died or reached the end of its path.
	public static void OnUnitGone(UnitCreep creep, bool leaked){
		SpawnManager sm=Get();
		if(sm==null || creep.waveID<0 || creep.waveID>=sm.waves.Length) return;
		Wave w=sm.waves[creep.waveID];
		w.activeUnit--;
		if(leaked) w.leaked++;
		sm.CheckCleared(creep.waveID);
	}

	void CheckCleared(int id){
		Wave w=waves[id];
		if(w.cleared || !w.spawned || w.activeUnit>0 || GameControl.gameState==_GameState.Ended) return;
		w.cleared=true;
		if(onWaveClearedE!=null) onWaveClearedE(id);
		bool allCleared=currentWaveID>=waves.Length;
		foreach(Wave wave in waves) if(!wave.cleared) allCleared=false;
		if(allCleared){
			if(GameControl.GetPlayerLife()>0) GameControl.GameOver(true);
		}
		else if(onClearForSpawningE!=null) onClearForSpawningE(true);
	}

	public static List<PathTD> GetAllAvailablePathes(){ return GetPathes(false); }
	public static List<PathTD> GetAllAvailablePathesAir(){ return GetPathes(true); }
	static List<PathTD> GetPathes(bool air){
		List<PathTD> list=new List<PathTD>();
		SpawnManager sm=Get();
		if(sm!=null) foreach(PathTD p in sm.pathList) if(p!=null && p.flying==air) list.Add(p);
		return list;
	}
	public static PathTD GetDefaultPath(){ SpawnManager sm=Get(); return sm!=null ? sm.defaultPath : null; }

	public static Wave GetCurrentWave(){
		SpawnManager sm=Get();
		if(sm==null || sm.currentWaveID<=0 || sm.currentWaveID>sm.waves.Length) return null;
		return sm.waves[sm.currentWaveID-1];
	}
	public static Wave GetNextWave(){
		SpawnManager sm=Get();
		if(sm==null || sm.currentWaveID>=sm.waves.Length) return null;
		return sm.waves[sm.currentWaveID];
	}
	public static Wave[] GetAllWaves(){ SpawnManager sm=Get(); return sm!=null ? sm.waves : new Wave[0]; }
	public static int GetCurrentWaveID(){ SpawnManager sm=Get(); return sm!=null ? sm.currentWaveID : 0; }
	public static int GetTotalWaveCount(){ SpawnManager sm=Get(); return sm!=null ? sm.waves.Length : 0; }

	// Resumes at a wave: the waves before it count as cleared.
	public static void SetCurrentWaveID(int id){
		SpawnManager sm=Get();
		if(sm==null) return;
		sm.currentWaveID=Mathf.Clamp(id, 0, sm.waves.Length);
		for(int i=0; i<sm.waves.Length; i++) sm.waves[i].cleared=i<sm.currentWaveID;
		if(onWaveIdModifyed!=null) onWaveIdModifyed(sm.currentWaveID+1);
	}

	public static int GetScoreOnWave(int waveID){ Wave w=GetWave(waveID); return w!=null ? w.score : 0; }
	public static bool IsCleanWave(int waveID){ Wave w=GetWave(waveID); return w!=null && w.leaked==0; }
	// A boss wave holds a creep that can be owned as a tower.
	public static bool IsBossWave(int waveID){
		Wave w=GetWave(waveID);
		if(w==null) return false;
		foreach(SubWave sw in w.subWaves){
			UnitCreep c=sw.unit!=null ? sw.unit.GetComponent<UnitCreep>() : null;
			if(c!=null && c.bCanBeOwnAsTower) return true;
		}
		return false;
	}
	static Wave GetWave(int id){ Wave[] all=GetAllWaves(); return id>=0 && id<all.Length ? all[id] : null; }
}
