// Stand-in for TDTK's PerkManager and Perk, as the game customised them: perks bought with resources
// (resource 1 mirrors the profile's stars), saved in the selected profile, giving towers, abilities,
// life or resource regeneration and tower cost reductions.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Perk{
	public int ID;							// its index in PerkManager's list
	public string name="Perk";
	public string desp=string.Empty;
	public string iconName=string.Empty;
	public string iconUnlockedName=string.Empty;
	public bool unlocked=false;
	public bool bBought=false;
	public bool enableInlvl=true;
	public int abilityID;					// its key in the profile (<profile>_Ability_<abilityID>)
	public int iLvl=1;						// perks of the same name are the levels of one perk
	public int[] costs=new int[0];
	public List<int> prereq=new List<int>();	// IDs of the perks to unlock first
	public int waveMin=0;
	public int perkMin=0;					// perks unlocked needed first

	public _PerkType type=_PerkType.LifeRegen;
	public UnitTower tower;					// NewTower: the tower prefab given
	public string abilityName=string.Empty;	// NewAbility: the ability unlocked
	public int value=1;						// LifeRegen, LifeBonusWaveCleared: life; TowerCost: percent off
	public int[] values=new int[0];			// ResourceRegen: resources gained
	public float interval=10;				// LifeRegen, ResourceRegen: seconds between gains
	[System.NonSerialized] public float timer;

	// 0: available; 1: a prerequisite is locked; 2: the wave is not reached; 3: not enough perks unlocked.
	public int IsAvailableMenu(){
		List<Perk> perks=PerkManager.GetAllPerks();
		if(prereq!=null) foreach(int id in prereq) if(perks!=null && id>=0 && id<perks.Count && !perks[id].unlocked) return 1;
		if(waveMin>0 && SpawnManager.spawnManager!=null && SpawnManager.GetCurrentWaveID()<waveMin) return 2;
		if(perkMin>0 && PerkManager.GetPerkPoint()<perkMin) return 3;
		return 0;
	}
}

public class PerkManager : MonoBehaviour {
	public delegate void IntHandler(int val);
	public static event IntHandler onRegenLifeE;
	public static event IntHandler onLifeBonusWaveClearedE;
	public delegate void IntArrayHandler(int[] val);
	public static event IntArrayHandler onRegenResourceE;
	public delegate void PerkHandler(Perk perk);
	public static event PerkHandler onNewAbilityE;
	public static event PerkHandler onNewTowerE;

	public static PerkManager perkManager;

	public List<Perk> perkList=new List<Perk>();
	public int starResourceID=1;			// the resource that mirrors the profile's stars

	void Awake(){
		perkManager=this;
		for(int i=0; i<perkList.Count; i++) perkList[i].ID=i;
		LoadPerks();
	}

	void Start(){ VerifyPerk(); }

	void OnEnable(){ SpawnManager.onWaveClearedE+=OnWaveCleared; }
	void OnDisable(){ SpawnManager.onWaveClearedE-=OnWaveCleared; }

	// Reloads the selected profile's perks and its stars.
	public void VerifyPerk(){
		LoadPerks();
		SavedPlayer player=LANROREX_SavedVariables.GetCurPlayerDatas();
		Resource[] rsc=ResourceManager.GetResourceList();
		if(player!=null && starResourceID>=0 && starResourceID<rsc.Length) ResourceManager.GainResource(starResourceID, player.iNbStars-rsc[starResourceID].value);
	}

	void LoadPerks(){
		SavedPlayer player=LANROREX_SavedVariables.GetCurPlayerDatas();
		foreach(Perk p in perkList){
			p.unlocked=player!=null && EncryptedPlayerPrefs.GetInt(player.sId+"_Ability_"+p.abilityID, 0)==1;
			p.bBought=player!=null && EncryptedPlayerPrefs.GetInt(player.sId+"_AbilityBought_"+p.abilityID, 0)==1;
		}
	}

	void Update(){
		if(GameControl.gameControl==null || GameControl.gameState!=_GameState.Started) return;
		foreach(Perk p in perkList){
			if(!p.unlocked || (p.type!=_PerkType.LifeRegen && p.type!=_PerkType.ResourceRegen)) continue;
			p.timer+=Time.deltaTime;
			if(p.timer<p.interval) continue;
			p.timer=0;
			if(p.type==_PerkType.LifeRegen){
				GameControl.GainLife(p.value);
				if(onRegenLifeE!=null) onRegenLifeE(p.value);
			}
			else{
				ResourceManager.GainResource(p.values);
				if(onRegenResourceE!=null) onRegenResourceE(p.values);
			}
		}
	}

	void OnWaveCleared(int waveID){
		foreach(Perk p in perkList){
			if(!p.unlocked || p.type!=_PerkType.LifeBonusWaveCleared) continue;
			GameControl.GainLife(p.value);
			if(onLifeBonusWaveClearedE!=null) onLifeBonusWaveClearedE(p.value);
		}
	}

	// The list itself (the perk menu removes the perks not enabled in levels from it).
	public static List<Perk> GetAllPerks(){ return perkManager!=null ? perkManager.perkList : null; }

	public static int GetPerkPoint(){
		int n=0;
		if(perkManager!=null) foreach(Perk p in perkManager.perkList) if(p.unlocked) n++;
		return n;
	}

	// The cost factor of towers from the unlocked TowerCost perks.
	public static float GetTowerCostMultiplier(){
		float mul=1;
		if(perkManager!=null) foreach(Perk p in perkManager.perkList) if(p.unlocked && p.type==_PerkType.TowerCost) mul*=1-p.value/100f;
		return mul;
	}

	// Locks every perk of that profile in its saved keys (and in memory when it is the selected profile).
	public static void ClearAllPerks(string playerId){
		if(perkManager==null) return;
		SavedPlayer player=LANROREX_SavedVariables.GetCurPlayerDatas();
		foreach(Perk p in perkManager.perkList){
			EncryptedPlayerPrefs.SetInt(playerId+"_Ability_"+p.abilityID, 0);
			EncryptedPlayerPrefs.SetInt(playerId+"_AbilityBought_"+p.abilityID, 0);
			if(player!=null && player.sId==playerId){ p.unlocked=false; p.bBought=false; }
		}
	}

	public static Perk GetNextLvlPerk(Perk perk){ return FindLvl(perk, perk.iLvl+1); }
	public static Perk GetPrevLvlPerk(Perk perk){ return FindLvl(perk, perk.iLvl-1); }
	static Perk FindLvl(Perk perk, int lvl){
		if(perkManager==null || perk==null) return null;
		return perkManager.perkList.Find(p => p.name==perk.name && p.iLvl==lvl);
	}

	// Spends the perk's costs and unlocks it; false when it is not available, its previous level is
	// locked or the resources do not cover its costs.
	public static bool Unlock(int id){
		if(perkManager==null || id<0 || id>=perkManager.perkList.Count) return false;
		Perk p=perkManager.perkList[id];
		Perk prev=GetPrevLvlPerk(p);
		if(p.unlocked || p.IsAvailableMenu()!=0 || (prev!=null && !prev.unlocked)) return false;
		if(!ResourceManager.HasSufficientResource(p.costs)) return false;
		ResourceManager.SpendResource(p.costs);
		perkManager.ChangeStars(-1, p);
		p.unlocked=true; p.bBought=true; p.timer=0;
		Save(p, 1);
		if(p.type==_PerkType.NewTower && BuildManager.buildManager!=null){
			BuildManager.AddNewTower(p.tower);
			if(onNewTowerE!=null) onNewTowerE(p);
		}
		else if(p.type==_PerkType.NewAbility && AbilityManager.abilityManager!=null){
			AbilityManager.abilityManager.UnlockAbility(p.abilityName);
			if(onNewAbilityE!=null) onNewAbilityE(p);
		}
		return true;
	}

	// Gives back an unlocked perk whose next level is still locked, and its costs.
	public static void UndoPerk(int id){
		if(perkManager==null || id<0 || id>=perkManager.perkList.Count) return;
		Perk p=perkManager.perkList[id];
		Perk next=GetNextLvlPerk(p);
		if(!p.unlocked || (next!=null && next.unlocked)) return;
		ResourceManager.GainResource(p.costs);
		perkManager.ChangeStars(1, p);
		p.unlocked=false; p.bBought=false;
		Save(p, 0);
	}

	void ChangeStars(int sign, Perk p){
		SavedPlayer player=LANROREX_SavedVariables.GetCurPlayerDatas();
		if(player==null || starResourceID<0 || starResourceID>=p.costs.Length) return;
		player.iNbStars+=sign*p.costs[starResourceID];
		player.SerializeNoLvl();
	}

	static void Save(Perk p, int val){
		if(LANROREX_SavedVariables.GetCurPlayerDatas()==null) return;
		LANROREX_SavedVariables.SaveAbility(p.abilityID, val);
		LANROREX_SavedVariables.SaveAbilityBought(p.abilityID, val);
	}
}
