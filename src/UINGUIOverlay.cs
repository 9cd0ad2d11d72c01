/*
 * Shows floating text over the 3D scene for effect messages. While enabled it listens for
 * EffectOverlay events, filters them by type and by the two enable flags, picks a colour, and
 * starts one coroutine per message. Each coroutine takes a pooled label object, sets its text and
 * colour, and tracks a world point rising along the camera's up vector for 0.6 s before returning
 * the object to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UINGUIOverlay : UINGUIWindow
{	
	[HideInInspector]
	public bool		enableDamageOverlay = false;
	public UIRoot	uiroot;
	public GameObject	dmgOverlayObject;
	
	[HideInInspector]
	public bool		enableRscGainOverlay = false;
	
	public GameObject	rscOverlayObject;

	public Transform pan;

	private Camera			camMain;
	private Vector3			vOne;		
	private Color			colDmgOverlay;
	private Color			colRscOverlay;
	private float			multiplier;
	
	public GameObject		goCoins;
			
	void Start()
	{
		camMain = GameObject.FindGameObjectWithTag("MainCamera").camera;
		// Pre-creates 15 label objects in the pool, so overlapping messages reuse them.
		ObjectPoolManager.New(goCoins, 15);
		colDmgOverlay = dmgOverlayObject.GetComponent<UILabel>().color;
		colRscOverlay = rscOverlayObject.GetComponent<UILabel>().color;

		multiplier = uiroot.manualHeight/(Screen.height * 1.0f);
		vOne = new Vector3(1.0f, 1.0f, 1.0f);
	}


	void OnEnable()
	{
		EffectOverlay.onEffectOverlayE += OnEffectOverlay;
	}
	
	void OnDisable()
	{
		EffectOverlay.onEffectOverlayE -= OnEffectOverlay;
	}

	void OnEffectOverlay(EffectOverlay eff)
	{
		// This fixed English message is replaced by its localised text before display.
		if (eff.msg == "Insufficient Resource")
		{
			eff.msg = Language.Get("INSUFICIENT_RESOURCES");
		}
		
		// Type 0 goes with the damage flag and type 1 with the resource flag. Each is dropped
		// unless its flag is set, and both flags start false.
		if (eff.GetEffType() == 0 && !enableDamageOverlay)
			return;
		
		
		if (eff.GetEffType() == 1 && !enableRscGainOverlay)
			return;
		
		// An effect without its own colour takes the label colour read in Start for its type.
		// Other types are shown only when they carry a colour.
		if (!eff.useColor)
		{
			if (eff.GetEffType() == 0)
				StartCoroutine(DamageOverlayRoutine(eff.pos, eff.msg, colDmgOverlay, eff.GetEffType()));
				
			if (eff.GetEffType() == 1)
			{
				Color colD = rscOverlayObject.GetComponent<UILabel>().color;
				StartCoroutine(DamageOverlayRoutine(eff.pos, eff.msg, colRscOverlay, eff.GetEffType()));
			}
		}
		else
			StartCoroutine(DamageOverlayRoutine(eff.pos, eff.msg, eff.color, eff.GetEffType()));
	}
	
	IEnumerator DamageOverlayRoutine(Vector3 pos, string msg, Color color, int type)
	{
		GameObject obj = ObjectPoolManager.Spawn(goCoins);
		GuiCoins scrptCoins = obj.GetComponent<GuiCoins>();
		scrptCoins.lblText.text = msg;		
		scrptCoins.lblText.color = color;
		
		Vector3 vCamUp = camMain.transform.up;
		
		float duration = 0.0f;
		while(duration < 0.6f)
		{				
			// Re-projected every frame so the text follows the point as the camera moves. Dividing
			// by screen size gives 0..1 coordinates, e.g. pixel (960, 540) on 1920x1080 becomes
			// (0.5, 0.5).
			Vector3 screenPos = camMain.WorldToScreenPoint(pos);			

			screenPos.x = screenPos.x / Screen.width;
			screenPos.y = screenPos.y / Screen.height;
			screenPos.z = 0.0f;
			
			scrptCoins.trsfCur.position = screenPos;
			
			// Moves the world point 5 units per second along the camera's up vector, sampled when
			// the coroutine started.
			pos += vCamUp * Time.deltaTime * 5.0f;
			duration += Time.deltaTime;		
			yield return null;
		}
				
		ObjectPoolManager.Unspawn(obj);
	}
}
