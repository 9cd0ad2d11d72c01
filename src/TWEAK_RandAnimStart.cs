/*
 * At start, sets the named animation state to a random point in its cycle.
 */
using UnityEngine;

public class TWEAK_RandAnimStart : MonoBehaviour
{
    public string sAnimName;

	void Start ()
    {
        animation[sAnimName].normalizedTime = Random.Range(0f, 1f);
	}
}
