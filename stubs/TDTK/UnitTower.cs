// Stand-in for TDTK's Unit and UnitTower (with UnitStat, BuffStat, Dot, Slow, Stun, InstantKill): a tower
// built, upgraded and sold with its costs, that damages the creeps in its range once per cooldown.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit : MonoBehaviour {
	public string unitName="Unit";
}

public class UnitStat{ public float damageMin, damageMax, cooldown, range; public int[] costs=new int[0]; }
public class BuffStat{ public float damageBuff, rangeBuff, cooldownBuff, regenHP; }
[System.Serializable] public class Dot{
	public float damage, duration, interval=1;
	public float GetTotalDamage(){ return interval>0 ? damage*Mathf.Floor(duration/interval) : 0; }
}
[System.Serializable] public class Slow{ public float duration, slowFactor; }
[System.Serializable] public class Stun{ public float chance, duration; }
[System.Serializable] public class InstantKill{
	public float chance, HPThreshold;
	public bool IsOn(){ return chance>0; }
}

public class UnitTower : Unit {
	public delegate void TowerHandler(UnitTower tower);
	public static event TowerHandler onBuildStartedE;
	public static event TowerHandler onBuildCompleteE;
	public static event TowerHandler onDestroyE;
	public static event TowerHandler onTowerSelectedE;
	public delegate void DragNDropHandler(string msg);
	public static event DragNDropHandler onDragNDropE;
	public delegate void TowerFiringHandler(bool firing);
	public event TowerFiringHandler onTowerFiring;

	public string iconName=string.Empty;
	public string description=string.Empty;
	public _TowerType type=_TowerType.NormalTower;
	public _TargetMode targetMode=_TargetMode.Hybrid;
	public _Strategie strategie=_Strategie.fast;
	public int prefabID=-1;
	public _TargetingArea targetingArea=_TargetingArea.Radius;
	public float targetingDirection=0;
	public _TargetPriority targetPriority=_TargetPriority.First;
	public bool bZoneDamage=false;			// each shot hits every creep in range
	public GameObject goShadow;
	public GameObject nextLevelTower;		// the next level's prefab (an evolution)

	public int[] cost=new int[]{ 10 };		// build cost, one value per resource
	public float damageMin=1, damageMax=1;
	public float range=3;
	public float cooldown=1;
	public float aoeRadius=0;
	public float buildDuration=0;
	public float sellRatio=0.5f;			// share of the spent resources paid back on a sale
	public int level=1;

	[HideInInspector] public bool built=false;
	private bool constructing=false, firing=false;
	private int[] spent;
	private float cdLeft=0, boostMul=1, boostUntil=-1;
	private List<UnitCreep> creepsInRange=new List<UnitCreep>();

	void Awake(){ creepsInRange=new List<UnitCreep>(); }
	// A tower destroyed with its scene leaves the run recorder too.
	void OnDestroy(){ LANROREX_GameStateRecorder.RemoveTower(this); }

	public void InitStat(){ cdLeft=0; boostMul=1; level=Mathf.Max(1, level); }

	// Makes this instance a built tower on the build manager's point; construct plays its build time.
	public void InitTower(int ID, bool construct){
		prefabID=ID;
		InitStat();
		if(spent==null) spent=(int[])GetCost().Clone();
		built=true;
		BuildManager.AddBuiltTower(this);
		LANROREX_GameStateRecorder.AddTower(this);
		Construct(construct ? buildDuration : 0);
	}

	void Construct(float duration){
		constructing=true;
		if(onBuildStartedE!=null) onBuildStartedE(this);
		if(duration>0) StartCoroutine(CompleteAfter(duration));
		else Complete();
	}
	IEnumerator CompleteAfter(float duration){ yield return new WaitForSeconds(duration); Complete(); }
	void Complete(){
		constructing=false;
		if(onBuildCompleteE!=null) onBuildCompleteE(this);
	}

	public static void RaiseSelected(UnitTower tower){ if(onTowerSelectedE!=null) onTowerSelectedE(tower); }
	public static void RaiseDragNDrop(string msg){ if(onDragNDropE!=null) onDragNDropE(msg); }

	void Update(){
		if(!built || constructing) return;
		cdLeft-=Time.deltaTime;
		if(type==_TowerType.Block || type==_TowerType.SupportTower || type==_TowerType.ResourceTower) return;
		creepsInRange.RemoveAll(c => c==null || c.IsDead() || !c.gameObject.activeInHierarchy);
		UnitCreep target=PickTarget();
		if(target==null){ SetFiring(false); return; }
		if(cdLeft>0) return;
		cdLeft=cooldown;
		SetFiring(true);
		float dmg=Random.Range(damageMin, damageMax)*GetBoost();
		if(bZoneDamage){
			foreach(UnitCreep c in creepsInRange.ToArray()) if(CanTarget(c)) c.ApplyDamage(dmg);
		}
		else if(aoeRadius>0){
			Vector3 pos=target.transform.position;
			foreach(UnitCreep c in creepsInRange.ToArray())
				if(CanTarget(c) && Vector3.Distance(c.transform.position, pos)<=aoeRadius) c.ApplyDamage(dmg);
		}
		else target.ApplyDamage(dmg);
	}

	void SetFiring(bool flag){
		if(firing==flag) return;
		firing=flag;
		if(onTowerFiring!=null) onTowerFiring(flag);
	}

	bool CanTarget(UnitCreep c){
		if(c==null || c.IsDead()) return false;
		if((targetMode==_TargetMode.Air || targetPriority==_TargetPriority.OnlyAir) && !c.flying) return false;
		if((targetMode==_TargetMode.Ground || targetPriority==_TargetPriority.OnlyGround) && c.flying) return false;
		return true;
	}

	UnitCreep PickTarget(){
		UnitCreep best=null;
		float bestVal=0;
		List<UnitCreep> valid=creepsInRange.FindAll(CanTarget);
		if(valid.Count==0) return null;
		if(targetPriority==_TargetPriority.Random) return valid[Random.Range(0, valid.Count)];
		foreach(UnitCreep c in valid){
			float val;
			if(targetPriority==_TargetPriority.Nearest) val=-Vector3.Distance(c.transform.position, transform.position);
			else if(targetPriority==_TargetPriority.Weakest) val=-c.GetCurrentHP();
			else if(targetPriority==_TargetPriority.Toughest) val=c.GetCurrentHP();
			else return c;	// First: the first creep that entered the range
			if(best==null || val>bestVal){ best=c; bestVal=val; }
		}
		return best;
	}

	public void OnCreepEnter(UnitCreep creep){ if(creep!=null && !creepsInRange.Contains(creep)) creepsInRange.Add(creep); }
	public void OnCreepExit(UnitCreep creep){ creepsInRange.Remove(creep); }

	public void ApplyBoost(float damageBonus, float duration){ boostMul=1+damageBonus; boostUntil=Time.time+duration; }
	float GetBoost(){ return Time.time<boostUntil ? boostMul : 1; }

	public float GetRange(){ return range; }

	UnitTower NextLevel(){ return nextLevelTower!=null ? nextLevelTower.GetComponent<UnitTower>() : null; }

	// The build cost, or once built the cost of the upgrade to the next level (with the perks' cost reduction).
	public int[] GetCost(){
		int[] c=(built && NextLevel()!=null) ? NextLevel().cost : cost;
		float mul=PerkManager.GetTowerCostMultiplier();
		int[] val=new int[c.Length];
		for(int i=0; i<c.Length; i++) val[i]=(int)(c[i]*mul);
		return val;
	}

	public int GetCostTot(){ int tot=0; foreach(int c in GetCost()) tot+=c; return tot; }

	// The resources spent on this tower (build and upgrades).
	public int GetCostValue(){ int tot=0; foreach(int c in spent!=null ? spent : GetCost()) tot+=c; return tot; }

	public int[] GetTowerSellValue(){
		int[] s=spent!=null ? spent : GetCost();
		int[] val=new int[s.Length];
		for(int i=0; i<s.Length; i++) val[i]=(int)(s[i]*sellRatio);
		return val;
	}

	public void Sell(){
		int[] val=GetTowerSellValue();
		ResourceManager.GainResource(val);
		if(val.Length>0) EffectOverlay.Show(transform.position, "+"+val[0], 1);
		BuildManager.RemoveBuiltTower(this);
		LANROREX_GameStateRecorder.RemoveTower(this);
		built=false;
		if(onDestroyE!=null) onDestroyE(this);
		Destroy(gameObject);
	}

	public bool GetIsFullyUpdated(){ return nextLevelTower==null; }

	// Pays the next level's cost and turns this tower into it; returns why it cannot, or an empty string.
	public string Upgrade(){
		UnitTower next=NextLevel();
		if(next==null) return "Tower is at its maximum level";
		if(!built) return "Tower is not built";
		if(constructing) return "Tower is under construction";
		if(!BuildManager.IsTowerAvailable(nextLevelTower)) return "Upgrade not available";
		int[] c=GetCost();
		if(!ResourceManager.HasSufficientResource(c)) return "Insufficient Resource";
		ResourceManager.SpendResource(c);
		int[] s=new int[Mathf.Max(c.Length, spent.Length)];
		for(int i=0; i<s.Length; i++) s[i]=(i<c.Length ? c[i] : 0)+(i<spent.Length ? spent[i] : 0);
		spent=s;
		unitName=next.unitName; iconName=next.iconName; description=next.description; prefabID=next.prefabID;
		type=next.type; targetMode=next.targetMode; strategie=next.strategie; bZoneDamage=next.bZoneDamage;
		cost=next.cost; damageMin=next.damageMin; damageMax=next.damageMax; range=next.range;
		cooldown=next.cooldown; aoeRadius=next.aoeRadius; level=next.level>level ? next.level : level+1;
		nextLevelTower=next.nextLevelTower;
		AI_CreepDetector detector=GetComponentInChildren<AI_CreepDetector>();
		if(detector!=null && detector.capsCollider!=null) detector.capsCollider.radius=range;
		Construct(next.buildDuration);
		return string.Empty;
	}

	public void SetTargetingDirection(float angle){ targetingDirection=angle; }
	public void SetTargetPriority(int priority){ targetPriority=(_TargetPriority)priority; }

	string DamageText(float min, float max){ return min==max ? min.ToString("f1") : min.ToString("f1")+"-"+max.ToString("f1"); }

	public string GetDamagesInfos(){
		return "Damage : "+DamageText(damageMin, damageMax)+"\nRange : "+range.ToString("f1")+"\nCooldown : "+cooldown.ToString("f1")+"s";
	}

	// The tower's own stats and what its next level brings.
	public string GetTowerInfoText(){
		int[] c=cost;
		string info="Level : "+level+"\n";
		if(c.Length>0) info+="Cost : "+c[0]+"\n";
		if(type!=_TowerType.Block && type!=_TowerType.SupportTower && type!=_TowerType.ResourceTower) info+=GetDamagesInfos()+"\n";
		UnitTower next=NextLevel();
		if(next!=null){
			info+="Level "+(level+1)+" : Damage "+DamageText(next.damageMin, next.damageMax)+", Range "+next.range.ToString("f1")
				+", Cooldown "+next.cooldown.ToString("f1")+"s";
			if(next.cost.Length>0) info+=", Cost "+next.cost[0];
			info+="\n";
		}
		return info;
	}

	public string GetEvolutionInfosText(){
		UnitTower next=NextLevel();
		return next!=null ? "Lvl "+level+" > Lvl "+(level+1) : "Lvl "+level;
	}

	public string GetDescription(){ return description; }

	public int[] GetIncomes(){ return new int[0]; }
	public float GetCooldown(){ return cooldown; }
	public BuffStat GetBuff(){ return new BuffStat(); }
	public float GetDamageMin(){ return damageMin; }
	public float GetDamageMax(){ return damageMax; }
	public int GetLevel(){ return level; }
	public float GetDamageBuffed(float dmg){ return dmg*GetBoost(); }
	public float SimulateBuffDamage(float dmg){ return dmg; }
	public UnitStat GetUpgradeStat(){
		UnitTower next=NextLevel();
		if(next==null) return new UnitStat();
		return new UnitStat{ damageMin=next.damageMin, damageMax=next.damageMax, cooldown=next.cooldown, range=next.range, costs=next.cost };
	}
	public float GetAoeRadius(){ return aoeRadius; }
	public float GetShieldBreaker(){ return 0; }
	public float GetShieldPiercing(){ return 0; }
	public bool GetDamageShieldOnly(){ return false; }
	public Stun GetStun(){ return new Stun(); }
	public float GetCriticalChance(){ return 0; }
	public float GetCriticalModifier(){ return 1; }
	public float GetCriticalBonus(){ return 0; }
	public Dot GetDot(){ return new Dot(); }
	public Slow GetSlow(){ return new Slow(); }
	public InstantKill GetInstantKill(){ return new InstantKill(); }
}
