/*
 * Sizes a trigger capsule from its parent tower's range and forwards creeps entering or leaving it
 * to that tower.
 */
using UnityEngine;

public class AI_CreepDetector : MonoBehaviour {
	private UnitTower scrptTower;
	public CapsuleCollider capsCollider;

	/*-----------------------------------------------------------*/
	
	private void Start() {
		scrptTower = transform.parent.GetComponent<UnitTower>();
		
		capsCollider.radius = scrptTower.GetRange();
		// Smaller ranges get a capsule that is taller relative to its radius: radius 2 gives
		// height 2 × 5 = 10, while any radius of 4 or more gives three times the radius.
		capsCollider.height = capsCollider.radius * (3f + (1f * Mathf.Clamp(4f - capsCollider.radius, 0f, 10f)));
	}
	
	private void OnTriggerEnter(Collider _col) {
		scrptTower.OnCreepEnter(_col.GetComponent<UnitCreep>()); 
	}
	
	private void OnTriggerExit(Collider _col) {
		scrptTower.OnCreepExit(_col.GetComponent<UnitCreep>()); 
	}
}
