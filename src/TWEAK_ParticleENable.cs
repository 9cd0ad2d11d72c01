/*
 * ActivateParticle starts the assigned particle system playing when other code or an event calls
 * it.
 */
using UnityEngine;

public class TWEAK_ParticleENable : MonoBehaviour
{
    public ParticleSystem ps;

    public void ActivateParticle()
    {
        ps.Play();
    }
}
