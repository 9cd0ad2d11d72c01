/*
 * Holds the outcome of one hit: damage to hit points and shield, hit flags, and optional status
 * effects.
 */
using UnityEngine;

public class AttackInfo{ 
	public int damageType=0;
	public float dmgHP=0;
	public float dmgShield=0;
	public bool critical=false;
	public bool instantKill=false;
	public bool breakShield=false;
	
	public Stun stun=null;
	public Slow slow=null;
	public Dot dot=null;
}
