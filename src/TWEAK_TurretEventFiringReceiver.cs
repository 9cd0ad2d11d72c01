/*
 * Passes a tower's firing event on to a particle, an optional animation and an optional sound. A
 * start signal plays them only when the particle is idle. A looping sound's id is kept in iCurId
 * until a stop signal or OnDisable ends it. On stop, the particle is stopped only when
 * bLoopingParticle is set, so a one-shot particle finishes on its own.
 */
using UnityEngine;

public class TWEAK_TurretEventFiringReceiver : MonoBehaviour {
	public bool bLoopingParticle = false ; 
	public bool bLoopingSound = false ; 
	public UnitTower scrptTower ; 
	public ParticleSystem particle ; 
	public AudioClip acSound ; 
	public Transform trsfCur ; 
	
	public Animation aniAniSolver ; 
	public AnimationClip aniClip ; 
	
	bool bInited = false ; 
	/// <summary>
	/// A value of -1 means no looping sound is held.
	/// </summary>
	int iCurId = -1 ; 
	
	void OnEnable () {
		if (scrptTower != null)
		{
			scrptTower.onTowerFiring += OnTowerIsFiring ; 
		}
	}
	
	void OnDisable () {
		if (scrptTower != null)
		{
			scrptTower.onTowerFiring -= OnTowerIsFiring ; 
			
			if (bInited)
			{
				AudioManager.StopLoopingSound(iCurId) ; 
				iCurId = -1 ; 
			}
		}
	}
	
	void OnTowerIsFiring(bool _bFiring)
	{
		// Repeated firing signals are ignored while the particle is still playing.
		if ((_bFiring) && (!particle.isPlaying))
		{
			bInited = true ; 
			
			if (aniAniSolver != null)
			{
				if (!aniAniSolver.isPlaying)
				{
					aniAniSolver.Play(aniClip.name) ; 
				}
			}
			
			if (acSound != null)
			{
				// A looping sound still playing (its particle has ended) is kept, not started twice.
				if (bLoopingSound)
				{
					if (iCurId == -1) iCurId = AudioManager.PlayLoopingSound(acSound, trsfCur.position) ; 
				}
				else
				{
					AudioManager.PlaySound(acSound) ; 
				}
			}
			
			particle.Play() ; 
		}
		
		// The looping sound is stopped even when a non-looping particle has already ended.
		else if ((!_bFiring) && (particle.isPlaying || iCurId != -1))
		{
			if ((acSound != null) && (bLoopingSound))
			{
				AudioManager.StopLoopingSound(iCurId) ;
				iCurId = -1 ; 
			}
			
			if (bLoopingParticle)
			{
				particle.Stop() ; 
			}
		}
	}
}
