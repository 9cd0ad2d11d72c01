/*
 * Describes one ability effect as a type, a modifier type and a value array whose length follows
 * the type. SetType picks the value count and modifier flag for the type and then resizes the
 * array, keeping existing entries. The constructor runs it once for the default type.
 */
using UnityEngine;

[System.Serializable]
public class AbilityEffect{

	public _AbilityEffects 	type=_AbilityEffects.Boost; 
	
	public _ModifierType	modType;
	
	public float[]			value=new float[2];
	public int				valueCount=1;
	public bool				enableModTypeVal=true;
	
	public AbilityEffect(){
		// The field initializer makes a two-slot array, so this trims it to one slot for the
		// default Boost type.
		SetType(type);
	}
	
	public AbilityEffect Clone(){
		AbilityEffect aef=new AbilityEffect();
		aef.type=type;
		// Giving the copy its own array keeps later edits to the clone's values from changing the
		// original.
		aef.value=new float[value.Length];
		for(int i=0; i<value.Length; i++){ aef.value[i]=value[i]; }
		aef.valueCount=valueCount;
		aef.enableModTypeVal=enableModTypeVal;
		aef.modType=modType;
		return aef;
	}
	
	public void SetType(_AbilityEffects abilType){
		type=abilType;
		// A type not matched below keeps its previous valueCount and enableModTypeVal.
		if(type == _AbilityEffects.Boost	) 	{ 	valueCount=1;	enableModTypeVal=true;	}
		else if(type == _AbilityEffects.AOESlow	) { 	valueCount=2;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOEStun	) { 	valueCount=1;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOEDotUnit	) { 	valueCount=3;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOEDotArea	) { 	valueCount=3;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOEArmorReduction	) { 	valueCount=2;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOEBoost) { 	valueCount=5;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOERepair) { 	valueCount=1;	enableModTypeVal=false;	}
		else if(type == _AbilityEffects.AOEShield) { 	valueCount=1;	enableModTypeVal=false;	}
		MatchValueToCount();
	}
	
	/// <summary>
	/// Keeps the first values and pads with zeros. For example, switching from AOESlow [a,b] to
	/// AOEBoost gives [a,b,0,0,0], and switching back to Boost gives [a].
	/// </summary>
	void MatchValueToCount(){
		float[] val=new float[valueCount];
		for(int i=0; i<val.Length; i++){
			if(i<value.Length) val[i]=value[i];
			else val[i]=0;
		}
		value=val;
	}
	
}
