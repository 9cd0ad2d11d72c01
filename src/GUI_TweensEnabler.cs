/*
 * Each time the object is enabled, every listed tween's object is set back to its start value and
 * the tween restarts from the beginning.
 */
using UnityEngine;

public class GUI_TweensEnabler : MonoBehaviour 
{
	public UITweener[] tTweenShow;
	private void OnEnable()
	{		
		ReInitElementsForTween(tTweenShow);
		PlayTweens(tTweenShow);
	}
	
	void PlayTweens(UITweener[] _tTweens)
	{
		foreach(UITweener tween in _tTweens)
		{
			tween.enabled = true;
	        tween.ResetToBeginning();
	        tween.Play();
		}
	}
	
	void ReInitElementsForTween(UITweener[] _tTweens)
	{
		foreach(UITweener tween in _tTweens)
		{
			// GetType is compared exactly, so subclasses of TweenPosition or TweenScale are not
			// reset here.
			if(tween.GetType() == typeof(TweenPosition))
			{
				tween.transform.localPosition = ((TweenPosition)tween).from;
			}
			else if(tween.GetType() == typeof(TweenScale))
			{
				tween.transform.localScale = ((TweenScale)tween).from;
			}
		}
	}	
}
