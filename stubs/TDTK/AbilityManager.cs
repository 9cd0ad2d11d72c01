// Stand-in for TDTK's AbilityManager with Ability and EnergyInfo: abilities bought with energy (which
// regenerates) and resources, aimed by the camera's ray, applying damage and their effects in a radius.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Ability{
	public string name="Ability";
	public string desp=string.Empty;
	public Texture icon;
	public int[] costs=new int[0];
	public float energy=10;
	public float cooldown=0;		// time left before it can be used again
	public float cdDuration=5;		// the full cooldown
	public float aoeRadius=3;
	public float damage=0;			// instant damage to each creep in the radius
	public bool enabled=true;		// active in the level
	public List<AbilityEffect> effects=new List<AbilityEffect>();
}

[System.Serializable]
public class EnergyInfo{
	public string iconName="energy";
}

public class AbilityManager : MonoBehaviour {
	public delegate void EnergyHandler(float val);
	public static event EnergyHandler onUpdateEnergyE;

	public static AbilityManager abilityManager;
	public static EnergyInfo energyInfo=new EnergyInfo();

	public List<Ability> abilityList=new List<Ability>();
	public EnergyInfo energyIcon=new EnergyInfo();
	public float energy=50;
	public float fullEnergy=100;
	public float energyRate=1;				// energy regained per second
	public float energyGainWaveCleared=0;
	public GameObject indicator;			// shows where the selected ability would land

	private List<Ability> activeList;
	private bool perksApplied=false;
	private int selectedID=-1;
	private Vector3 targetPos;

	void Awake(){
		abilityManager=this;
		energyInfo=energyIcon;
		activeList=abilityList.FindAll(a => a.enabled);
		selectedID=-1;
	}

	void Update(){
		foreach(Ability a in abilityList) if(a.cooldown>0) a.cooldown=Mathf.Max(0, a.cooldown-Time.deltaTime);
		if(energy<fullEnergy){
			energy=Mathf.Min(fullEnergy, energy+energyRate*Time.deltaTime);
			if(onUpdateEnergyE!=null) onUpdateEnergyE(energy);
		}
	}

	public void UnlockAbility(string name){
		Ability a=abilityList.Find(x => x.name==name);
		if(a==null) return;
		a.enabled=true;
		if(!activeList.Contains(a)) activeList.Add(a);
	}

	public void LockAbility(string name){
		Ability a=abilityList.Find(x => x.name==name);
		if(a==null) return;
		a.enabled=false;
		activeList.Remove(a);
	}

	public void OnWaveCleared(int waveID){
		if(energyGainWaveCleared<=0) return;
		energy=Mathf.Min(fullEnergy, energy+energyGainWaveCleared);
		if(onUpdateEnergyE!=null) onUpdateEnergyE(energy);
	}

	// The abilities shown as buttons; those of the profile's unlocked perks are added on first use.
	public static List<Ability> GetActiveAbilityList(){
		AbilityManager am=abilityManager;
		if(am==null) return new List<Ability>();
		if(!am.perksApplied){
			am.perksApplied=true;
			List<Perk> perks=PerkManager.GetAllPerks();
			if(perks!=null) foreach(Perk p in perks) if(p.unlocked && p.type==_PerkType.NewAbility) am.UnlockAbility(p.abilityName);
		}
		return am.activeList;
	}

	public static int GetSelectedAbilityID(){ return abilityManager!=null ? abilityManager.selectedID : -1; }
	public static float GetCurrentEnergy(){ return abilityManager!=null ? abilityManager.energy : 0; }
	public static float GetMaximumEnergy(){ return abilityManager!=null ? abilityManager.fullEnergy : 0; }

	// 0: selected; 1: on cooldown; 2: not enough energy; 3: not enough resources.
	public static int SelectAbility(int id){
		Ability a=GetActiveAbilityList()[id];
		if(a.cooldown>0) return 1;
		if(abilityManager.energy<a.energy) return 2;
		if(!ResourceManager.HasSufficientResource(a.costs)) return 3;
		abilityManager.selectedID=id;
		return 0;
	}

	public static void UnselectAbility(){
		if(abilityManager==null) return;
		abilityManager.selectedID=-1;
		if(abilityManager.indicator!=null) abilityManager.indicator.SetActive(false);
	}

	// A valid point: the main camera's ray hits a solid collider there.
	public static bool CheckTriggerPoint(Vector3 screenPos){
		Camera cam=Camera.main;
		if(abilityManager==null || cam==null) return false;
		float dist=Mathf.Infinity;
		foreach(RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(screenPos), Mathf.Infinity)){
			if(hit.collider.isTrigger || hit.distance>=dist) continue;
			dist=hit.distance;
			abilityManager.targetPos=hit.point;
		}
		return dist<Mathf.Infinity;
	}

	public static void ShowIndicator(Vector3 screenPos){
		if(abilityManager==null || abilityManager.indicator==null) return;
		bool valid=CheckTriggerPoint(screenPos);
		abilityManager.indicator.SetActive(valid);
		if(valid) abilityManager.indicator.transform.position=abilityManager.targetPos;
	}

	// Fires the ability at the last valid point; -1 when nothing it acts on stands in its radius.
	public static int ActivateAbility(int id){
		AbilityManager am=abilityManager;
		Ability a=GetActiveAbilityList()[id];
		List<UnitCreep> creeps=new List<UnitCreep>();
		foreach(UnitCreep c in FindObjectsOfType(typeof(UnitCreep)))
			if(!c.IsDead() && c.gameObject.activeInHierarchy && Vector3.Distance(c.transform.position, am.targetPos)<=a.aoeRadius) creeps.Add(c);
		List<UnitTower> towers=new List<UnitTower>();
		foreach(UnitTower t in FindObjectsOfType(typeof(UnitTower)))
			if(t.built && Vector3.Distance(t.transform.position, am.targetPos)<=a.aoeRadius) towers.Add(t);
		bool boost=a.effects.Exists(e => e.type==_AbilityEffects.Boost || e.type==_AbilityEffects.AOEBoost);
		if(creeps.Count==0 && (!boost || towers.Count==0)) return -1;

		am.energy-=a.energy;
		ResourceManager.SpendResource(a.costs);
		a.cooldown=a.cdDuration;
		am.selectedID=-1;
		if(am.indicator!=null) am.indicator.SetActive(false);
		if(onUpdateEnergyE!=null) onUpdateEnergyE(am.energy);

		foreach(AbilityEffect e in a.effects){
			float v0=e.value.Length>0 ? e.value[0] : 0, v1=e.value.Length>1 ? e.value[1] : 0, v2=e.value.Length>2 ? e.value[2] : 1;
			if(e.type==_AbilityEffects.Boost || e.type==_AbilityEffects.AOEBoost){
				foreach(UnitTower t in towers) t.ApplyBoost(v0, e.value.Length>1 ? e.value[e.value.Length-1] : 5);
			}
			else foreach(UnitCreep c in creeps){
				if(e.type==_AbilityEffects.AOESlow) c.ApplySlow(new Slow{ slowFactor=v0, duration=v1 });
				else if(e.type==_AbilityEffects.AOEStun) c.ApplyStun(new Stun{ chance=1, duration=v0 });
				else if(e.type==_AbilityEffects.AOEDotUnit || e.type==_AbilityEffects.AOEDotArea) c.ApplyDot(new Dot{ damage=v0, duration=v1, interval=v2 });
			}
		}
		if(a.damage>0) foreach(UnitCreep c in creeps) c.ApplyDamage(a.damage);
		return id;
	}
}
