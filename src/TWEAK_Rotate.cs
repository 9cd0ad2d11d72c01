/*
 * Rotates the object every frame by vSpeed degrees per second around each axis, scaled by frame
 * time.
 */
using UnityEngine;

public class TWEAK_Rotate : MonoBehaviour
{
    public Vector3 vSpeed;

    private Transform trsfCur;

	void Start ()
    {
        trsfCur = transform;
	}

	void Update ()
    {
        trsfCur.Rotate(vSpeed * Time.deltaTime);
	}
}
