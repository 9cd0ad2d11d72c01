using UnityEngine;

/// <summary>
/// UI Utility class
/// </summary>
public class UIUtility
{
	public static bool IsCursorOnUI(Vector3 point)
	{
		// Layer 31 is the default UI layer for these overloads. The other overload takes the layer
		// as an argument.
		return IsCursorOnUI(Camera.main, point, 31);
	}
	
	public static bool IsCursorOnUI(Camera cam, Vector3 point)
	{
		return IsCursorOnUI(cam, point, 31);
	}
	
	// Returns true when the given point is over a gui element
	public static bool IsCursorOnUI(Camera cam, Vector3 point, int layer)
	{
		Ray ray = cam.ScreenPointToRay (point);
		RaycastHit hitInfo = new RaycastHit ();
		// Builds a mask for a single layer, so only colliders on that layer count as UI hits.
		LayerMask mask = 1 << layer;
		if (Physics.Raycast (ray, out hitInfo, float.PositiveInfinity, mask))
		{
			return true;
		}
		return false;
	}
	
	// Returns GameObject when the given point is over a gui element
	public static	GameObject	IsCursorOnUIObj (Camera cam, Vector3 point, int layer)
	{
		Ray						ray					= cam.ScreenPointToRay (point);
		RaycastHit				hitInfo				= new RaycastHit ();
		LayerMask				mask				= 1 << layer;
		
		if (Physics.Raycast (ray, out hitInfo, float.PositiveInfinity, mask))
		{
			return	hitInfo.collider.gameObject;
		}
		
		return	null;
	}
}
