// Stand-in for TDTK's BuildManager and PlatformTD: build points on platforms picked by the camera's ray,
// towers built there for their cost (point-and-build, drag-and-drop, or free when a saved run is restored).
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformTD : MonoBehaviour {
	public List<TowerAvailability> towerAvaiList=new List<TowerAvailability>();	// IDs are BuildManager prefabIDs
	public float gridSize=1;

	public void AddAvailableTower(int towerId){
		if(towerId<0) return;
		TowerAvailability ta=towerAvaiList.Find(t => t.ID==towerId);
		if(ta==null) towerAvaiList.Add(new TowerAvailability(towerId));
		else ta.enabledInLvl=true;
	}

	public void RemoveAvailableTower(int towerId){
		TowerAvailability ta=towerAvaiList.Find(t => t.ID==towerId);
		if(ta!=null) ta.enabledInLvl=false;
	}

	// The centre of the grid cell holding the point (cells are gridSize wide, one centred on the platform).
	public Vector3 GetBuildPoint(Vector3 point){
		Vector3 o=transform.position;
		float g=gridSize>0 ? gridSize : 1;
		return new Vector3(o.x+Mathf.Round((point.x-o.x)/g)*g, point.y, o.z+Mathf.Round((point.z-o.z)/g)*g);
	}
}

public class BuildManager : MonoBehaviour {
	public delegate void BuildManagerInitHandler();
	public static event BuildManagerInitHandler onBuildManagerInitialisated;

	public static BuildManager buildManager;

	public List<UnitTower> towerList=new List<UnitTower>();	// tower prefabs; a tower's prefabID is its index
	public GameObject indicator;		// hover indicator (ClearIndicator)
	public GameObject indicator2;		// the chosen build point (SetIndicator, ClearIndicator2)

	private List<string> enabledTowers=new List<string>();
	private List<UnitTower> availableTowers=new List<UnitTower>();
	private List<UnitTower> builtTowers=new List<UnitTower>();
	private BuildableInfo buildInfo;
	private UnitTower lastBuilt;
	private int sampleTowerID=-1;

	void Awake(){
		buildManager=this;
		for(int i=0; i<towerList.Count; i++) towerList[i].prefabID=i;
		ClearBuildPoint();
	}

	void Start(){
		List<Perk> perks=PerkManager.GetAllPerks();
		if(perks!=null) foreach(Perk p in perks) if(p.unlocked && p.type==_PerkType.NewTower) AddNewTower(p.tower);
		if(onBuildManagerInitialisated!=null) onBuildManagerInitialisated();
	}

	// A tower given by a perk: appended to the list, enabled and offered on every platform.
	public static void AddNewTower(UnitTower tower){
		BuildManager bm=buildManager;
		if(bm==null || tower==null || bm.towerList.Contains(tower)) return;
		tower.prefabID=bm.towerList.Count;
		bm.towerList.Add(tower);
		bm.EnableTower(tower.unitName);
		foreach(PlatformTD p in FindObjectsOfType(typeof(PlatformTD))) p.AddAvailableTower(tower.prefabID);
	}

	public int GetTowerId(string towerName){
		UnitTower t=GetTowerByName(towerName);
		return t!=null ? t.prefabID : -1;
	}

	public void EnableTower(string towerName){
		if(!enabledTowers.Contains(towerName)) enabledTowers.Add(towerName);
	}

	public static void UpdateAvailableTowers(){
		BuildManager bm=buildManager;
		if(bm==null) return;
		bm.availableTowers=bm.towerList.FindAll(t => bm.enabledTowers.Contains(t.unitName));
	}

	// The prefab of that name, in the list or along the list's evolution chains.
	public static UnitTower GetTowerByName(string towerName){
		if(buildManager==null) return null;
		foreach(UnitTower t in buildManager.towerList){
			for(UnitTower u=t; u!=null; u=u.nextLevelTower!=null ? u.nextLevelTower.GetComponent<UnitTower>() : null){
				if(u.unitName==towerName) return u;
			}
		}
		return null;
	}

	public static UnitTower[] GetTowerList(){ return buildManager!=null ? buildManager.towerList.ToArray() : new UnitTower[0]; }

	public static bool IsTowerAvailable(GameObject tower){
		if(buildManager==null || tower==null) return false;
		UnitTower t=tower.GetComponent<UnitTower>();
		return t!=null && buildManager.enabledTowers.Contains(t.unitName);
	}

	// Unlocked in the selected profile.
	public static bool IsSavedTowerAvailable(string towerName){
		if(LANROREX_SavedVariables.GetCurPlayerDatas()==null) return false;
		bool unlocked;
		return LANROREX_SavedVariables.GetCurPlayerUnlockedTowers().TryGetValue(towerName, out unlocked) && unlocked;
	}

	public static void AddBuiltTower(UnitTower tower){ if(buildManager!=null && !buildManager.builtTowers.Contains(tower)) buildManager.builtTowers.Add(tower); }
	public static void RemoveBuiltTower(UnitTower tower){ if(buildManager!=null) buildManager.builtTowers.Remove(tower); }

	static bool IsOccupied(Vector3 pos, float gridSize){
		foreach(UnitTower t in buildManager.builtTowers){
			if(t==null) continue;
			Vector3 d=t.transform.position-pos;
			if(new Vector2(d.x, d.z).magnitude<gridSize*0.5f) return true;
		}
		return false;
	}
	static float GridSize(BuildableInfo info){ return info.platform!=null ? info.platform.gridSize : 1; }

	// Picks the build point under the screen point: Available, Blocked (a tower stands there) or NoPlatform.
	public static _TileStatus CheckBuildPoint(Vector3 screenPos){
		BuildManager bm=buildManager;
		Camera cam=Camera.main;
		if(bm==null || cam==null) return _TileStatus.NoPlatform;
		PlatformTD platform=null;
		Vector3 point=Vector3.zero;
		float dist=Mathf.Infinity;
		foreach(RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(screenPos), Mathf.Infinity)){
			if(hit.distance>=dist) continue;
			PlatformTD p=hit.collider.GetComponentInParent<PlatformTD>();
			if(p==null) continue;
			platform=p; point=hit.point; dist=hit.distance;
		}
		if(platform==null) return _TileStatus.NoPlatform;
		BuildableInfo info=new BuildableInfo();
		info.platform=platform;
		info.BuildSpotInto(platform.GetBuildPoint(point), platform.towerAvaiList);
		info.buildable=!IsOccupied(info.position, platform.gridSize);
		bm.buildInfo=info;
		return info.buildable ? _TileStatus.Available : _TileStatus.Blocked;
	}

	public static BuildableInfo GetBuildInfo(){ return buildManager!=null ? buildManager.buildInfo : null; }

	public static void SetIndicator(Vector3 screenPos){
		BuildManager bm=buildManager;
		if(bm==null || bm.indicator2==null || bm.buildInfo.platform==null) return;
		bm.indicator2.transform.position=bm.buildInfo.position;
		bm.indicator2.SetActive(true);
	}

	public static void ClearIndicator(){ if(buildManager!=null && buildManager.indicator!=null) buildManager.indicator.SetActive(false); }
	public static void ClearIndicator2(){ if(buildManager!=null && buildManager.indicator2!=null) buildManager.indicator2.SetActive(false); }

	public static void ClearBuildPoint(){
		if(buildManager==null) return;
		buildManager.buildInfo=new BuildableInfo();
		buildManager.buildInfo.BuildSpotInto();
	}

	public static void ShowSampleTower(int id){ if(buildManager!=null) buildManager.sampleTowerID=id; }
	public static void ClearSampleTower(){ if(buildManager!=null) buildManager.sampleTowerID=-1; }

	// Sets the build point at a world position (a saved tower being restored).
	public static void PreBuildTower(UnitTower tower, Vector3 pos){
		if(buildManager==null) return;
		BuildableInfo info=new BuildableInfo();
		info.BuildSpotInto(pos);
		info.buildable=true;
		buildManager.buildInfo=info;
	}

	// A tower placed in the scene: returns the ID it is built with (TWEAK_PreplaceTower then calls InitTower).
	public static int PrePlaceTower(UnitTower tower){
		int id=buildManager!=null ? buildManager.GetTowerId(tower.unitName) : -1;
		return id>=0 ? id : tower.prefabID;
	}

	public static string BuildTowerPointNBuild(UnitTower tower){ return BuildAtPoint(tower, true); }
	public static string BuildTowerPointNBuildNoCost(UnitTower tower){ return BuildAtPoint(tower, false); }

	// Builds the tower on the chosen point; returns why it cannot, or an empty string.
	static string BuildAtPoint(UnitTower tower, bool pay){
		BuildManager bm=buildManager;
		if(bm==null || tower==null) return "No tower to build";
		BuildableInfo info=bm.buildInfo;
		if(info==null || !info.buildable) return "Select a build point first";
		if(IsOccupied(info.position, GridSize(info))) return "Build point occupied";
		if(pay){
			int[] cost=tower.GetCost();
			if(!ResourceManager.HasSufficientResource(cost)) return "Insufficient Resource";
			ResourceManager.SpendResource(cost);
		}
		GameObject obj=(GameObject)Instantiate(tower.gameObject, info.position, tower.transform.rotation);
		bm.lastBuilt=obj.GetComponent<UnitTower>();
		bm.lastBuilt.InitTower(tower.prefabID, true);
		info.buildable=false;
		return string.Empty;
	}

	// The tower follows the cursor and is built where the button is released (onDragNDropE tells the outcome).
	public static string BuildTowerDragNDrop(UnitTower tower){
		BuildManager bm=buildManager;
		if(bm==null || tower==null) return "No tower to build";
		if(!ResourceManager.HasSufficientResource(tower.GetCost())) return "Insufficient Resource";
		bm.StartCoroutine(bm.DragNDropRoutine(tower));
		return string.Empty;
	}

	IEnumerator DragNDropRoutine(UnitTower tower){
		yield return null;
		while(!Input.GetMouseButtonUp(0)){
			if(CheckBuildPoint(Input.mousePosition)!=_TileStatus.NoPlatform) SetIndicator(Input.mousePosition);
			yield return null;
		}
		string msg=CheckBuildPoint(Input.mousePosition)==_TileStatus.Available ? BuildAtPoint(tower, true) : "Invalid build point";
		ClearIndicator2();
		ClearBuildPoint();
		if(msg==string.Empty) GameControl.SelectTower(lastBuilt);
		UnitTower.RaiseDragNDrop(msg);
	}
}
