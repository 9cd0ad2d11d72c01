/*
 * Shows an info box that follows the creep chosen through SelectCreep, plus a world-space
 * indicator on it. SelectCreep fills the labels and starts FollowCreep. Each frame, that coroutine
 * refreshes the life text, projects the creep into UI units, clamps the box on screen and moves
 * the indicator. Once the creep is null or dead, it hides both. Passing null to SelectCreep stops
 * the coroutines and hides everything at once.
 */
using UnityEngine;
using System.Collections;

public class UINGUICreeps : UINGUIWindow
{
	public Transform trsfIndicator = null;

	public GameObject goPanel = null;
	public UIRoot uiroot = null;

	public Transform trsfBox = null;
	public UISprite sprtBox = null;
	public UILabel lblText = null;
	public UILabel lblTextGain = null;

	private Camera camUI = null;
	private Camera camWorld = null;

	private UnitCreep curCreep = null;

	private float fMultiplier = 0;
	private Transform trsfCurCreep = null;
	private Vector3 vViewPos = Vector3.zero;

	private float fScreenWidth = 0;
	private float fScreenHeight = 0;

	private Vector3 vBoxHalfSize = Vector3.zero;


	// Use this for initialization
	void Start () 
	{
		camWorld = GameObject.FindGameObjectWithTag("MainCamera").camera;
		camUI = GameObject.FindGameObjectWithTag("CameraNGUI").camera; 

		// Converts screen pixels to UI units. A 720 manual height on a 1080-pixel screen gives
		// about 0.667, so a 1920-wide screen is 1280 units wide.
		fMultiplier = uiroot.manualHeight * 1.0f / Screen.height;
		fScreenWidth = Screen.width * fMultiplier;
		fScreenHeight = Screen.height * fMultiplier;

		// Half the box size, used to center the box on the projected point and to keep it inside
		// the screen.
		vBoxHalfSize = sprtBox.localSize * 0.5f;

		Utility.NGUISetActive(goPanel, false);
		trsfIndicator.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// Keeps the panel hidden when re-enabled with no creep selected.
		if(curCreep==null)
			Utility.NGUISetActive(goPanel, false);
	}

	public void SelectCreep(UnitCreep _creep)
	{
		curCreep = _creep;
		if(curCreep!=null)
		{
			trsfCurCreep = curCreep.transform;
			lblText.text = "Life : "+curCreep.GetCurrentHP()+"/"+curCreep.GetFullHP();
			lblTextGain.text = "Coins : "+curCreep.valueMin[0];
			StartCoroutine(FollowCreep());
		}
		else
		{
			StopAllCoroutines();
			Utility.NGUISetActive(goPanel, false);
			trsfIndicator.gameObject.SetActive(false);
		}
	}
	IEnumerator FollowCreep()
	{
		Utility.NGUISetActive(goPanel, true);
		trsfIndicator.gameObject.SetActive(true);

		while (curCreep!=null && !curCreep.IsDead())
		{
			lblText.text = "Life : "+curCreep.GetCurrentHP().ToString("F0")+"/"+curCreep.GetFullHP().ToString("F0");
			vViewPos = camWorld.WorldToScreenPoint(trsfCurCreep.position);
			// Offsets by half the box size, then keeps the box fully on screen. Vertically it sits
			// 30 units below the creep.
			vViewPos = vViewPos * fMultiplier - vBoxHalfSize;
			// Limits to between 0 and screen size minus the full box size, so no edge leaves the
			// screen.
			vViewPos.x = Mathf.Clamp(vViewPos.x, 0f, fScreenWidth - vBoxHalfSize.x * 2);
			vViewPos.y = Mathf.Clamp(vViewPos.y - 30, 0f, fScreenHeight - vBoxHalfSize.y * 2);
			vViewPos.z = 0;

			trsfBox.localPosition = vViewPos;
			trsfIndicator.position = trsfCurCreep.position;

			yield return null;
		}
		// The panel and indicator are hidden once the creep dies or is cleared.
		StopAllCoroutines();
		Utility.NGUISetActive(goPanel, false);
		trsfIndicator.gameObject.SetActive(false);
	}

}
