/*
 * Serializable build-spot record: buildable flag, position, platform and tower availability list;
 * the BuildSpotInto overloads set only the position and optionally the list.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]

public class BuildableInfo{
	public bool buildable;
	public Vector3 position=Vector3.zero;
	public PlatformTD platform;
	public List<TowerAvailability> towerAvaiList=new List<TowerAvailability>();
	
	public void BuildSpotInto(){}
	
	public void BuildSpotInto(Vector3 pos){
		position=pos;
	}
	
	/// <summary>
	/// Keeps the passed list reference rather than a copy.
	/// </summary>
	public void BuildSpotInto(Vector3 pos, List<TowerAvailability> list){
		position=pos;
		towerAvaiList=list;
	}
}
