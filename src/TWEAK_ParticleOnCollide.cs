/*
 * Clears leftover particles on enable, then emits iNbParticle particles at the target of each
 * UnitCreep that enters the trigger.
 */
using UnityEngine;

public class TWEAK_ParticleOnCollide : MonoBehaviour
{
    public ParticleSystem psParticle;
    public Transform trsfParticle;
    public int iNbParticle;

    void OnTriggerEnter(Collider col)
    {
        // The entering collider must carry a UnitCreep, because the emitter is moved to that
        // creep's target transform before the burst.
        trsfParticle.position = col.GetComponent<UnitCreep>().GetTargetT().position;
        psParticle.Emit(iNbParticle);
    }

    void OnEnable()
    {
        psParticle.Stop();
        psParticle.Clear();
    }
}
