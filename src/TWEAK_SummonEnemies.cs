/*
 * Makes a creep halt from time to time and summon extra creeps, with visual effects. Each
 * onStartMoving event from the creep starts a Summon coroutine after a random delay. The first
 * event takes that delay from the first-delay range, and later events take it from the interval
 * range. After the wait, Summon checks the creep again, shows the effects and sets its speed to 0.
 * It then crossfades to the summon clip with the run clip queued, and starts three coroutines: the
 * spawn 0.5 s later, the teardown and speed restore after the summon clip's length, and the next
 * Summon.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_SummonEnemies : MonoBehaviour
{
	public GameObject[] tgoToActivate ;
	public ParticleSystem[] tpsParticle ; 
	public LensFlare[] tLensFlares ; 
	public UnitCreep creep ; 
	public AnimationClip acSummon ; 
	public AnimationClip acRun ; 
	public Animation aniSolver ; 
	public float fMinInterval ; 
	public float fMaxInterval ; 
	
	/// <summary>
	/// Set once in Start and given back by StartMovingAgain, so a speed change made elsewhere
	/// during a summon is overwritten.
	/// </summary>
	float fMoveSpeedInit ; 
	public int iNbCreepPerSummon ; 
	public float fDelayBeforeFirstMin ; 
	public float fDelayBeforeFirstMax ; 
	
	/// <summary>
	/// Cleared after the first onStartMoving, so later events use the fMinInterval to fMaxInterval
	/// range.
	/// </summary>
	bool bFirst = true ;
	
	public void Start()
	{
		fMoveSpeedInit = creep.moveSpeed ; 
	}
	
	void OnEnable()
	{
		creep.onStartMoving += OnCreepStartedMove;
	}
	
	void OnDisable()
	{
		creep.onStartMoving -= OnCreepStartedMove;
	}
	
	void OnCreepStartedMove()
	{
		if (bFirst) 
		{
			StartCoroutine(Summon(Random.Range(fDelayBeforeFirstMin,fDelayBeforeFirstMax))) ; 
		}
		else
		{
			StartCoroutine(Summon(Random.Range(fMinInterval, fMaxInterval)));
		}
		
		bFirst = false ; 
	}
	
	IEnumerator Summon(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay) ; 
		
		// This chain ends without scheduling another Summon once the creep is dead, inactive, or
		// has spawned spawnNumber extra creeps.
		if ((creep!=null) && (!creep.IsDead()) && (creep.gameObject.activeInHierarchy) && (creep.iCurSpawnedAddCreep < creep.spawnNumber))
		{
			for (int i = 0; i < tgoToActivate.Length; i++)
			{
				tgoToActivate[i].SetActive(true);
			}
			
			for (int i = 0; i < tpsParticle.Length; i++)
			{
				tpsParticle[i].Play();
			}
			
			for (int i = 0; i < tLensFlares.Length; i++)
			{
				tLensFlares[i].enabled = true;
			}
			
			creep.ChangeCurrentSpeed(0f);
			
			aniSolver.CrossFade(acSummon.name);
			aniSolver.CrossFadeQueued(acRun.name);
			
			StartCoroutine(DelaySpawnCreeps(0.5f)) ;
			StartCoroutine(StartMovingAgain(acSummon.length));
			StartCoroutine(Summon(Random.Range(fMinInterval, fMaxInterval)));
		}
	}
	
	IEnumerator DelaySpawnCreeps(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay) ; 
		
		if ((creep!=null) && (!creep.IsDead()) && (creep.gameObject.activeInHierarchy))
		{
			creep.SpawnAdditionnalCreeps(iNbCreepPerSummon);
		}
	}
	
	
	IEnumerator StartMovingAgain(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		if ((creep!=null) && (!creep.IsDead()) && (creep.gameObject.activeInHierarchy))
		{
			for (int i = 0; i < tgoToActivate.Length; i++)
			{
				tgoToActivate[i].SetActive(false);
			}
			
			for (int i = 0; i < tpsParticle.Length; i++)
			{
				tpsParticle[i].Stop();
			}
			
			for (int i = 0; i < tLensFlares.Length; i++)
			{
				tLensFlares[i].enabled = false;
			}
			
			creep.ChangeCurrentSpeed(fMoveSpeedInit);
		}
	}
}
