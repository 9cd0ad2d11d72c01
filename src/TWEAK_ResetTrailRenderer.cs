/*
 * On enable, sets the trail's time to zero so no old trail shows, then restores fTime after a
 * zero-second wait.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_ResetTrailRenderer : MonoBehaviour
{
    public TrailRenderer trail;
    public  float fTime;

    void OnEnable()
    {
        trail.time = 0;
        StartCoroutine(DelayActiveTrail());
    }

    IEnumerator DelayActiveTrail()
    {
        yield return new WaitForSeconds(0f);
        trail.time = fTime;
    }
}
