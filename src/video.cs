/*
 * Each frame sets the fog end distance to five times acCurve at the clip's normalized time, and
 * rewinds the clip once it passes 95%.
 */
using UnityEngine;

public class video : MonoBehaviour {

	public AnimationClip ac ; 
	public Animation ani ; 
	public ParticleSystem ps ; 
	public AnimationCurve acCurve ; 
	
	void Update () {
		RenderSettings.fogEndDistance = acCurve.Evaluate(ani[ac.name].normalizedTime) * 5 ; 
		
		if (ani[ac.name].normalizedTime > 0.95f)
		{
			ani[ac.name].normalizedTime = 0 ; 
		}
	}
}
