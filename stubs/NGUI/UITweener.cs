// Stand-in for NGUI's tweens: UITweener, TweenPosition, TweenScale (linear, played once).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs from factor 0 to 1 (or back when played in reverse) over its duration, after its delay,
/// in real time unless ignoreTimeScale is off; samples each frame; at the end it disables itself
/// and then calls its onFinished handlers.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	bool mForward = true;
	float mFactor;
	float mStartTime;
	float mAnchorTime = -1f;
	float mAnchorFactor;

	protected abstract void OnUpdate(float factor);

	protected virtual void OnEnable() { mAnchorTime = -1f; }

	protected virtual void Update()
	{
		float t = ignoreTimeScale ? RealTime.time : Time.time;
		if (!mStarted) { mStarted = true; mStartTime = t + delay; }
		if (t < mStartTime) { mAnchorTime = mStartTime; mAnchorFactor = mFactor; return; }
		if (mAnchorTime < 0f) { mAnchorTime = t; mAnchorFactor = mFactor; }

		float step = duration > 0f ? (t - mAnchorTime) / duration : 1f;
		mFactor = Mathf.Clamp01(mForward ? mAnchorFactor + step : mAnchorFactor - step);
		OnUpdate(mFactor);

		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void Play() { Play(true); }

	public void Play(bool forward)
	{
		mForward = forward;
		mAnchorTime = -1f;
		enabled = true;
		Update();
	}

	/// <summary>Back to the start of the current direction, sampled there; the delay applies again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mAnchorTime = -1f;
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }
}
