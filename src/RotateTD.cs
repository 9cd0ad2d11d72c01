using UnityEngine;

/// <summary>
/// Spins around the local Y axis. At speed 5 that is 5 × 35 = 175 degrees per second, independent
/// of frame rate.
/// </summary>
public class RotateTD : MonoBehaviour {

	private Transform thisT;
	public float speed=5f;
	
	// Use this for initialization
	void Start () {
		// Caches the transform once so Update doesn't fetch it every frame.
		thisT=transform;
	}
	
	// Update is called once per frame
	void Update () {
		thisT.Rotate(Vector3.up * speed * Time.deltaTime *35f);
	}
}
