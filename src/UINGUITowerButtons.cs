/*
 * Builds and runs an NGUI panel of tower build buttons, with a tooltip that shows a tower's name,
 * description, per-resource cost and a target-creep icon. When the tower-initialised event fires,
 * one button per tower in BuildManager's list is cloned from the first scene button and coloured
 * by target mode and type, and one cost item per resource is cloned the same way; button index i
 * always stands for tower index i. Clicking a button stores its index and shows the tooltip, plus
 * a sample tower in PointNBuild mode; OnBuyCurTower then asks BuildManager to build that tower. In
 * PointNBuild mode, Show filters the buttons to the towers allowed at the selected build point and
 * lays them out either in a row or in a ring around that point, shifted so they stay on screen. A
 * perk event appends a button for a newly added tower.
 */
using System;
using UnityEngine;

public class UINGUITowerButtons : UINGUIWindow
{
	[HideInInspector]
	public bool							isOn;
	// Button color definition.
	
	public Color						colAir;
	public Color						colLand;
	public Color						colLandAir;
	public Color						colBlock;
	public Color						colSupport;
	
	/// <summary>
	/// Each tower button uses its category's plain colour as the default colour and the matching
	/// colSelected colour for both hover and pressed.
	/// </summary>
	public Color						colSelectedAir;
	public Color						colSelectedLand;
	public Color						colSelectedLandAir;
	public Color						colSelectedBlock;
	public Color						colSelectedSupport;

	// Tooltip box and content.	
	private Camera						camMain;
	private Camera						camUI;
	public StaticCollection.EventTower	evtTowerBuild;
	public _Orientation					buttonOrientation = _Orientation.Right;
	public bool							fixTooltipPos = false;
	public GameObject					tooltipObj;
	public UILabel						lbTowerName;
	public UILabel						lbTowerDesp;
	public UISprite						sprtIconSelectedTower;
	public UISprite						sprtToolTipBox;
	public UISprite						sprtToolTipIcon;
	public UIRoot						uiroot = null;
	private Vector3						tooltipPosOffset;
	private Vector3						vTmpVector;
	/// <summary>
	/// Half the tooltip box size in UI units; OnTowerButton uses it to keep the whole box inside
	/// the screen.
	/// </summary>
	private Vector2						vToolTipHalfSize;
	/// <summary>
	/// Index of the last clicked button, which is also the tower index in BuildManager's list;
	/// OnBuyCurTower builds this tower, and the value stays 0 until a button is clicked.
	/// </summary>
	private int							IDCurTower;
		
	
	public static UINGUITowerButtons instance;
	private GameObject		thisObj;
	
	/// <summary>
	/// When false, RearrangeTowerButtons places the active buttons in a row and UpdateButtonPos
	/// does nothing; Init sets it to false in every mode except PointNBuild.
	/// </summary>
	public bool		usePieMenu = true;
	
	/// <summary>
	/// Element 0 must be assigned in the scene: every other button is cloned from it, and row
	/// layouts start from its position. Entry i belongs to tower i of BuildManager.GetTowerList().
	/// </summary>
	public System.Collections.Generic.List<NGUIButton> towerButtons = new System.Collections.Generic.List<NGUIButton>();
	/// <summary>
	/// Element 0 is also a scene template; InitTooltip clones it until there is one cost item per
	/// resource, in resource order.
	/// </summary>
	public System.Collections.Generic.List<NGUIRscItem> rscTowerCost = new System.Collections.Generic.List<NGUIRscItem>();
	
	/// <summary>
	/// Transforms of the buttons shown for the current build point, in tower order;
	/// RearrangeTowerButtons rebuilds it and Hide empties it.
	/// </summary>
	private System.Collections.Generic.List<UnityEngine.Transform> activeButtons   = new System.Collections.Generic.List<UnityEngine.Transform>();
	/// <summary>
	/// Collects the tooltip's own sprite and its child sprites named Background.
	/// </summary>
	private System.Collections.Generic.List<UISprite> spBackground = new System.Collections.Generic.List<UISprite> ();
	
	/// <summary>
	/// Tower-list indices of the towers offered at the current build point, in ascending order.
	/// </summary>
	private int[] currentBuildList = new int[0];
	
	private void InitTooltip() {
		vToolTipHalfSize = sprtToolTipBox.localSize * 0.5f;
		spBackground.Add (tooltipObj.GetComponent<UISprite>());
		foreach (UISprite subSprite in tooltipObj.GetComponentsInChildren<UISprite>()) {
			if (subSprite.name == "Background"){
				spBackground.Add( subSprite );
			}
		}
		// The offset is taken from the first button, the scene template, so ShowTooltip can
		// place the tooltip at the same relative spot over any button.
		tooltipPosOffset = tooltipObj.transform.localPosition - towerButtons[0].rootT.localPosition;
		// Item 0 is initialised in place, and each further resource gets a clone of it with offset
		// i*60, named ResourceItem2, ResourceItem3 and so on; each item's icon comes from its
		// resource's iconName.
		Resource[]   resourceList = GameControl.GetResourceList();
		for(int i=0; i<resourceList.Length; i++) {
			if (i==0)
				rscTowerCost[i].Init();
			else
				rscTowerCost.Add(rscTowerCost[0].CloneItem("ResourceItem"+(i+1), new Vector3(i*60, 0f, 0f)));
			rscTowerCost[i].icon.spriteName = resourceList[i].iconName;
		}
		
		HideTooltip();
	}
	
	
	private void ShowTooltip(int ID){
		UnitTower[] towerList = BuildManager.GetTowerList();
		UnitTower tower = towerList[ID];
		
		lbTowerName.text = Language.Get(tower.unitName);
		lbTowerDesp.text = tower.GetDescription();
		
		
		// When fixTooltipPos is false, this replaces the clamped position OnTowerButton has just
		// set, so that position only stays when fixTooltipPos is true.
		if(!fixTooltipPos){//If  tooltip position is set to auto.
			// Move the tooltip at the center of the button. And apply offset.
			tooltipObj.transform.localPosition = towerButtons[ID].rootT.localPosition + tooltipPosOffset;
		}
		
		sprtIconSelectedTower.spriteName = tower.iconName;
		// Show tooltip.
		Utility.NGUISetActive(tooltipObj, true);
		
        int[] cost = tower.GetCost();
		int  subActive = 0;
		Resource[]   resourceList = GameControl.GetResourceList();
		// Only resources with a positive cost are shown, packed 50 units apart starting at item
		// 0's position so no gap is left; the rest are hidden. Example: cost {0, 20, 5} hides item
		// 0, puts item 1 at item 0's spot and item 2 50 units to its right.
		for(int i=0, n = UnityEngine.Mathf.Max(cost.Length, resourceList.Length); i<n ; i++) {
			if (i < cost.Length){
				if (cost[i] > 0){
			        Vector3 pos = rscTowerCost[0].rootT.localPosition + new Vector3(subActive*50, 0f, 0f);
			        rscTowerCost[i].rootT.localPosition = pos;
					rscTowerCost[i].label.text = cost[i].ToString();
					subActive++;
				}else{
					Utility.NGUISetActive(rscTowerCost[i].rootObj, false);
				}
			}else{
				Utility.NGUISetActive(rscTowerCost[i].rootObj, false);
			}
		}
		
		//Hide the icon showin what kind of mob the Tower is good at for Tower type BLOCK and SUPPORT.
		if(tower.type != _TowerType.Block && tower.type != _TowerType.SupportTower){
			//if not Block or support type.
			LANROREX_StaticUtils.NGUIActivate(sprtToolTipIcon.gameObject, true);
			// Hybrid is treated like Ground when picking the creep icon.
			if (tower.targetMode == _TargetMode.Ground || tower.targetMode == _TargetMode.Hybrid){
				switch (tower.strategie){
					case _Strategie.fast:
						sprtToolTipIcon.spriteName = "creep_land";
						break;
					case _Strategie.slow:
						sprtToolTipIcon.spriteName = "creep_land_slow";
						break;
					case _Strategie.group:
						sprtToolTipIcon.spriteName = "creep_land_group";
						break;
				}
			}else{
				// Air, or any mode other than Ground and Hybrid, uses the air creep icons.
				switch (tower.strategie){
					case _Strategie.fast:
						sprtToolTipIcon.spriteName = "creep_air";
						break;
					case _Strategie.slow:
						sprtToolTipIcon.spriteName = "creep_air_slow";
						break;
					case _Strategie.group:
						sprtToolTipIcon.spriteName = "creep_air_group";
						break;
				}
			}
		}else{
			LANROREX_StaticUtils.NGUIActivate(sprtToolTipIcon.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// In PointNBuild mode, hiding the tooltip also removes the sample tower placed by
	/// OnTowerButton.
	/// </summary>
	public void HideTooltip(){
		Utility.NGUISetActive(tooltipObj, false);
		if(UINGUI.GetBuildMode() == _BuildMode.PointNBuild)
			BuildManager.ClearSampleTower();
	}
	
	
	private void Awake(){
		// Both cameras are looked up by tag, so objects tagged MainCamera and CameraNGUI must
		// exist when this component wakes.
		camMain = GameObject.FindGameObjectWithTag("MainCamera").camera;
		camUI = GameObject.FindGameObjectWithTag("CameraNGUI").camera;
		vTmpVector = Vector3.zero;
		
		instance = this;
		
		thisObj = gameObject;
		transform.localPosition = Vector3.zero;
	
		UIAnchor[] uis = thisObj.GetComponentsInChildren<UIAnchor>();
		for(int i=0; i<uis.Length; i++)
			uis[i].enabled =true;
		
		// Buttons are built only after the game manager reports that towers are initialised,
		// because InitButtons reads BuildManager's tower list.
		LANROREX_GameManager.onTowerInitialisated += Init;
		// Kept for the window's life: in PointNBuild it is inactive until a build point is picked.
		PerkManager.onNewTowerE += OnExtendTowerButtons;	//auto extend tower button on event
	}
	
	
	private void Init () {
		// Unsubscribing first means Init runs only once, even if the event fires again.
		LANROREX_GameManager.onTowerInitialisated -= Init;
		
		// InitButtons runs first so that towerButtons[0] has been initialised before InitTooltip
		// reads its rootT.
		InitButtons();
        InitTooltip();
		// PointNBuild starts hidden until a build point is chosen; any other mode keeps the window
		// visible and uses the row layout.
		if(UINGUI.GetBuildMode() == _BuildMode.PointNBuild)
			Hide();
		else 
			this.usePieMenu = false;
	}
	
	
	private void InitButtons() {
		UnitTower[] availableTowers = BuildManager.GetTowerList();
        for (int i = 0; i < availableTowers.Length; i++) {
			UnitTower tw = availableTowers[i];
			// Button 0 is the scene template and is only initialised; each later button is a clone
			// given an offset of 130 units per index along buttonOrientation. Example: index 2
			// with Left passes (-260, 0, 0).
			if(i==0)
				towerButtons[i].Init();
			else{
				// Position the buttons in a row in the corner.
				Vector3 vPos = Vector3.zero;
				if (buttonOrientation == _Orientation.Right){
					vPos = new Vector3(i * 130, 0f, 0f);
				}else
				if (buttonOrientation == _Orientation.Left){
					vPos = new Vector3(-i * 130, 0f, 0f);
				}else
				if (buttonOrientation == _Orientation.Down){
					vPos = new Vector3(0, -i * 130, 0f);
				}else
				if (buttonOrientation == _Orientation.Up){
					vPos = new Vector3(0, i * 130, 0f);
				}
				towerButtons.Add( towerButtons[0].CloneItem("ButtonTower"+(i+1), vPos ));
			}
			
	     	// Every button, the template included, sends clicks to OnTowerButton, and its label
	     	// shows the tower's total cost.
	     	UIEventListener.Get(towerButtons[i].rootObj).onClick += OnTowerButton;
			UIEventListener.Get(towerButtons[i].rootObj).onHover += OnHoverTowerButton;
            towerButtons[i].spriteIcon.spriteName = tw.iconName;
			towerButtons[i].label.text   = tw.GetCostTot().ToString();
			// Air uses the air colours; Ground uses the land colours unless the tower is Block;
			// Hybrid uses the land-air colours unless it is SupportTower; any other mode keeps the
			// template's colours.
			switch(tw.targetMode){
				case _TargetMode.Air:
					towerButtons[i].uiButton.defaultColor = colAir;
					towerButtons[i].uiButton.hover = colSelectedAir;
					towerButtons[i].uiButton.pressed = colSelectedAir;
					break;
				case _TargetMode.Ground:
					if (tw.type != _TowerType.Block){
						towerButtons[i].uiButton.defaultColor = colLand;
						towerButtons[i].uiButton.hover = colSelectedLand;
						towerButtons[i].uiButton.pressed = colSelectedLand;
					}
					else{
						towerButtons[i].uiButton.defaultColor = colBlock;
						towerButtons[i].uiButton.hover = colSelectedBlock;
						towerButtons[i].uiButton.pressed = colSelectedBlock;
					
					}
					break;
				case _TargetMode.Hybrid:
					if (tw.type != _TowerType.SupportTower){
						towerButtons[i].uiButton.defaultColor = colLandAir;
						towerButtons[i].uiButton.hover = colSelectedLandAir;
						towerButtons[i].uiButton.pressed = colSelectedLandAir;
					}
					else{
						towerButtons[i].uiButton.defaultColor = colSupport;
						towerButtons[i].uiButton.hover = colSelectedSupport;
						towerButtons[i].uiButton.pressed = colSelectedSupport;
					
					}
					break;
				default: break;
			
			}
         }
     }
	
	
	/// <summary>
	/// Refreshes only the cost labels; towerButtons needs at least as many entries as the tower
	/// list.
	/// </summary>
	public void UpdateTowerCost() {
		UnitTower[] availableTowers = BuildManager.GetTowerList();
        for (int i = 0; i < availableTowers.Length; i++) {
			UnitTower tw = availableTowers[i];

            towerButtons[i].label.text = tw.GetCostTot().ToString();
         }
     }
	
	
	#region Perks stuff related
	
	
	void OnDestroy(){
		PerkManager.onNewTowerE -= OnExtendTowerButtons;
	}
	
	
	/// <summary>
	/// The new button takes index count, the old button count, and reads tower number count from
	/// BuildManager, so the tower list must already hold the new tower at that index. Example: with
	/// 5 buttons and Right orientation, the clone gets offset (650, 0, 0).
	/// </summary>
	public void OnExtendTowerButtons(Perk perk){
		int count = towerButtons.Count;
		
		// Position the buttons in a row in the corner.
		Vector3 vPos = Vector3.zero;
		if (buttonOrientation == _Orientation.Right){
			vPos = new Vector3(count * 130, 0f, 0f);
		}else
		if (buttonOrientation == _Orientation.Left){
			vPos = new Vector3(-count * 130, 0f, 0f);
		}else
		if (buttonOrientation == _Orientation.Down){
			vPos = new Vector3(0, -count * 130, 0f);
		}else
		if (buttonOrientation == _Orientation.Up){
			vPos = new Vector3(0, count * 130, 0f);
		}
		towerButtons.Add( towerButtons[0].CloneItem("ButtonTower"+(count+1), vPos ));
	
     	UIEventListener.Get(towerButtons[count].rootObj).onClick += OnTowerButton;
		UIEventListener.Get(towerButtons[count].rootObj).onHover += OnHoverTowerButton;
		
		UnitTower tw = BuildManager.GetTowerList()[count];
		towerButtons[count].spriteIcon.spriteName = tw.iconName;
		// The clone carries the first tower's cost and colours; the new tower's are set as in InitButtons.
		towerButtons[count].label.text = tw.GetCostTot().ToString();
		UIButton btn = towerButtons[count].uiButton;
		switch(tw.targetMode){
			case _TargetMode.Air: btn.defaultColor = colAir; btn.hover = btn.pressed = colSelectedAir; break;
			case _TargetMode.Ground:
				if (tw.type != _TowerType.Block){ btn.defaultColor = colLand; btn.hover = btn.pressed = colSelectedLand; }
				else{ btn.defaultColor = colBlock; btn.hover = btn.pressed = colSelectedBlock; }
				break;
			case _TargetMode.Hybrid:
				if (tw.type != _TowerType.SupportTower){ btn.defaultColor = colLandAir; btn.hover = btn.pressed = colSelectedLandAir; }
				else{ btn.defaultColor = colSupport; btn.hover = btn.pressed = colSelectedSupport; }
				break;
			default: break;
		}
		
		// In PointNBuild the window is hidden, so the next Show rebuilds the filtered list with
		// the new button included.
		if(UINGUI.GetBuildMode() == _BuildMode.PointNBuild)		Hide();
	}
	
	
	#endregion
	
	
	public void OnBuyCurTower(){		
		_BuildMode buildMode = UINGUI.GetBuildMode();
		
		UnitTower[] allTower = BuildManager.GetTowerList();
		UnitTower tower= allTower[IDCurTower];
		
		// An empty message from BuildManager means the build succeeded; any other message is shown
		// to the player.
		if(buildMode == _BuildMode.DragNDrop){
			string mess = BuildManager.BuildTowerDragNDrop(tower);
			if(mess != String.Empty)
				UINGUI.DisplayMessage(mess);
		}
		else if(buildMode == _BuildMode.PointNBuild){
			// In PointNBuild a successful build fires evtTowerBuild, clears the sample tower and
			// indicator, and closes the window; on failure the window stays open.
			string mess = BuildManager.BuildTowerPointNBuild(tower);
			if(mess == String.Empty){
				if(evtTowerBuild!=null)
					evtTowerBuild(tower);
				
				BuildManager.ClearSampleTower();
				BuildManager.ClearIndicator2();
				Hide();
			}
			else 	UINGUI.DisplayMessage(mess);
		}
	}
	
	
	/// <summary>
	/// Reverses OnTowerButton: shows the buttons it hid and closes the tooltip.
	/// </summary>
	public void OnBackFromBuyTower(){
		foreach(Transform tf in activeButtons)
			Utility.NGUISetActive (tf.gameObject, true);
		HideTooltip();
	}
	
	
	public void OnTowerButton(GameObject butObj){
		// The buttons stay hidden while the tooltip is open; OnBackFromBuyTower shows them again.
		foreach(Transform tf in activeButtons)
			Utility.NGUISetActive (tf.gameObject, false);
		
		// Converts screen pixels to UIRoot units. Example: manualHeight 720 on a 1080-pixel-high
		// screen gives 0.667, so a 1920-pixel width becomes 1280 units.
		float fFactor = uiroot.manualHeight / (Screen.height*1.0f);
		BuildableInfo buildInfo = BuildManager.GetBuildInfo();
		Vector3 posMouse    = camUI.ScreenToWorldPoint(Input.mousePosition);	//Alway in Screen size (not in uiroot size)
		// The mouse point is moved into the clicked button's local space, added to the button's
		// local position, then offset by (-68, 130).
		Vector3 posToolTip  = butObj.transform.worldToLocalMatrix.MultiplyPoint3x4 (posMouse) + butObj.transform.localPosition;
		Vector3 posOffset   = new Vector3(-68, 130, 0);
		posToolTip += posOffset;
		
		// Each axis is clamped so the box, measured from its centre with vToolTipHalfSize, stays
		// between 0 and the scaled screen size.
		if (posToolTip.x - vToolTipHalfSize.x < 0){
			posToolTip.x = vToolTipHalfSize.x;
		}else if (posToolTip.x  + vToolTipHalfSize.x > Screen.width  * fFactor ){
			posToolTip.x = Screen.width  * fFactor - vToolTipHalfSize.x;
		}
		if (posToolTip.y - vToolTipHalfSize.y < 0) {
			posToolTip.y = vToolTipHalfSize.y;
		}else if (posToolTip.y  + vToolTipHalfSize.y > Screen.height * fFactor ){
			posToolTip.y = Screen.height * fFactor - vToolTipHalfSize.y;
		}
		 
		tooltipObj.transform.localPosition = posToolTip;
		
		// IDCurTower is set before ShowTooltip and the sample tower use it, and OnBuyCurTower
		// reads it later.
		IDCurTower = GetButtonID(butObj);
		ShowTooltip(IDCurTower);
		if(UINGUI.GetBuildMode() == _BuildMode.PointNBuild)
			BuildManager.ShowSampleTower(IDCurTower);
	}
	
	
	public void OnHoverTowerButton(GameObject butObj, bool state){
	}
	
	
	/// <summary>
	/// Searches by root object; an unknown object returns 0, the first tower.
	/// </summary>
	private int GetButtonID(GameObject butObj){
		for(int i=0; i<towerButtons.Count;++i){
			if(butObj == towerButtons[i].rootObj)
				return i;
		}
		return 0;
	}
	
	#region Set Active management
	
	public override void Show(){
		base.Show();
		// isOn must be set before UpdateBuildList, because the ring layout that call triggers runs
		// only while isOn is true.
		isOn = true;
		_BuildMode buildMode = UINGUI.GetBuildMode();
		if(buildMode == _BuildMode.DragNDrop){
			Utility.NGUISetActive(thisObj, true);
			Utility.NGUISetActive(tooltipObj, false);
		}
		else if(buildMode == _BuildMode.PointNBuild){
			Utility.NGUISetActive(thisObj, true);
			Utility.NGUISetActive(tooltipObj, false);
			UpdateBuildList();
		}
	}
	
	
	public override void Hide(){
		base.Hide();
		// Clears BuildManager's indicator and build point before the window goes inactive.
		BuildManager.ClearIndicator2();
		isOn = false;
		BuildManager.ClearBuildPoint();
		// A fresh list is made rather than cleared, because RearrangeTowerButtons also replaces
		// it.
		activeButtons   = new System.Collections.Generic.List<UnityEngine.Transform>();
		HideTooltip();
		Utility.NGUISetActive(thisObj, false);
	}
	
	
	
	#endregion
	
	#region Position building related
	
	
	private void UpdateButtonPos() {
		if(isOn && usePieMenu){	
			//Find build button anchor
			float fFactor = uiroot.manualHeight / (Screen.height*1.0f);
			
			BuildableInfo buildInfo = BuildManager.GetBuildInfo();
			
			//Convert the worldSpace pos of the Selected build into UI screenSpace pos.
			Vector3 posBuildSelected = camMain.WorldToScreenPoint(buildInfo.position) * fFactor;
						
			// Buttons shrink as more are shown: size is 220 minus 10 per button, and the gap
			// equals the size. Example: 4 buttons give 180, and the size passed on is
			// (int)(0.7071*360/2) = 127.
			int buttonsize = 220 - activeButtons.Count*10;
			int buttonDist = buttonsize;

			Vector2[] satelitePos = GetPieMenuPos(activeButtons.Count, posBuildSelected, (int)(0.7071f*(buttonsize+buttonDist)/2) );
			// If any button would leave the screen, the whole ring moves by the same vector, so
			// its shape is kept.
			Vector2  shiftVect = CheckShiftPiePos( satelitePos, buttonsize, buttonDist, fFactor);
			if(shiftVect.magnitude > 0){
				for( int i =0; i< satelitePos.Length; i++){
					satelitePos[i].x += shiftVect.x;
					satelitePos[i].y += shiftVect.y;
				}
				posBuildSelected.x += shiftVect.x;
				posBuildSelected.y += shiftVect.y;
			}
			
			
			// Position the buttons in a circle around the build.
			for (int i = 0; i < activeButtons.Count; i++) {
				vTmpVector.x = satelitePos[i].x;
				vTmpVector.y = satelitePos[i].y;
				vTmpVector.z = activeButtons[i].localPosition.z;
				activeButtons [i].localPosition = vTmpVector;
			}
		}
	}
	
	
	public Vector2[] GetPieMenuPos(int num, Vector3 pos, int size) {
		// A single button sits 20 units above the point instead of on a ring.
		if (num == 1){
			Vector2[] vs2 = new Vector2[1];
			vs2[0]  = pos + new Vector3(0f, 20f, 0f);
			return vs2;
		}
		
		// Calculate radius depending on the number of posts and their size.
		float radius = num * size * 2.1f / (2f * Mathf.PI);
		Vector2[] satelitePos = new Vector2[num];
		
		// Angular gap.
		float angle  =  360f/(Mathf.Max(num - 1, 1) + 1);
		
		// middle is 0 for any num because it is multiplied by 0, so the first button gets no extra
		// rotation.
		int numberMod = num % 2;
		float middle = -(numberMod)*0;
				
		float posX, posY;
		// Position the buttons in a circle around the build.
		
		for (int i = 0; i < num; i++) {

			// Buttons go counter-clockwise from straight below the build point: angle 0 gives (0,
			// -radius), and each step adds 360/num degrees. Example: 4 buttons at 90 degrees apart
			// sit at bottom, right, top and left.
			posX = pos.x + radius * Mathf.Sin((middle) * Mathf.Deg2Rad + i * angle * Mathf.PI / 180);
			posY = pos.y + radius * -Mathf.Cos((middle) * Mathf.Deg2Rad + i * angle * Mathf.PI / 180);

			satelitePos[i]  = new Vector2(posX, posY);
		}
		return satelitePos;
	}
	
	
	public Vector2 CheckShiftPiePos( Vector2[] satelitePos, int sizeX, int sizeY, float fFactor){
		// A left-edge overlap replaces xx when it is larger, and a right-edge overlap replaces it
		// when it is smaller (negative); y works the same way, so a positive result raises x or y
		// and a negative one lowers it.
		float xx =0, yy =0;
		// The margin at low y is 25 units; the other three edges use 2.
		int  topMenu = 25;
		int  bottomMenu = 2;
		int  leftMenu = 2;
		int  rightMenu = 2;
		foreach(Vector2 cur in satelitePos){
			// sizeX/2 is integer division. Example: sizeX 180 with a button at x 50 falls under 90
			// + 2, so the ring shifts right by 90 - 50 + 2 = 42.
			if(cur.x< sizeX/2 + leftMenu){
				float fShiftLeft = sizeX/2 - cur.x + leftMenu;
				if(fShiftLeft > xx) xx = fShiftLeft;
			}
			else if(cur.x>Screen.width*fFactor - sizeX/2- rightMenu){
				float fShiftRight = Screen.width*fFactor - cur.x - sizeX/2- rightMenu;
				if(fShiftRight < xx) xx = fShiftRight;
			}
			if(cur.y < sizeY/2 + topMenu){
				float fShiftTop = -(cur.y - sizeY/2 - topMenu);
				if(fShiftTop > yy) yy = fShiftTop;
			}else if(cur.y>Screen.height*fFactor - sizeY/2  - bottomMenu){
				float fShiftBottom = Screen.height*fFactor - cur.y - sizeY/2  - bottomMenu;
				if(fShiftBottom < yy) yy = fShiftBottom;
			}
		}
		return new Vector2(xx, yy);
	}
	
	
	#endregion
	
	
	private void UpdateBuildList() {
		BuildableInfo buildInfo = BuildManager.GetBuildInfo();
		
		UnitTower[] availableTowers = BuildManager.GetTowerList();
		int[] subTowerIDs = new int[availableTowers.Length];
		
		int subActive=0;
		// A tower is offered when the build point's towerAvaiList has an entry whose ID equals the
		// tower's prefabID and that entry is enabledInLvl; only the first matching entry counts,
		// and towers with no entry are left out.
		for(int i=0; i<availableTowers.Length; i++){
			UnitTower tower = availableTowers[i];
			
			for(int n =0; n<buildInfo.towerAvaiList.Count; n++){
	           	if(buildInfo.towerAvaiList[n].ID == tower.prefabID ){
					if (buildInfo.towerAvaiList[n].enabledInLvl){
	               		subTowerIDs[subActive] = i;
			            subActive++;
					}
					break;
	           	}
			}
		}
		
		// Trims the scratch array to the number found, keeping tower order.
		currentBuildList = new int[subActive];
		
		for(int i=0; i<currentBuildList.Length; i++){
			currentBuildList[i] = subTowerIDs[i];
		}
		
		RearrangeTowerButtons();
	}
	
	
	private void RearrangeTowerButtons() {
		activeButtons   = new System.Collections.Generic.List<UnityEngine.Transform>();

		for(int i=0; i<towerButtons.Count; i++){
            
			bool alreadyActive = false;
            for (int j = 0; j < currentBuildList.Length; j++) {
				if (i == currentBuildList[j]) {
                    Transform childTransform = towerButtons[currentBuildList[j]].rootT;
					// In row mode, visible buttons are packed from the template's position by
					// their rank among active buttons, not by tower index. Example: active towers
					// {1, 3} with Right put button 1 at the template's position and button 3 130
					// units to its right.
					if(!usePieMenu){
						// Position the buttons in a row in the corner.
						Vector3 vPos = Vector3.zero;
						if (buttonOrientation == _Orientation.Right){
							vPos = new Vector3(activeButtons.Count * 130, 0f, 0f);
						}else
						if (buttonOrientation == _Orientation.Left){
							vPos = new Vector3(-activeButtons.Count * 130, 0f, 0f);
						}else
						if (buttonOrientation == _Orientation.Down){
							vPos = new Vector3(0, -activeButtons.Count * 130, 0f);
						}else
						if (buttonOrientation == _Orientation.Up){
							vPos = new Vector3(0, activeButtons.Count * 130, 0f);
						}
		                childTransform.localPosition = towerButtons[0].rootT.localPosition + vPos;
					}
		            activeButtons.Add(childTransform);
                    alreadyActive = true;
                    break;
                }
            }
			
            if (!alreadyActive) {
				Utility.NGUISetActive(towerButtons[i].rootObj, false);
            }
            else {
				// UpdateButtonPos runs each time the active list grows, so the ring is recomputed
				// for the running count, and the call for the last active button sets the final
				// layout.
				UpdateButtonPos();
				Utility.NGUISetActive(towerButtons[i].rootObj, true);
			}
        }
		
    }
	
	
}
