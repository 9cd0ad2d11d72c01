using UnityEngine;

public class TWEAK_AbilityEnablerer : MonoBehaviour
{
	/// <summary>
	/// List of skills to enable
	/// </summary>
	public string[] tsAbilitesToEnable;
	public string[] tsAbilitesToDisable;
	
	// Use this for initialization
	void Awake()
	{
		for( int i = 0; i < tsAbilitesToEnable.Length; ++i )
			AbilityManager.abilityManager.UnlockAbility(tsAbilitesToEnable[i]);
		
		// Locking runs after unlocking, so a name in both lists ends up locked.
		for( int i = 0; i < tsAbilitesToDisable.Length; ++i )
			AbilityManager.abilityManager.LockAbility(tsAbilitesToDisable[i]);
	}
	
}
