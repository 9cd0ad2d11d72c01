/*
 * Gives this object's renderer, or failing that its particle system's renderer, its own material
 * copied from the shared one and set to the renderQueue value, and destroys that copy with the
 * component.
 */
using UnityEngine;

public class TWEAK_CHangeRenderQueue : MonoBehaviour 
{
	private Material	mMat;
 
	public int 	renderQueue = 3000;
 
	void Start () 
	{
		Renderer rend = renderer;

		if (rend == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if (ps != null)
				rend = ps.renderer;
		}

		if (rend != null)
		{
			// Copying the shared material means the queue change does not reach other renderers
			// that use the same material.
			mMat = new Material (rend.sharedMaterial);
			mMat.renderQueue = renderQueue;
			rend.material = mMat;
		}
	}

	void OnDestroy () 
	{
		if (mMat)
			Destroy (mMat);
	}
}
