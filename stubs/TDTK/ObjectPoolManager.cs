// Stand-in for TDTK's ObjectPoolManager: copies of a prefab made ahead, handed out by activating them and
// taken back by deactivating them.
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPoolManager {
	static Dictionary<GameObject, List<GameObject>> pools=new Dictionary<GameObject, List<GameObject>>();

	static List<GameObject> Pool(GameObject prefab){
		List<GameObject> list;
		if(!pools.TryGetValue(prefab, out list)){ list=new List<GameObject>(); pools[prefab]=list; }
		list.RemoveAll(o => o==null);
		return list;
	}

	// Adds count inactive copies of the prefab to its pool.
	public static void New(GameObject prefab, int count){
		if(prefab==null) return;
		List<GameObject> list=Pool(prefab);
		for(int i=0; i<count; i++){
			GameObject obj=(GameObject)Object.Instantiate(prefab);
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	// An inactive copy from the pool (a new one when all are in use), activated.
	public static GameObject Spawn(GameObject prefab){
		List<GameObject> list=Pool(prefab);
		GameObject obj=list.Find(o => !o.activeSelf);
		if(obj==null){
			obj=(GameObject)Object.Instantiate(prefab);
			list.Add(obj);
		}
		obj.SetActive(true);
		return obj;
	}

	// Back to the pool: told by the UnSpawn message, then deactivated.
	public static void Unspawn(GameObject obj){
		if(obj==null) return;
		obj.SendMessage("UnSpawn", SendMessageOptions.DontRequireReceiver);
		obj.SetActive(false);
	}
}
