/*
 * Serializable damage category record: ID (-1 by default), name and description.
 */
using UnityEngine;

[System.Serializable]

public class DamageType{
	
	
	public int typeID=-1;
	public string name="DamageName";
	public string desp=string.Empty;
	
}
