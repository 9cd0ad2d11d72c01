/*
 * Base window that reports itself to an optional parent UI when shown and hidden.
 */
using UnityEngine;

public abstract class UINGUIWindow : MonoBehaviour {

	public UINGUI scrptNGUIParent;

	public virtual void Show(){
		if (scrptNGUIParent!=null) scrptNGUIParent.SetCurOverlayedWindow(this);
	}
	
	public virtual void Hide(){
		if (scrptNGUIParent!=null) scrptNGUIParent.ClearCurrentOverlayWindow(this);
	}

}
