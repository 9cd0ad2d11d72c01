/*
 * Shows and hides one menu window with NGUI tweens. Show activates the object and plays the show
 * tweens; TweenShowFinished turns its buttons on. Hide turns the buttons off and plays the hide
 * tweens, and TweenHideFinished deactivates the object; with no hide tweens, Hide deactivates at
 * once.
 */
using UnityEngine;

public class GUI_MenuWindow : MonoBehaviour {

	public UITweener[] tTweenShow;
	public UITweener[] tTweenHide;
	/// <summary>
	/// Every UIButton under this window, inactive ones included, found on first use and then
	/// reused.
	/// </summary>
	private UIButton[] tBtns;

	public void Show() {
		// Does nothing if the window is already active, so a second Show does not restart the
		// tweens.
		if (!gameObject.activeInHierarchy) {
			LANROREX_StaticUtils.NGUIActivate(gameObject,true);
			PlayTweens (tTweenShow);
		}
	}

	public void TweenHideFinished() {
		LANROREX_StaticUtils.NGUIActivate(gameObject,false);
	}

	public void TweenShowFinished() {
		ActivateButtons(true);
	}

	public void Hide() {
		if (gameObject.activeInHierarchy) {
			// With an empty hide list nothing would call TweenHideFinished, so the object is
			// deactivated here instead.
			if (tTweenHide.Length == 0) {
				LANROREX_StaticUtils.NGUIActivate(gameObject,false);
			}
			else {
				ActivateButtons(false);
				PlayTweens (tTweenHide);
			}
		}
	}

	private void ActivateButtons(bool _b) {
		if (tBtns==null) {
			tBtns = gameObject.GetComponentsInChildren<UIButton>(true);
		}
		foreach(UIButton scrptBtn in tBtns) {
			scrptBtn.enabled = _b;
		}
	}

	private void PlayTweens(UITweener[] _tTweens) {
		if (_tTweens!=null) {
			foreach(UITweener scrptTween in _tTweens) {
				// Tweens on inactive objects are skipped; the others are enabled and reset so they
				// play from their start values each time.
				if (scrptTween.gameObject.activeInHierarchy) {
					scrptTween.enabled = true;
					scrptTween.ResetToBeginning ();
					scrptTween.Play ();
				}
			}
		}
	}

	private void ReInitElementsForTween(UITweener[] _tTweens) {
		if (_tTweens!=null) {
			foreach(UITweener scrptTween in _tTweens) {
				// The exact-type checks match only TweenPosition and TweenScale, not their
				// subclasses, and set the transform to each tween's "from" value.
				if (scrptTween.GetType()==typeof(TweenPosition)) {
					scrptTween.transform.localPosition = ((TweenPosition)scrptTween).from;
				}
				else if (scrptTween.GetType()==typeof(TweenScale)) {
					scrptTween.transform.localScale = ((TweenScale)scrptTween).from;
				}
			}
		}
	}
}
