/*
 * Makes a creep stop and heal from time to time while it is below 80% health. Each onStartMoving
 * event starts a RegainLife chain after a random delay. The first delay comes from the
 * fDelayBeforeFirst range and later ones from the interval range, and each run schedules the next.
 * A healing run shows effects, stops the creep, plays the regain clip and then queues the run
 * clip. It heals halfway through the clip and restores the speed recorded in Start when the clip
 * ends.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_RegainLife : MonoBehaviour
{
    public UnitCreep creep;
    public GameObject[] tgoToActivate;
    public ParticleSystem[] tpsParticle;

    public AnimationClip acRegainLifeAnim;
    public AnimationClip acRun;

    public Animation aniSolver;

    public float fMinInterval, fMaxInterval;
    private float fMoveSpeedInit;
    public float fDelayBeforeFirstMin, fDelayBeforeFirstMax;
    private bool bFirst = true;

    public void Start()
    {
        // Recorded once, so StartMovingAgain always restores this starting speed and not the
        // current speed.
        fMoveSpeedInit = creep.moveSpeed;
    }

    void OnEnable()
    {
        // The subscription lasts only while the component is enabled, because OnDisable removes
        // it.
        creep.onStartMoving += OnCreepStartedMove;
    }

    void OnDisable()
    {
        creep.onStartMoving -= OnCreepStartedMove;
    }

    void OnCreepStartedMove()
    {
        if(bFirst)
        {
            // Each onStartMoving event starts a new coroutine chain, so several events lead to
            // several chains running side by side.
            StartCoroutine(RegainLife(Random.Range(fDelayBeforeFirstMin, fDelayBeforeFirstMax)));
        }
        else
        {
            StartCoroutine(RegainLife(Random.Range(fMinInterval, fMaxInterval)));
        }
        bFirst = false;
    }

    IEnumerator RegainLife(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        // The chain ends once the creep is gone, dead or inactive, and only a new onStartMoving
        // starts another.
        if (creep != null && !creep.IsDead() && creep.gameObject.activeInHierarchy)
        {
            // For example, with full HP of 100 the creep heals only when its current HP is below
            // 80.
            if (creep.GetCurrentHP() < creep.GetFullHP() * 0.8f)
            {
                for (int i = 0; i < tgoToActivate.Length; i++)
                {
                    tgoToActivate[i].SetActive(true);
                }
                for (int i = 0; i < tpsParticle.Length; i++)
                {
                    tpsParticle[i].Play();
                }

                // Speed zero keeps the creep in place until StartMovingAgain restores
                // fMoveSpeedInit.
                creep.ChangeCurrentSpeed(0f);


                aniSolver.CrossFade(acRegainLifeAnim.name);
                aniSolver.CrossFadeQueued(acRun.name);

                StartCoroutine(StartMovingAgain(acRegainLifeAnim.length));
                // The heal comes at half the clip length, so for a 1.5 s clip it lands at 0.75 s,
                // while movement resumes at 1.5 s.
                StartCoroutine(DelayGainLife(acRegainLifeAnim.length * 0.5f));
                StartCoroutine(RegainLife(Random.Range(fMinInterval, fMaxInterval)));
            }
            else
            {
                // When the creep is healthy enough, the next check comes sooner, using half of the
                // usual interval range.
                StartCoroutine(RegainLife(Random.Range(fMinInterval * 0.5f, fMaxInterval * 0.5f)));
            }

        }
    }

    IEnumerator DelayGainLife(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        if (creep != null && !creep.IsDead() && creep.gameObject.activeInHierarchy)
        {
            // This restores 90% of the missing HP, so a creep at 30 of 100 gains 63 and reaches
            // 93.
            creep.GainHP( (creep.GetFullHP() - creep.GetCurrentHP()) * 0.9f);
        }
    }

    IEnumerator StartMovingAgain(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        if (creep != null && !creep.IsDead() && creep.gameObject.activeInHierarchy)
        {
            for (int i = 0; i < tgoToActivate.Length; i++)
            {
                tgoToActivate[i].SetActive(false);
            }
            for (int i = 0; i < tpsParticle.Length; i++)
            {
                tpsParticle[i].Stop();
            }
            creep.ChangeCurrentSpeed(fMoveSpeedInit);
        }
    }
}
