// Stand-in for TDTK's UnitCreep: a creep that walks its path's waypoints at its speed, takes damage,
// pays its value when killed and costs a life when it reaches the end.
using UnityEngine;
using System.Collections;

public class UnitCreep : Unit {
	public delegate void ScoreHandler(int value);
	public static event ScoreHandler onScoreE;			// a creep reached the end: the life it costs
	public static event ScoreHandler onPlayerScoreE;	// the player's score: +score on a kill, -score on a leak
	public delegate void CreepHandler(UnitCreep creep);
	public static event CreepHandler onCreepDead;		// an ownable creep (bCanBeOwnAsTower) was killed
	public delegate void StartMovingHandler();
	public event StartMovingHandler onStartMoving;

	public float fullHP=10;
	public float moveSpeed=3;
	public int[] valueMin=new int[]{ 1 };	// resources paid when killed
	public int score=1;
	public int lifeCost=1;
	public bool flying=false;
	public bool bCanBeOwnAsTower=false;		// killing it unlocks the tower of the same name
	public bool bIsEvolution=false;
	public int iEvolutionNumber=0;
	public GameObject animationBody;
	public Transform targetPoint;
	public GameObject summonUnit;			// the creep prefab SpawnAdditionnalCreeps creates
	public int spawnNumber=0;
	[HideInInspector] public int iCurSpawnedAddCreep=0;
	public float wakeUpDelay=0;				// given to a TWEAK_CreepEnabler before the creep walks

	[HideInInspector] public int waveID=-1;

	private float HP=-1, hpMax=-1, baseSpeed=-1, currentSpeed;
	private bool dead, moving;
	private PathTD path;
	private int wpIndex;
	private float slowFactor, slowUntil=-1, stunUntil=-1;

	void Awake(){
		if(baseSpeed<0) baseSpeed=moveSpeed;
		if(hpMax<0){ hpMax=fullHP; HP=fullHP; }
		currentSpeed=moveSpeed;
	}

	// Places the creep at the start of the path with full HP; it walks once woken up.
	public void Init(PathTD p, int wave, float overrideHP, float overrideSpd){
		if(baseSpeed<0) baseSpeed=moveSpeed;
		path=p; waveID=wave;
		hpMax=overrideHP>0 ? overrideHP : fullHP;
		HP=hpMax;
		moveSpeed=overrideSpd>0 ? overrideSpd : baseSpeed;
		currentSpeed=moveSpeed;
		dead=false; moving=false; iCurSpawnedAddCreep=0;
		slowUntil=-1; stunUntil=-1;
		wpIndex=0;
		if(path!=null && path.waypoints.Length>0){ transform.position=path.waypoints[0].position; wpIndex=1; }
		TWEAK_CreepEnabler enabler=GetComponentInChildren<TWEAK_CreepEnabler>();
		if(enabler!=null) enabler.StartDelayInit(wakeUpDelay);
		else WakeUpFromSpawned();
	}

	public void WakeUpFromSpawned(){
		if(dead) return;
		moving=true;
		if(onStartMoving!=null) onStartMoving();
	}

	void Update(){
		if(dead || !moving || path==null || Time.time<stunUntil) return;
		float step=currentSpeed*(Time.time<slowUntil ? 1-slowFactor : 1)*Time.deltaTime;
		Vector3 pos=transform.position;
		while(step>0 && wpIndex<path.waypoints.Length){
			Vector3 target=path.waypoints[wpIndex].position;
			float d=Vector3.Distance(pos, target);
			if(d<=step){ pos=target; step-=d; wpIndex++; }
			else{ pos+=(target-pos)/d*step; step=0; }
		}
		transform.position=pos;
		if(wpIndex>=path.waypoints.Length) ReachDestination();
	}

	public void ApplyDamage(float dmg){
		if(dead) return;
		HP-=dmg;
		EffectOverlay.Show(transform.position, dmg.ToString("f0"), 0);
		if(HP<=0){ HP=0; Dead(); }
	}

	void Dead(){
		dead=true;
		ResourceManager.GainResource(valueMin);
		if(valueMin.Length>0) EffectOverlay.Show(transform.position, "+"+valueMin[0], 1);
		if(onPlayerScoreE!=null) onPlayerScoreE(score);
		if(bCanBeOwnAsTower && onCreepDead!=null) onCreepDead(this);
		Gone(false);
	}

	void ReachDestination(){
		dead=true;
		if(onScoreE!=null) onScoreE(lifeCost);
		if(onPlayerScoreE!=null) onPlayerScoreE(-score);
		GameControl.LoseLife(lifeCost);
		Gone(true);
	}

	void Gone(bool leaked){
		moving=false;
		SpawnManager.OnUnitGone(this, leaked);
		ObjectPoolManager.Unspawn(gameObject);
	}

	public Transform GetTargetT(){ return targetPoint!=null ? targetPoint : transform; }
	public bool IsDead(){ return dead; }
	public float GetCurrentHP(){ return HP<0 ? fullHP : HP; }
	public float GetFullHP(){ return hpMax<0 ? fullHP : hpMax; }
	public void ChangeCurrentSpeed(float speed){ currentSpeed=speed; }
	public void GainHP(float hp){ if(!dead) HP=Mathf.Min(GetFullHP(), GetCurrentHP()+hp); }

	// Summons creeps of summonUnit where this creep stands; they join its wave and walk the rest of its path.
	public void SpawnAdditionnalCreeps(int count){
		if(summonUnit==null || dead) return;
		for(int i=0; i<count; i++){
			UnitCreep c=SpawnManager.SpawnUnit(summonUnit, path, waveID, -1, -1);
			if(c!=null){ c.transform.position=transform.position; c.wpIndex=wpIndex; }
		}
		iCurSpawnedAddCreep+=count;
	}

	public void ApplySlow(Slow slow){ slowFactor=Mathf.Clamp01(slow.slowFactor); slowUntil=Time.time+slow.duration; }
	public void ApplyStun(Stun stun){ stunUntil=Mathf.Max(stunUntil, Time.time+stun.duration); }
	public void ApplyDot(Dot dot){ if(!dead) StartCoroutine(DotRoutine(dot)); }
	IEnumerator DotRoutine(Dot dot){
		float interval=dot.interval>0 ? dot.interval : 1;
		for(float t=interval; t<=dot.duration && !dead; t+=interval){
			yield return new WaitForSeconds(interval);
			ApplyDamage(dot.damage);
		}
	}
}
