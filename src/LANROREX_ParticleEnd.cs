/*
 * Plays its particle system whenever a creep raises onScoreE, listening only while enabled.
 */
using UnityEngine;

public class LANROREX_ParticleEnd : MonoBehaviour
{
    public ParticleSystem ps;

    void OnEnable()
    {
        UnitCreep.onScoreE += OnPlayEndParticle;
    }

    void OnDisable()
    {
        UnitCreep.onScoreE -= OnPlayEndParticle;
    }

    void OnPlayEndParticle(int _i)
    {
        ps.Play();
    }
}
