// Stand-in for TDTK's GameControl: the player's life, the game state, unit selection by the camera's ray.
using UnityEngine;

public class GameControl : MonoBehaviour {
	public delegate void GameOverHandler(bool win);
	public static event GameOverHandler onGameOverE;
	public delegate void SimpleHandler();
	public static event SimpleHandler onLifeE;
	public static event SimpleHandler onResourceE;

	public static GameControl gameControl;
	public static _GameState gameState=_GameState.Init;

	public int playerLife=20;
	public int playerLifeCap=0;			// 0 or less: no cap
	public GameObject rangeIndicator;	// optional, shown at the selected tower

	private int playerLifeInit;
	private static Unit selectedUnit;

	void Awake(){
		gameControl=this;
		gameState=_GameState.Init;
		playerLifeInit=playerLife;
		selectedUnit=null;
	}

	public static void UpdateInfos(){
		if(onLifeE!=null) onLifeE();
		if(onResourceE!=null) onResourceE();
	}

	public static void OnResourceChanged(){ if(onResourceE!=null) onResourceE(); }

	public static int GetPlayerLife(){ return gameControl!=null ? gameControl.playerLife : 0; }
	public static int GetPlayerLifeInit(){ return gameControl!=null ? gameControl.playerLifeInit : 0; }
	public static int GetPlayerLifeCap(){ return gameControl!=null ? gameControl.playerLifeCap : 0; }

	public static void SetPlayerLife(int life){
		if(gameControl==null) return;
		gameControl.playerLife=life;
		if(onLifeE!=null) onLifeE();
	}

	public static void GainLife(int val){
		if(gameControl==null) return;
		int life=gameControl.playerLife+val;
		if(gameControl.playerLifeCap>0) life=Mathf.Min(life, gameControl.playerLifeCap);
		SetPlayerLife(life);
	}

	// A creep reached the end of its path.
	public static void LoseLife(int val){
		if(gameControl==null || gameState==_GameState.Ended) return;
		SetPlayerLife(Mathf.Max(0, gameControl.playerLife-val));
		if(gameControl.playerLife<=0) GameOver(false);
	}

	public static void GameOver(bool win){
		if(gameState==_GameState.Ended) return;
		gameState=_GameState.Ended;
		if(onGameOverE!=null) onGameOverE(win);
	}

	public static Resource[] GetResourceList(){ return ResourceManager.GetResourceList(); }

	public static int[] GetAllResourceVal(){
		Resource[] list=GetResourceList();
		int[] vals=new int[list.Length];
		for(int i=0; i<list.Length; i++) vals[i]=list[i].value;
		return vals;
	}

	public static void ShowIndicator(UnitTower tower){
		if(gameControl==null || gameControl.rangeIndicator==null || tower==null) return;
		gameControl.rangeIndicator.transform.position=tower.transform.position;
		float size=tower.GetRange()*2;
		gameControl.rangeIndicator.transform.localScale=new Vector3(size, 1, size);
		gameControl.rangeIndicator.SetActive(true);
	}

	public static void ClearIndicator(){
		if(gameControl!=null && gameControl.rangeIndicator!=null) gameControl.rangeIndicator.SetActive(false);
	}

	// The unit under the screen point: the nearest solid collider hit by the main camera's ray that belongs to a unit.
	public static Unit Select(Vector3 screenPos){
		selectedUnit=null;
		Camera cam=Camera.main;
		if(cam==null) return null;
		RaycastHit[] hits=Physics.RaycastAll(cam.ScreenPointToRay(screenPos), Mathf.Infinity);
		float dist=Mathf.Infinity;
		foreach(RaycastHit hit in hits){
			if(hit.collider.isTrigger || hit.distance>=dist) continue;
			Unit unit=hit.collider.GetComponentInParent<Unit>();
			if(unit==null || !unit.enabled) continue;
			UnitCreep creep=unit as UnitCreep;
			if(creep!=null && creep.IsDead()) continue;
			dist=hit.distance;
			selectedUnit=unit;
		}
		return selectedUnit;
	}

	// The toolkit's own selection of a tower (after a drag-and-drop build): raises onTowerSelectedE.
	public static void SelectTower(UnitTower tower){
		selectedUnit=tower;
		UnitTower.RaiseSelected(tower);
	}

	public static void ClearSelection(){
		selectedUnit=null;
		ClearIndicator();
	}
}
