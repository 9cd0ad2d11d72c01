/*
 * Starts this object's particle system after a random delay of 0 to 1 second, so copies begin at
 * different times.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_ParticleRandomTimeEnable : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(DelayStartParticle(Random.Range(0f, 1f)));
    }

    IEnumerator DelayStartParticle(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        particleSystem.Play();
    }
}
