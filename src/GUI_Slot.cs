/*
 * Runs one save slot button on the main menu. When enabled it shows the filled or empty state with
 * the player's progress, and a click creates the slot's player if it is missing, selects it and
 * raises the selection event that the main menu handles. Delete shows a confirmation state;
 * confirming removes the saved player, cancelling restores the normal state.
 */
using System.Collections;
using UnityEngine;

public class GUI_Slot : MonoBehaviour {

	public GUI_MainMenu scrptMainMenu;
	public StaticCollection.EventSimple evtSlotSelected;
	public int iIndice;
	public GameObject goSlotOn;
	public GameObject goSlotOff;
	public GameObject goSlotDelete;
	public UILabel lblAvancelent;

	/// <summary>
	/// Re-enables clicks and hides any leftover delete confirmation each time the slot is shown.
	/// </summary>
	void OnEnable() {
		collider.enabled = true;
		LANROREX_StaticUtils.NGUIActivate(goSlotDelete,false);
		// UpdateButton runs from a coroutine, so even with a zero delay it runs after OnEnable, on
		// a later frame.
		StartCoroutine(DelayEnable(0));
	}
	
	private IEnumerator DelayEnable(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);
		UpdateButton();
	}

	void Start() {
		// Hooks the main menu's OnSlotSelected into this slot's selection event.
		evtSlotSelected+=new StaticCollection.EventSimple(scrptMainMenu.OnSlotSelected);		
	}

	void OnClick () {
		SavedPlayer scrptSavedPlayer = LANROREX_SavedVariables.GetSavedPlayer(iIndice);
		// An empty slot gets a new player on the first click, so the selection below always has a
		// player.
		if (scrptSavedPlayer==null) {
			LANROREX_SavedVariables.CreatePlayer(iIndice);
		}
		LANROREX_SavedVariables.SelectPlayer(iIndice);
		LANROREX_Analytics.TrackEvent("Slot_Clicked","Nb_Stars",LANROREX_SavedVariables.GetCurPlayerDatas().iNbStars);
		if (evtSlotSelected!=null) {
			evtSlotSelected();
		}
	}

	public void OnDeleteSlot() {
		// The collider is disabled while the confirmation is shown, so clicks cannot select the
		// slot; cancel or confirm turn it back on.
		collider.enabled = false;
		LANROREX_StaticUtils.NGUIActivate(goSlotOff,false);
		LANROREX_StaticUtils.NGUIActivate(goSlotOn,false);
		LANROREX_StaticUtils.NGUIActivate(goSlotDelete,true);

	}

	private void UpdateButton() {
		SavedPlayer scrptSavedPlayer = LANROREX_SavedVariables.GetSavedPlayer(iIndice);
		if (scrptSavedPlayer!=null) {
			LANROREX_StaticUtils.NGUIActivate(goSlotOff,false);
			LANROREX_StaticUtils.NGUIActivate(goSlotOn,true);
			// The label shows the player's progress over the total star count, such as "12/45".
			lblAvancelent.text = scrptSavedPlayer.GetAvancement() + "/" + LANROREX_SavedVariables.GetNbStarsTot(scrptSavedPlayer);
		}
		else {
			LANROREX_StaticUtils.NGUIActivate(goSlotOff,true);
			LANROREX_StaticUtils.NGUIActivate(goSlotOn,false);
		}
		
	}

	public void CancelDelete() {
		collider.enabled = true;
		LANROREX_StaticUtils.NGUIActivate(goSlotDelete,false);
		UpdateButton();
	}

	public void ValidDelete() {
		collider.enabled = true;
		LANROREX_StaticUtils.NGUIActivate(goSlotDelete,false);
		LANROREX_SavedVariables.DeletePlayer(iIndice);
		UpdateButton();
	}
}
