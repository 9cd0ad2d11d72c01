/*
 * Groups tuning values for one unit object in a plain class that Unity can serialize, so they can
 * be edited and saved with their defaults. Clone makes a separate copy of every field.
 */
using UnityEngine;

[System.Serializable]
public class UnitParameter
{
	/// <summary>
	/// Clone copies this reference, so a clone and its source point to the same GameObject.
	/// </summary>
	public GameObject unit;
	public bool enabled = true;
	public int minWave;
	public float minDelay = 1.0f;
	public float maxDelay = 1.0f;
	public float minInterval = 1.0f;
	public float maxInterval = 1.0f;
	public float minSpd = 1.5f;
	public float startSpd = 1.0f;
	public float spdIncrement = .05f;
	public float spdDeviation = 2.0f ;
	public float minHP = 10.0f;
	public float startHP = 10.0f;
	public float HPIncrement = 1.0f;
	public float HPDeviation = 3.0f;
	public float minShd = -1.0f;
	public float startShd = 8.0f;
	public float shdIncrement = 1.0f;
	public float shdDeviation = 3.0f;
	public float startInterval = 100.0f;
	public float intIncrement = 50.0f;
	public float intModifier = 0.0f;
	public float intDeviation = 0.0f;

	/// <summary>
	/// Leaves the fields at their declared defaults, such as 1.0 for both delays and 10.0 for both
	/// HP values.
	/// </summary>
	public UnitParameter()
	{
		
	}
	
	/// <summary>
	/// Changing a numeric field on the copy leaves the source unchanged. Changes made through the
	/// shared unit show up in both.
	/// </summary>
	public UnitParameter Clone()
	{
		return new UnitParameter()
		{
			unit = this.unit,
			enabled = this.enabled,
			minWave = this.minWave,
			minDelay = this.minDelay,
			maxDelay = this.maxDelay,
			minInterval = this.minInterval,
			maxInterval = this.maxInterval,
			minSpd = this.minSpd,
			startSpd = this.startSpd,
			spdIncrement = this.spdIncrement,
			spdDeviation = this.spdDeviation,
			minHP = this.minHP,
			startHP = this.startHP,
			HPIncrement = this.HPIncrement,
			HPDeviation = this.HPDeviation,
			minShd = this.minShd,
			startShd = this.startShd,
			shdIncrement = this.shdIncrement,
			shdDeviation = this.shdDeviation,
			startInterval = this.startInterval,
			intIncrement = this.intIncrement,
			intModifier = this.intModifier,
			intDeviation = this.intDeviation,
		};
	}
}
