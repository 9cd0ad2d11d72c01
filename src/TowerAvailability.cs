/*
 * Marks whether the tower with a given ID is enabled in a level. Clone copies both fields into a
 * new instance.
 */
using UnityEngine;

[System.Serializable]
public class TowerAvailability{
	public int ID;
	public bool enabledInLvl=true;
	
	public TowerAvailability(int id){
		ID=id;
	}
	
	public TowerAvailability Clone(){
		TowerAvailability ta=new TowerAvailability(ID);
		ta.enabledInLvl=enabledInLvl;
		return ta;
	}
}
