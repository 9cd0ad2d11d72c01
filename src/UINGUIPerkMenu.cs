/*
 * Builds and runs the perk selection screen. After one frame, so that PerkManager has started, it
 * clones one template button per perk into a five-column grid and one cost item per resource, maps
 * each button to its perk, then parks itself hidden. Clicking a button selects the perk at the
 * same index. UpdatePerkInfo then fills in the name, description, cost row, requirement text and
 * unlock/undo buttons, and UpdateAllPerkButtons recolours the grid. Unlock and undo go through
 * PerkManager, then move the selection to the next level or to the prerequisite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UINGUIPerkMenu : UINGUIWindow
{		
	public GUI_MAP		scrptMenuMap;
	
	[HideInInspector]
	public bool			isOn;
	
	public AudioSource	asUnlockPerk;
	public AudioClip	acUnlockPerk;
	public AudioClip	acCantUnlockPerk;
	
	public List<NGUIButton>	perkButtons = new List<NGUIButton>();
	
	public List<NGUIRscItem> rscPerkCost = new List<NGUIRscItem>();
	
	public UILabel			lbPerkPoint;

	public GameObject		goBtnUndo;
	
	public Transform		selectedHighlight;
	
	public UISprite			lbNameUnderline;
	public UILabel			lbPerkName;
	public UILabel			lbPerkDesp;
	public UILabel			lbRequire;	
	
	public GameObject		buttonUnlock;
	
	public UIScrollView 	scrollView;
	
	private Vector3			rscCostStartPos;

	private Dictionary<NGUIButton, Perk> dPerkByButtons;
	
	private Perk 			selectedPerk;
	private int 			selectedPerkID;
	private NGUIButton		selectedButton;
	
	public static UINGUIPerkMenu instance;
		
	private GameObject 		thisObj;


	void Awake()
	{
		// Each new instance replaces the static reference.
		instance = this;
		
		thisObj = gameObject;		
		
		// Parked far off screen until DelayStart finishes building, so the menu is not seen while
		// its parent is active.
		transform.localPosition = new Vector3(0.0f, 50000.0f, 0.0f);
	}

	void Start()
	{	
		PerkManager perkManager = (PerkManager)FindObjectOfType(typeof(PerkManager));
		// With no PerkManager in the scene nothing is built, and the menu stays off screen.
		if (perkManager == null)
			return;
  
  		StartCoroutine(DelayStart());
	}
  
  	IEnumerator DelayStart()
	{
	  	yield return 0; //Wait for PerkManager.Start	  
	  	InitPerkButton();		
		InitResourceItem();
				
		//Show up at menu map -> parent active
		transform.localPosition = Vector3.zero;
		
		UIAnchor[] anchors = thisObj.GetComponentsInChildren<UIAnchor>();
		for (int i=0; i<anchors.Length; i++)
			anchors[i].enabled = true;
		
		Utility.NGUISetActive(thisObj, false);
	}

	void InitPerkButton()
	{	
		List<Perk> curPerks = PerkManager.GetAllPerks();
		dPerkByButtons = new Dictionary<NGUIButton, Perk>();
		
		//Remove in battle perks
		for (int i=0; i<curPerks.Count; i++)
		{
			// Perks with enableInlvl false are removed. The index steps back after each removal,
			// so the item that shifts down into that slot is not skipped.
			if (!curPerks[i].enableInlvl)
			{
				curPerks.RemoveAt(i);
				i--;
			}
		}

		int iCol = 0;
		int iRow = 0;
	
		for (int i=0; i < curPerks.Count; i++)
		{
			if (i==0)
			{				
				perkButtons[i].Init();
			}
			else//Create new button					
			{			
				// Grid position comes from the loop counters: five columns 180 apart and rows 140
				// down, so the eighth perk (i = 7) sits at (360, -140).
				Vector3 scrollVector = new Vector3(iCol * 180f, -iRow * 140f, 0);
				// Button 0 is the template from the scene; each clone is appended, so button i
				// pairs with perk i.
				perkButtons.Add(perkButtons[0].CloneItem("ButtonAbility"+(i+1), scrollVector));
			}
			
			UIEventListener.Get(perkButtons[i].rootObj).onClick += OnPerkButton;			
			dPerkByButtons.Add(perkButtons[i], curPerks[i]);
			
			iCol++;
			if (iCol == 5)
			{
				iCol = 0;
				iRow++;
			}
		}
		
		UpdateAllPerkButtons();
	}

	void InitResourceItem()
	{
		Resource[] resourceList = GameControl.GetResourceList();		
		for (int i=0; i < resourceList.Length; i++)
		{
			// Extra cost items are cloned from the first one, 60 apart, one per resource; their
			// labels start empty.
			if (i == 0)
			{				
				rscPerkCost[i].Init();
			}
			else
				rscPerkCost.Add(rscPerkCost[0].CloneItem("ResourceItem"+ (i+1), new Vector3(i * 60, 0.0f, 0.0f)));
			
			rscPerkCost[i].icon.spriteName 		= resourceList[i].iconName;
			rscPerkCost[i].label.text 			= string.Empty;
		}
		// The first item's position is the anchor from which UpdatePerkInfo lays out the visible
		// costs.
		rscCostStartPos						= rscPerkCost[0].rootT.localPosition;
	}

	void UpdateAllPerkButtons()
	{
		List<Perk> curPerks = PerkManager.GetAllPerks();		
		for (int i=0; i < curPerks.Count; i++)
		{
			Perk curPerk = curPerks[i];
			perkButtons[i].spriteIcon.spriteName = curPerk.iconName;
			
			Perk nextPerk = PerkManager.GetNextLvlPerk(curPerk);
			// Perks not bought are greyed in every button state; bought ones are white.
			if (!curPerk.bBought)					
			{
				perkButtons[i].uiButton.defaultColor 	= Color.gray;
				perkButtons[i].uiButton.hover 			= Color.gray;
				perkButtons[i].uiButton.pressed 		= Color.gray;
												
				perkButtons[i].spriteBG.color 			= Color.gray;
				perkButtons[i].spriteIcon.color 		= Color.gray;
			}
			else
			{									
				perkButtons[i].uiButton.hover 			= Color.white;
				perkButtons[i].uiButton.pressed 		= Color.white;
				perkButtons[i].uiButton.defaultColor 	= Color.white;
				
				perkButtons[i].spriteBG.color 			= Color.white;
				perkButtons[i].spriteIcon.color 		= Color.white;
			}
			
			// Only the first prerequisite is checked, looked up by its index in the full perk
			// list.
			if (	!curPerk.bBought && //Not bought, prereq listed, prereq not unlocked
					curPerk.prereq != null && curPerk.prereq.Count > 0 && 
					!PerkManager.GetAllPerks()[curPerk.prereq[0]].unlocked)
					
				LANROREX_StaticUtils.NGUIActivate(perkButtons[i].spriteIcon2.gameObject, true);
			else
				LANROREX_StaticUtils.NGUIActivate(perkButtons[i].spriteIcon2.gameObject, false);
			
			perkButtons[i].spriteIcon.MakePixelPerfect();
			
			// Levels 1 to 5 get a Roman numeral; any other level leaves the label as it was.
			switch (curPerk.iLvl)
			{
				case 1:
					perkButtons[i].label.text = "I";
					break;
				case 2:
					perkButtons[i].label.text = "II";
					break;
				case 3:
					perkButtons[i].label.text = "III";
					break;
				case 4:
					perkButtons[i].label.text = "IV";
					break;
				case 5:
					perkButtons[i].label.text = "V";
					break;
			}			
		}
		
		if (scrptMenuMap != null)
			scrptMenuMap.UpdateStarsAmount();
	}
	
	public void OnPerkButton(GameObject butObj)
	{
		// The clicked object is matched to a button index, and that index is used directly into
		// the full perk list.
		int buttonID = GetButtonID(butObj);
		
		selectedHighlight.localPosition = perkButtons[buttonID].rootT.localPosition;		
		
		selectedPerk 	= PerkManager.GetAllPerks()[buttonID];
		selectedPerkID 	= buttonID;
		selectedButton 	= perkButtons[buttonID];
		
		UpdatePerkInfo();
	}
	
	int GetButtonID(GameObject butObj)
	{
		for (int i=0; i<perkButtons.Count; i++)
		{			
			if (butObj == perkButtons[i].rootObj)
				return i;
		}		
		// An object not found among the buttons falls back to index 0.
		return 0;
	}

	public void OnUndoPerk()
	{	
		PerkManager.UndoPerk(selectedPerkID);
		
		// After an undo, the selection moves to the first prerequisite, using that perk's ID as
		// the button index. A perk without prerequisites stays selected.
		Perk perkBtn = dPerkByButtons[selectedButton];
		if (perkBtn.prereq != null && perkBtn.prereq.Count > 0)
		{
			int id = PerkManager.GetAllPerks()[perkBtn.prereq[0]].ID;
			
			selectedHighlight.localPosition = perkButtons[id].rootT.localPosition;		
			
			selectedPerk 	= PerkManager.GetAllPerks()[id];
			selectedPerkID 	= id;
			selectedButton 	= perkButtons[id];
		}
		
		UpdatePerkInfo();
		UpdateAllPerkButtons();
	}
	
	public void OnUnlockPerk()
	{
		//Unlock perk OR upgrade
		if (PerkManager.Unlock(selectedPerkID))
		{
			// On success this plays the unlock sound, notifies the parent window, hides the unlock
			// button, and swaps in the unlocked icon when the atlas has one.
			asUnlockPerk.PlayOneShot(acUnlockPerk);
			
			if (scrptNGUIParent != null)
				scrptNGUIParent.PerkUnlocked();
			
			Utility.NGUISetActive(buttonUnlock, false);
			
			NGUIButton newPerkButton = perkButtons[selectedPerkID];
						
			if (newPerkButton.spriteIcon.atlas.GetSprite(selectedPerk.iconUnlockedName) != null)
			{
				newPerkButton.spriteIcon.spriteName = selectedPerk.iconUnlockedName;
				newPerkButton.spriteIcon.MakePixelPerfect();
			}
		
			// Moves the selection to the perk with the same name and one level higher, if there is
			// one, using its ID as the button index.
			foreach (KeyValuePair<NGUIButton, Perk> pair in dPerkByButtons)
			{
				if (pair.Value.name == selectedPerk.name && pair.Value.iLvl == selectedPerk.iLvl+1)
				{
					selectedPerk 		= pair.Value;
					selectedPerkID		= pair.Value.ID;
	
					selectedHighlight.localPosition = perkButtons[selectedPerkID].rootT.localPosition;		
					selectedButton 	= perkButtons[selectedPerkID];
					
					break;
				}
			}
	
			UpdatePerkInfo();
			UpdateAllPerkButtons();
		}
		else	//Cant unlock			
			asUnlockPerk.PlayOneShot(acCantUnlockPerk);
		
	}

	void UpdatePerkInfo()
	{	
		// A result of 0 means available. The values 1, 2 and 3 pick the requirement text at the
		// end of this method.
		int available = selectedPerk.IsAvailableMenu();
		string availStr = string.Empty;
		if (available > 0)
			availStr = " (Unavailable)";
				
		Perk nextPerk = PerkManager.GetNextLvlPerk(selectedPerk);
		Perk prevPerk = PerkManager.GetPrevLvlPerk(selectedPerk);
		
		bool nextLvlUnlocked = false;
		if (nextPerk != null)
			nextLvlUnlocked = nextPerk.unlocked;
			
		bool prevLvlUnlocked = true;
		if (prevPerk != null)
			prevLvlUnlocked = prevPerk.unlocked;
		
		// An unlocked perk offers undo only while its next level is not unlocked. A locked perk
		// offers unlock only if its next level is not unlocked and its previous level is unlocked
		// or absent.
		if (selectedPerk.unlocked)
		{	
			Perk nextPerkBtn = PerkManager.GetNextLvlPerk(selectedPerk);
			if (nextPerkBtn != null && nextPerkBtn.unlocked)	//Not upgraded => no reset
				LANROREX_StaticUtils.NGUIActivate(goBtnUndo,false);				
			else
				LANROREX_StaticUtils.NGUIActivate(goBtnUndo,true);
			
			Utility.NGUISetActive(buttonUnlock, false);
			availStr = " (Unlocked)";
		}
		else
		{
			LANROREX_StaticUtils.NGUIActivate(goBtnUndo,false);			
			
			if (!nextLvlUnlocked && prevLvlUnlocked)	//Next perk not bought yet, prev bought
				Utility.NGUISetActive(buttonUnlock, true);
			else
				Utility.NGUISetActive(buttonUnlock, false);
		}
		
		lbPerkName.text = Language.Get(selectedPerk.name);
		// The underline is sized to the printed name plus 2 pixels.
		lbNameUnderline.width = (int)lbPerkName.printedSize.x + 2;
		lbPerkDesp.text = Language.Get(selectedPerk.desp);
		lbRequire.text = string.Empty;
		
		int[] costs = selectedPerk.costs;	
		int iCounter = 0;
		// Counts the resources with a positive cost and hides the rest. Zero costs get the label
		// "0", which marks them for the layout pass.
		for (int i=0; i < costs.Length; i++)
		{
			if (costs[i] > 0)
			{
				rscPerkCost[i].label.text = costs[i].ToString();
				
				iCounter++;
				Utility.NGUISetActive(rscPerkCost[i].rootObj, true);
			}
			else
			{
				rscPerkCost[i].label.text = "0";
				Utility.NGUISetActive(rscPerkCost[i].rootObj, false);
			}
		}
		
		//Move
		for (int i=0; i < rscPerkCost.Count; i++)
		{			
			// Places the visible costs right to left from the anchor, 75 apart: with three costs
			// they go to -150, -75 and 0 from the start position.
			if (rscPerkCost[i].label.text != "0")
			{
				rscPerkCost[i].rootT.localPosition = rscCostStartPos + new Vector3(-(iCounter-1) * 75, 0, 0);
				iCounter--;
				if (iCounter < 0)
					break;
			}
			else
			{
				Utility.NGUISetActive(rscPerkCost[i].rootObj, false);
				
			}
		}
		
		
		if (available == 1)
		{
			// Lists each prerequisite as its localised name followed directly by its Roman level,
			// separated by commas.
			string text = Language.Get("Require") + " : ";
			List<int> requirelist = selectedPerk.prereq;
		
			int i = 0;			
			foreach (int id in requirelist)
			{
				if (i > 0)
					text += ", ";
		
				text += Language.Get(PerkManager.GetAllPerks()[id].name);
				
				switch(PerkManager.GetAllPerks()[id].iLvl)
				{
					case 1:
						text += "I";
						break;
					case 2:
						text += "II";
						break;
					case 3:
						text += "III";
						break;
					case 4:
						text += "IV";
						break;
					case 5:
						text += "V";
						break;
				}
		
				i++;
			}
			
			lbRequire.text = text;
		}
		else if (available == 2)
			lbRequire.text = "Available at wave " + selectedPerk.waveMin;
		else if (available == 3)
			lbRequire.text = "Require " + selectedPerk.perkMin + " perk points";
	}
	
	public void HidePerkMenu()
	{
		Utility.NGUISetActive(thisObj, false);
	}

	public override void Show()
	{
		base.Show();
		
		isOn 					= true;
		// Opening always reselects the first perk and moves the highlight to its button.
		selectedPerkID 			= 0;
		selectedPerk 			= PerkManager.GetAllPerks()[selectedPerkID];
		
		selectedHighlight.localPosition = perkButtons[selectedPerkID].rootT.localPosition;		
		selectedButton 			= perkButtons[selectedPerkID];
		
		Utility.NGUISetActive(thisObj, true);
		UpdatePerkInfo();
		
		CameraControl.Disable();
	}
		
	public override void Hide()
	{
		// Hiding goes through a coroutine, so isOn, the camera and the window change in a later
		// frame, not during this call.
		StartCoroutine(DelayHide(0.0f));
	}
	
	IEnumerator DelayHide(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		isOn = false;
		
		CameraControl.Enable();
		
		Utility.NGUISetActive(thisObj, false);
	}	
}
