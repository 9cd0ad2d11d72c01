/*
 * A component with no members, so adding it attaches no behavior.
 */
using UnityEngine;

public class TWEAK_IOSDisable : MonoBehaviour 
{
	
}
