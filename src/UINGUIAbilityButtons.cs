/*
 * Builds the in-game ability bar by cloning one template button per active ability and one cost
 * template per resource, spaced at fixed steps. Start does nothing if no AbilityManager is found;
 * otherwise it runs InitButtons, then InitTooltip, then ClearSelection. InitTooltip must follow
 * InitButtons because it measures the tooltip offset from the first button. Presses go through
 * GetButtonID to AbilityManager.SelectAbility. The manager's selected ID decides whether
 * HideTooltip hides the tooltip or redraws it. While enabled, the window adds buttons for
 * abilities granted by perks, and UseAbility drives a cooldown fill on the icon each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NGUIItem // Wrapper for ngui stuffs that could be reused or cloned
{
	public GameObject rootObj = null;
	/// <summary>
	/// Filled from rootObj by NGUIRscItem.Init; it stays null until Init has run.
	/// </summary>
	[HideInInspector]
	public Transform rootT = null;
}
[System.Serializable]
public class NGUIRscItem : NGUIItem // Wrapper for ngui stuffs that could be reused or cloned
{
	[HideInInspector]
	public UISprite icon = null;
	[HideInInspector]
	public UILabel label = null;

	public NGUIRscItem()
	{
	}
	/// <summary>
	/// The object is passed to Utility.NGUISetActive before Init because GetComponentsInChildren
	/// skips inactive children by default.
	/// </summary>
	public NGUIRscItem(GameObject obj)
	{
		Utility.NGUISetActive(obj, true);
		rootObj = obj;
		Init();
	}
	public void Init()
	{
		rootT = rootObj.transform;
		icon = rootObj.GetComponent<UISprite>();
		// If several children are named "Label", the last one found wins; if none is, label stays
		// null.
		UILabel[] labelArray = rootObj.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < labelArray.Length; i++)
		{
			if (labelArray[i].gameObject.name == "Label")
				label = labelArray[i];
		}
	}
	public NGUIRscItem CloneItem(string name, Vector3 posOffset)
	{
		GameObject clone = (GameObject)GameObject.Instantiate(this.rootObj);
		clone.name = name;

		// The initializer runs after the constructor's Init, so rootT already points at the
		// clone's transform. The clone gets the template's parent and scale, and the template's
		// position plus posOffset, e.g. (0,0,0) with (240,0,0) lands at (240,0,0).
		NGUIRscItem cloneItem = new NGUIRscItem(clone) { rootT = { parent = this.rootT.parent, localPosition = this.rootT.localPosition + posOffset, localScale = this.rootT.localScale } };

		return cloneItem;
	}
}
[System.Serializable]
public class NGUIRscItem2 : NGUIRscItem // Resource Cost Display With Effect Values
{
	[HideInInspector]
	public UILabel labelHp = null;
	[HideInInspector]
	public UILabel labelSpeed = null;

	public NGUIRscItem2()
	{

	}

	public NGUIRscItem2(GameObject obj)
	{
		Utility.NGUISetActive(obj, true);
		rootObj = obj;
		Init();
	}
	/// <summary>
	/// Hides rather than overrides the base Init, so a call through an NGUIRscItem reference runs
	/// the base version and leaves labelHp and labelSpeed null.
	/// </summary>
	public new void Init()
	{
		rootT = rootObj.transform;
		icon = rootObj.GetComponent<UISprite>();
		UILabel[] labelArray = rootObj.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < labelArray.Length; i++)
		{
			if (labelArray[i].gameObject.name == "Label")
				label = labelArray[i];
			if (labelArray[i].gameObject.name == "lblHp")
				labelHp = labelArray[i];
			if (labelArray[i].gameObject.name == "lblSpeed")
				labelSpeed = labelArray[i];
		}
	}
	/// <summary>
	/// Also hidden with new, so callers need an NGUIRscItem2 reference to get the typed clone.
	/// </summary>
	public new NGUIRscItem2 CloneItem(string name, Vector3 posOffset)
	{
		GameObject clone = (GameObject)GameObject.Instantiate(this.rootObj);
		clone.name = name;

		NGUIRscItem2 cloneItem = new NGUIRscItem2(clone) { rootT = { parent = this.rootT.parent, localPosition = this.rootT.localPosition + posOffset, localScale = this.rootT.localScale } };

		return cloneItem;
	}
}

public class UINGUIAbilityButtons : UINGUIWindow
{

	public bool fixTooltipPos = false;

	/// <summary>
	/// Distance from the first button to the tooltip as placed in the scene, measured once in
	/// InitTooltip and reused to place the tooltip beside any button.
	/// </summary>
	private Vector3 tooltipPosOffset;
	public GameObject tooltipObj = null; //I like to save resources instead of creating labels or sprites at runtime
	public UILabel lbAbilityName = null;
	public UILabel lbAbilityDesp = null;

	public Transform selectedHighlight = null;

	public _Orientation buttonOrientation = _Orientation.Left; // Button layout orientation. Affects the offset used when cloning buttons
	public List<NGUIButton> abilityButtons = new List<NGUIButton>();
	/// <summary>
	/// Slot 0 is the energy cost and must be assigned in the inspector; slot n from 1 up shows
	/// resource n-1 of GameControl.GetResourceList and is cloned at runtime.
	/// </summary>
	public List<NGUIRscItem> rscAbilityCost = new List<NGUIRscItem>();
	/// <summary>
	/// The tooltip root sprite plus its child sprites named "Background"; ShowTooltip resizes them
	/// together.
	/// </summary>
	List<UISprite> spBackground = new List<UISprite>();

	public static UINGUIAbilityButtons instance = null;

	// Button ID of the ability selected by the user
	private int selectedAbilityID = -1;

	private GameObject thisObj;

	public int GetSelectedAbilityID()
	{
		return selectedAbilityID;
	}

	private void InitTooltip()
	{
		spBackground.Add(tooltipObj.GetComponent<UISprite>());
		UISprite[] spriteArray_BG = tooltipObj.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < spriteArray_BG.Length; i++)
		{
			if (spriteArray_BG[i].name == "Background")
				spBackground.Add(spriteArray_BG[i]);
		}

		// Skipped while the first button has no transform yet; OnExtendAbilityButtons calls this
		// again when the first ability arrives.
		if (abilityButtons.Count > 0 && abilityButtons[0].rootT != null)
		{
			tooltipPosOffset = tooltipObj.transform.localPosition - abilityButtons[0].rootT.localPosition;

			Resource[] rscCost = GameControl.GetResourceList();
			// Runs one more time than there are resources: slot 0 is energy, then one clone per
			// resource. With 2 resources, ResourceItem2 and ResourceItem3 sit 120 and 240 to the
			// right of the energy item.
			for (int rsc = 0; rsc < (rscCost.Length + 1); rsc++)
			{
				if (rsc == 0)
				{
					rscAbilityCost[rsc].Init();
					rscAbilityCost[rsc].icon.spriteName = AbilityManager.energyInfo.iconName;
				}
				else
				{
					rscAbilityCost.Add(rscAbilityCost[0].CloneItem("ResourceItem" + (rsc + 1), new Vector3(rsc * 120, 0, 0)));
					rscAbilityCost[rsc].icon.spriteName = rscCost[rsc - 1].iconName;
				}
			}
		}

		HideTooltip();
	}
	private void ShowTooltip(int ID)
	{
		List<Ability> abilityDatas = AbilityManager.GetActiveAbilityList();
		Ability abData = abilityDatas[ID];

		lbAbilityName.text = abData.name;
		lbAbilityDesp.text = abData.desp;

		// How far the description's printed height exceeds 20. For a printed height of 56 it is
		// 36, so backgrounds become 126 high and the tooltip is raised by 36.
		int bgHeightMod = (int)lbAbilityDesp.printedSize.y - 20;
		for (int i = 0; i < spBackground.Count; i++)
		{
			spBackground[i].height = 90 + bgHeightMod;
		}

		// With fixTooltipPos set, the tooltip keeps its scene position.
		if (!fixTooltipPos)
			tooltipObj.transform.localPosition = abilityButtons[ID].rootT.localPosition + tooltipPosOffset + new Vector3(0, bgHeightMod, 0);

		Utility.SetActive(tooltipObj, true);

		int[] costs = abData.costs;
		// Counts the cost items already shown so they pack left at 50-unit steps, replacing the
		// 120 spacing from InitTooltip. With energy set and costs {0,5}, energy sits at the base,
		// resource 1 is hidden, and resource 2 sits at base+50.
		int visibleIcon = 0;
		if (abData.energy != 0)
		{
			Utility.SetActive(rscAbilityCost[0].rootObj, true);
			visibleIcon++;
		}
		else
		{
			Utility.SetActive(rscAbilityCost[0].rootObj, false);
		}

		Resource[] rscCost = GameControl.GetResourceList();
		// Covers whichever list is longer; resources with no cost entry are hidden.
		int maxItem = Mathf.Max(costs.Length, rscCost.Length);
		for (int rsc = 0; rsc < maxItem; rsc++)
		{
			if (rsc < costs.Length)
			{
				if (costs[rsc] > 0)
				{
					Vector3 newPos = rscAbilityCost[0].rootT.localPosition + new Vector3(visibleIcon * 50, 0, 0);
					rscAbilityCost[rsc + 1].rootT.localPosition = newPos;
					Utility.SetActive(rscAbilityCost[rsc + 1].rootObj, true);
					visibleIcon++;
				}
				else
				{
					Utility.SetActive(rscAbilityCost[rsc + 1].rootObj, false);
				}
			}
			else
			{
				Utility.SetActive(rscAbilityCost[rsc + 1].rootObj, false);
			}
		}
	}
	private void HideTooltip()
	{
		// While the manager has a selected ability, "hiding" redraws that ability's tooltip
		// instead, so the tooltip stays on the selection.
		int selectedID = AbilityManager.GetSelectedAbilityID();
		if (selectedID >= 0)
		{
			ShowTooltip(selectedID);
		}
		else
		{
			Utility.SetActive(tooltipObj, false);
		}
	}

	void Awake()
	{
		instance = this;
		thisObj = this.gameObject;
		transform.localPosition = Vector3.zero;
		UIAnchor[] anchorArray = thisObj.GetComponentsInChildren<UIAnchor>();
		for (int i = 0; i < anchorArray.Length; i++)
		{
			anchorArray[i].enabled = true;
		}
	}
	// Use this for initialization
	void Start()
	{
		AbilityManager abManager = (AbilityManager)FindObjectOfType(typeof(AbilityManager));
		// Without an AbilityManager the whole bar is deactivated and nothing is built.
		if (abManager == null)
		{
			Utility.SetActive(thisObj, false);
			return;
		}

		InitButtons();
		InitTooltip();

		ClearSelection();
	}

	public void ShowButtons(bool _b)
	{
		foreach (NGUIButton ab in abilityButtons)
		{
			if (ab.rootT != null)
			{
				ab.Show(_b);
			}
		}
	}
	private void InitButtons()
	{
		List<Ability> abList = AbilityManager.GetActiveAbilityList();
		// With no abilities, the template is hidden and Init is not called on it.
		// OnExtendAbilityButtons recognizes that state later.
		if (abList.Count == 0)
		{
			LANROREX_StaticUtils.NGUIActivate(abilityButtons[0].rootObj, false);
		}
		for (int i = 0; i < abList.Count; i++)
		{
			Ability ab = abList[i];
			if (i == 0)
			{
				abilityButtons[i].Init();
			}
			else
			{
				Vector3 offset = Vector3.zero;
				// Steps are 160 per index, e.g. Down with i = 2 gives (0,-320,0); any other
				// orientation leaves the clone on top of the template.
				if (buttonOrientation == _Orientation.Right)
					offset = new Vector3(i * 160, 0, 0);
				else if (buttonOrientation == _Orientation.Left)
					offset = new Vector3(-i * 160, 0, 0);
				else if (buttonOrientation == _Orientation.Down)
					offset = new Vector3(0, -i * 160, 0);
				else if (buttonOrientation == _Orientation.Up)
					offset = new Vector3(0, i * 160, 0);
				abilityButtons.Add(abilityButtons[0].CloneItem("ButtonAbility" + (i + 1), offset));
			}

			UIEventListener.Get(abilityButtons[i].rootObj).onPress += OnAbilityButton;
			abilityButtons[i].spriteIcon.spriteName = ab.icon.name;
			abilityButtons[i].spriteIcon.MakePixelPerfect();
			abilityButtons[i].spriteIcon.color = Color.white;
		}
	}

	void OnEnable()
	{
		// The subscription is paired with the removal in OnDisable, so a disabled bar receives no
		// new-ability events.
		PerkManager.onNewAbilityE += OnExtendAbilityButtons;
	}
	void OnDisable()
	{
		PerkManager.onNewAbilityE -= OnExtendAbilityButtons;
	}

	/// <summary>
	/// Assumes the new ability sits in the active list at the index equal to the current button
	/// count. Spacing is 160, as in InitButtons, e.g. with 3 buttons and Left the new one is at x = -480.
	/// The template hidden for a level without abilities (never set up) counts as no button and
	/// becomes the first one.
	/// </summary>
	public void OnExtendAbilityButtons(Perk perk)
	{
		// In both branches nbActiveAbilities is also the index of the new button, e.g. 0 reuses
		// the template at index 0, and 3 appends a clone at index 3.
		int nbActiveAbilities = abilityButtons[0].rootT != null ? abilityButtons.Count : 0;
		Vector3 offset = Vector3.zero;

		if (buttonOrientation == _Orientation.Right)
			offset = new Vector3(nbActiveAbilities * 160, 0, 0);
		else if (buttonOrientation == _Orientation.Left)
			offset = new Vector3(-nbActiveAbilities * 160, 0, 0);
		else if (buttonOrientation == _Orientation.Down)
			offset = new Vector3(0, -nbActiveAbilities * 160, 0);
		else if (buttonOrientation == _Orientation.Up)
			offset = new Vector3(0, nbActiveAbilities * 160, 0);

		if (nbActiveAbilities == 0)
		{
			abilityButtons[0].Init();
			abilityButtons[0].Show(true);
			// The tooltip is set up again now that the first button has a transform to measure
			// from.
			InitTooltip();
		}
		else
			abilityButtons.Add(abilityButtons[0].CloneItem("AbilityTower" + (nbActiveAbilities + 1), offset));
		UIEventListener.Get(abilityButtons[nbActiveAbilities].rootObj).onPress += OnAbilityButton;

		Ability ab = AbilityManager.GetActiveAbilityList()[nbActiveAbilities];
		abilityButtons[nbActiveAbilities].spriteIcon.spriteName = ab.icon.name;
	}

	public void OnAbilityButton(GameObject butObj, bool _b)
	{
		if (_b)
		{
			// Codes 1 to 3 show a message, and 100 leaves the icon alone. Any other code hides the
			// icon; UnSelectButton or UseAbility show it again.
			int abID = GetButtonID(butObj);
			int errorCode = AbilityManager.SelectAbility(abID);
			if (errorCode == 1)
				UINGUI.DisplayMessage("Ability is on cooldown");
			else if (errorCode == 2)
				UINGUI.DisplayMessage("Insufficient energy");
			else if (errorCode == 3)
				UINGUI.DisplayMessage("Insufficient Resource");
			else if (errorCode != 100)
			{
				abilityButtons[abID].spriteIcon.enabled = false;
			}
		}
	}
	public void OnHoverAbilityButton(GameObject butObj, bool state)
	{
		if (state)
		{
			int ID = GetButtonID(butObj);
			ShowTooltip(ID);
		}
		else
		{
			HideTooltip();
		}
	}
	private int GetButtonID(GameObject butObj)
	{
		for (int i = 0; i < abilityButtons.Count; i++)
		{
			if (butObj == abilityButtons[i].rootObj)
			{
				return i;
			}
		}
		// When no button matches, 0 is returned, so an unknown object acts as the first button.
		return 0;
	}

	public void UnSelectButton(int _iID)
	{
		abilityButtons[_iID].spriteIcon.enabled = true;
	}

	public void UseAbility(int ID)
	{
		abilityButtons[ID].spriteIcon.enabled = true;
		abilityButtons[ID].spriteIcon.color = Color.black;
		// Starts empty; AbilityCD fills it back as the cooldown runs down.
		abilityButtons[ID].spriteIcon.fillAmount = 0;
		StartCoroutine(AbilityCD(ID));
		HideTooltip();
	}
	private IEnumerator AbilityCD(int ID)
	{
		// Fetched once, so the loop reads cooldown from this same Ability object every frame.
		Ability ability = AbilityManager.GetActiveAbilityList()[ID];
		yield return null;
		abilityButtons[ID].spriteIcon.color = Color.black;

		while (ability.cooldown > 0)
		{
			// Fill is the elapsed share of the cooldown, e.g. 3 left of 12 gives 0.75.
			abilityButtons[ID].spriteIcon.fillAmount = 1 - ability.cooldown / ability.cdDuration;
			yield return null;
		}
		abilityButtons[ID].spriteIcon.fillAmount = 1;
		abilityButtons[ID].spriteIcon.color = Color.white;
	}
	public void ReInitButtons()
	{
		for (int i = 0; i < abilityButtons.Count; i++)
		{
			if (abilityButtons[i] != null && abilityButtons[i].spriteIcon != null)
			{
				abilityButtons[i].spriteIcon.enabled = true;
			}
		}
		// After re-showing every icon, the manager's OnWaveCleared is called with 0.
		AbilityManager.abilityManager.OnWaveCleared(0);
	}
	public void ClearSelection()
	{
		//Move the highlight far out of view instead of hiding it
		selectedHighlight.localPosition = new Vector3(0, 50000, 0);
		// Unselecting first makes HideTooltip find no selection and actually hide the tooltip.
		AbilityManager.UnselectAbility();
		HideTooltip();
	}
}
