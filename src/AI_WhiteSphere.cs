/*
 * Sets the alpha of a material's _echoRGBA vector, with RGB held at 1. The alpha is set either
 * instantly or frame by frame, and the object can optionally be deactivated when the fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_WhiteSphere : MonoBehaviour {
	public Renderer rdr;
	private Material mat;
	private Vector4 vInterpolate;
	
	private float fFactor;
	private float fTo;
	private bool bDisableAtEnd;
	
	/*-----------------------------------------------------*/
	
	public void LaunchInterpolation(float _fFrom, float _fTo, float _fFactor, bool _bDisableAtEnd) {
		mat = rdr.material;
		
		bDisableAtEnd = _bDisableAtEnd;
	
		fTo = _fTo;
		mat = rdr.material;
		fFactor = _fFactor;
		vInterpolate = new Vector4(1f, 1f, 1f, _fFrom);
		
		StartCoroutine(Interpolation());
	}
	
	public void SetDirectValue(float _fValue) {
		mat = rdr.material;
		vInterpolate = new Vector4(1f, 1f, 1f, _fValue);
		mat.SetVector("_echoRGBA", vInterpolate);
	}
	
	private IEnumerator Interpolation() {
		// The loop ends only when the clamped value equals fTo exactly, so fTo must be 0 or 1 in
		// the direction of the factor's sign; for example, going from 0 to 1 with factor 2 takes
		// about half a second.
		while(vInterpolate.w != fTo) {
			vInterpolate.w = Mathf.Clamp(vInterpolate.w + Time.deltaTime * fFactor, 0f, 1f);
			mat.SetVector("_echoRGBA", vInterpolate);
			yield return null;
		 }
		 
		 if(bDisableAtEnd)
			 gameObject.SetActive(false);
	}
}
