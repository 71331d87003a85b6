// Stand-in for NGUI's UITweener and the tweens used (TweenAlpha, TweenPosition, TweenScale): runs over `duration` seconds of
// unscaled time in Update, then disables itself and executes onFinished, whose delegates stay registered.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	bool mForward = true;
	List<EventDelegate> mTemp;

	protected void Update()
	{
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1000f;
		mFactor += mForward ? step : -step;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mForward = !mForward;
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 1f : mFactor < 0f ? 0f : mFactor;
			Sample(mFactor);
			enabled = false;
			// Handlers run from a snapshot; RemoveOnFinished inside one also takes it off the snapshot.
			mTemp = onFinished;
			onFinished = new List<EventDelegate>();
			for (int i = 0; i < mTemp.Count; )
			{
				var del = mTemp[i];
				if (del != null) del.Execute();
				if (i < mTemp.Count && mTemp[i] == del) ++i;
			}
			foreach (var del in mTemp)
				if (!onFinished.Contains(del)) onFinished.Add(del);
			mTemp = null;
		}
		else Sample(mFactor);
	}

	protected virtual void Sample(float factor) { }

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
		Sample(mFactor);
	}

	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor);
	}

	public void AddOnFinished(EventDelegate del)
	{
		if (!onFinished.Contains(del)) onFinished.Add(del);
	}

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void RemoveOnFinished(EventDelegate del)
	{
		onFinished.Remove(del);
		if (mTemp != null) mTemp.Remove(del);
	}
}

public class TweenAlpha : UITweener { }

public class TweenScale : UITweener { }

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}
