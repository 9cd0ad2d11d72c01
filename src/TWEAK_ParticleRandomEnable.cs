/*
 * Plays a particle system again and again at random intervals between fMinTime and fMaxTime. Each
 * time it can also move the emitter to a random horizontal offset around its start point and turn
 * another script on for fDelayBeforeDactivateScript seconds. Start records the position and starts
 * DelayEnableParticle, which schedules itself again after every play.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_ParticleRandomEnable : MonoBehaviour
{
    public ParticleSystem ps;
    public bool bEnableOffSetPosition;
    public float fRandomDist;
    public float fMinTime, fMaxTime;
    public Transform trsfCur;
    private Vector3 vInitPos;
    private Vector3 vTmp;

    public float fDelayBeforeDactivateScript;
    public MonoBehaviour scrptToEnable;

    void Start()
    {
        if (trsfCur == null)
        {
            trsfCur = transform;
        }
        // Offsets are always measured from this first position, so repeated moves never drift
        // away.
        vInitPos = trsfCur.position;
        StartCoroutine(DelayEnableParticle(Random.Range(fMinTime, fMaxTime)));
    }

    IEnumerator DelayEnableParticle(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        if (scrptToEnable != null)
        {
            scrptToEnable.enabled = true;
            // Each enable starts its own disable timer, so overlapping cycles can switch the
            // script off early.
            StartCoroutine(DelayDisableScript(fDelayBeforeDactivateScript));
        }

        ps.Play();
        if (bEnableOffSetPosition)
        {
            // The unit direction scaled by fRandomDist has its height discarded next. For example,
            // (0.6, 0.8, 0) with distance 5 gives an x offset of 3, and the 4 in y is dropped.
            vTmp = vInitPos + (Random.onUnitSphere * fRandomDist);
            vTmp.y = vInitPos.y;
            trsfCur.position = vTmp;
        }
        StartCoroutine(DelayEnableParticle(Random.Range(fMinTime, fMaxTime)));

    }

    IEnumerator DelayDisableScript(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        scrptToEnable.enabled = false;
    }
}
