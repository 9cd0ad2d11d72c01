/*
 * Starts the menu camera's tunnel move and reports its end. GoTunnel plays the attached
 * AudioSource and the tunnel clip on aniSolver, either at once or after a wait. Only the waiting
 * path also fades the white sphere from 0 to 1 over 2.5. AnimationEnd passes the end of the camera
 * animation on to listeners of evtCameraAnimationFinish.
 */
using UnityEngine;
using System.Collections;

using StaticCollection;

public class AI_CameraMenu : MonoBehaviour 
{
	/* ##################################################################################################### */
	// EVENTS
	public EventSimple evtCameraAnimationFinish;
	/* ##################################################################################################### */
	
	/* ##################################################################################################### */
	// VARIABLES 
	public AI_WhiteSphere	scrptSphere;
	public Animation		aniSolver;
	public AnimationClip	acGoTunnel;
	public GameObject		goHalo;
	/* ##################################################################################################### */
	
	
	/* ##################################################################################################### */
	// METHODS
	public void GoTunnel(float _fDelay)
	{
		// Only an exact zero takes the immediate path, which leaves the sphere untouched.
		if (_fDelay == 0f)
		{
			audio.Play();
			// Plays by clip name, so acGoTunnel must be one of aniSolver's clips.
			aniSolver.Play(acGoTunnel.name);
		}
		else
			StartCoroutine( DelayGoTunnel(_fDelay) );
	}
	IEnumerator DelayGoTunnel(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		audio.Play();
		
		scrptSphere.LaunchInterpolation(0f, 1f, 2.5f, false);
		
		// Anim tunnel
		aniSolver.Play(acGoTunnel.name);
	}
	
	public void StopHalo()
	{
	}
	
	// Lorsqu'on utilise l'anim de caméra
	public void AnimationEnd()
	{	
		// The null check lets the call run when nothing has subscribed.
		if (evtCameraAnimationFinish != null)
			evtCameraAnimationFinish();
	}
	/* ##################################################################################################### */
}
