/*
 * Scrolls the "_MainTex" offset of a line renderer's material by vTextureOffSet per second while
 * the renderer is visible.
 */
using UnityEngine;

public class TWEAK_UVLineScroll : MonoBehaviour {
	public Vector2 vTextureOffSet ; 
	Vector2 vCurTextureOffSet ; 
	bool bUpdate = false ; 

	public LineRenderer msRdr ; 

	Material mat ; 
	
	void Start(){
		mat = msRdr.material;
	}
	
	void Update () {
		if(bUpdate)
		{
			// The offset pauses while the renderer is hidden; for example, (0.5, 0) gives x = 1
			// after 2 visible seconds.
			vCurTextureOffSet += vTextureOffSet * Time.deltaTime ; 
			mat.SetTextureOffset("_MainTex", vCurTextureOffSet) ; 
		}
	}
	
	void OnBecameVisible() {
		bUpdate = true ; 
	}

	void OnBecameInvisible() {
		bUpdate = false ; 
	}
}
