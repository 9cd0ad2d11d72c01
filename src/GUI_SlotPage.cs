/*
 * Fills the slot-button list at start: the assigned slot becomes entry 0, and each further entry
 * is a clone of it placed 150 units lower, so entry 2 sits 300 units below. GetNbSlot must return
 * at least 1 for entry 0 to exist.
 */
using UnityEngine;
 
public class GUI_SlotPage : MonoBehaviour 
{
	public Transform trsfSlotBtnParent;
	public GUI_Slot scrptSlot;
	GUI_Slot[] tscrptSlot;
	
	private void Start ()
	{
		int iNbSlot = LANROREX_SavedVariables.GetNbSlot();
		tscrptSlot = new GUI_Slot[iNbSlot];
		tscrptSlot[0] = scrptSlot;
		for( int i = 1; i < iNbSlot; ++i )
		{
			tscrptSlot[i] = Instantiate(scrptSlot) as GUI_Slot;
			tscrptSlot[i].transform.parent = trsfSlotBtnParent;
			tscrptSlot[i].transform.localPosition = scrptSlot.transform.localPosition + new Vector3(0, i * -150, 0);
			tscrptSlot[i].transform.localScale = new Vector3(1, 1, 1);
			tscrptSlot[i].iIndice = i;
		}
	}
}
