// Stand-in for TDTK's ResourceManager: the player's resources (resources[0] is the money), gained and spent.
using UnityEngine;

public class ResourceManager : MonoBehaviour {
	public delegate void EventResourceModified(Resource[] resources);
	public event EventResourceModified evtRscModified;

	public static ResourceManager resourceManager;

	public Resource[] resources=new Resource[0];	// value is the amount the player holds

	void Awake(){
		resourceManager=this;
		for(int i=0; i<resources.Length; i++) resources[i].ID=i;
	}

	public static Resource[] GetResourceList(){
		return resourceManager!=null ? resourceManager.resources : new Resource[0];
	}

	public static int GetResourceVal(){
		Resource[] list=GetResourceList();
		return list.Length>0 ? list[0].value : 0;
	}

	public static void SetResourceVal(int val){
		if(GetResourceList().Length==0) return;
		resourceManager.resources[0].value=val;
		Modified();
	}

	public static void GainResource(int id, int val){
		Resource[] list=GetResourceList();
		if(id<0 || id>=list.Length) return;
		list[id].value+=val;
		Modified();
	}

	public static void GainResource(int[] vals){
		Resource[] list=GetResourceList();
		for(int i=0; i<vals.Length && i<list.Length; i++) list[i].value+=vals[i];
		Modified();
	}

	public static bool HasSufficientResource(int[] cost){
		Resource[] list=GetResourceList();
		for(int i=0; i<cost.Length; i++){
			if(cost[i]<=0) continue;
			if(i>=list.Length || list[i].value<cost[i]) return false;
		}
		return true;
	}

	public static void SpendResource(int[] cost){
		Resource[] list=GetResourceList();
		for(int i=0; i<cost.Length && i<list.Length; i++) list[i].value-=cost[i];
		Modified();
	}

	static void Modified(){
		if(resourceManager!=null && resourceManager.evtRscModified!=null) resourceManager.evtRscModified(resourceManager.resources);
		GameControl.OnResourceChanged();
	}
}
