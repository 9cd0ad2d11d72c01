using UnityEngine;

[System.Serializable]
public class Resource{
	public string name="Resource";
	[HideInInspector] public int ID=0;
	public Texture icon=null;
	public string iconName=string.Empty; // provided for implementation with GUI.Label(iconName)
	
	public int value=0; // base or default value, meaning that interface might return values based on value as well
	
	/// <summary>
	/// A match needs a non-null target with the same name and the same icon reference. ID and value
	/// are ignored.
	/// </summary>
	public bool CheckMatch(Resource target){
		if(target!=null && name==target.name && icon==target.icon) return true;
		return false;
	}
}
