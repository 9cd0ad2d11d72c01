/*
 * Serializable armor category: an ID (-1 by default), a name, a description and a list of float
 * modifiers that defaults to 1 per slot.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class ArmorType{
	
	public int typeID=-1;
	public string name="ArmorName";
	public string desp=string.Empty;
	
	public List<float> modifiers=new List<float>();
	
	
	/// <summary>
	/// Stores the caller's list itself, so later changes to that list show here.
	/// </summary>
	public ArmorType(int ID, string n, string d, List<float> mods){
		typeID=ID;
		name=n;
		desp=d;
		modifiers=mods;
	}
	public ArmorType(){ modifiers.Add(1f);}
	
	/// <summary>
	/// A count of zero or less leaves the list empty.
	/// </summary>
	public ArmorType(int modsNum){
		for(int i=0; i<modsNum; i++){
			modifiers.Add(1f);
		}
	}
	

}
