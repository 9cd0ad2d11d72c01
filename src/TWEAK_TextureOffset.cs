/*
 * Scrolls the "_BumpMap" offset of the renderer's material by vTextureOffSet per second, but only
 * while the renderer is visible.
 */
using UnityEngine;

public class TWEAK_TextureOffset : MonoBehaviour {
	public Vector2 vTextureOffSet ; 
	public MeshRenderer msRdr ;
	Vector2 vCurTextureOffSet ; 
	bool bUpdate = false ; 

	Material matLava ; 
	
	void Start(){
		// Renderer.material returns this renderer's own material instance, so other objects using
		// the same material do not scroll.
		matLava = msRdr.material;
	}
	
	void Update () {
		if(bUpdate)
		{
			vCurTextureOffSet += vTextureOffSet * Time.deltaTime ; 
			matLava.SetTextureOffset("_BumpMap", vCurTextureOffSet) ; 
		}
	}
	
	void OnBecameVisible() {
		bUpdate = true ; 
	}

	void OnBecameInvisible() {
		bUpdate = false ; 
	}
}
