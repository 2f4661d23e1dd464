// Stands in for the NGUI UI library: UITweener, the base of every tween. It runs Unity-side each
// frame: after its delay it moves its factor from 0 to 1 over its duration, eases it by its method
// and hands it to the subclass. A Once tween that ends disables itself and calls onFinishAction
// (the game's own NGUI addition) and the onFinished delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>The tween whose finish callbacks are running, null otherwise.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	/// <summary>Delegates run when a Once tween ends.</summary>
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Called once when a Once tween ends (the game's addition to NGUI).</summary>
	public Action onFinishAction;

	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayLeft = 0f;
	bool mStarted = false;

	void Update()
	{
		float delta = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
				return;
			// The part of the frame past the delay already counts.
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		if (duration <= 0f)
			mFactor = mDirection > 0f ? 1f : 0f;
		else
			mFactor += mDirection * delta / duration;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (duration <= 0f || mFactor >= 1f))
		{
			mFactor = Math.Clamp(mFactor, 0f, 1f);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	void Finish()
	{
		UITweener previous = current;
		current = this;
		try
		{
			Action action = onFinishAction;
			if (action != null)
				action();
			// A copy, so a callback may add or remove delegates.
			EventDelegate.Execute(new List<EventDelegate>(onFinished));
		}
		finally
		{
			current = previous;
		}
	}

	/// <summary>Applies the eased value of a factor (0 = from, 1 = to) to the target.</summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Ease(Math.Clamp(factor, 0f, 1f)));
	}

	float Ease(float f)
	{
		switch (method)
		{
			case Method.EaseIn:
				return 1f - (float)Math.Sin(0.5 * Math.PI * (1f - f));
			case Method.EaseOut:
				return (float)Math.Sin(0.5 * Math.PI * f);
			case Method.EaseInOut:
				return f - (float)(Math.Sin(2.0 * Math.PI * f) / (2.0 * Math.PI));
			case Method.BounceIn:
				return 1f - Bounce(1f - f);
			case Method.BounceOut:
				return Bounce(f);
			default:
				return f;
		}
	}

	// Rises to 1 with three shrinking bounces.
	static float Bounce(float f)
	{
		if (f < 1f / 2.75f)
			return 7.5625f * f * f;
		if (f < 2f / 2.75f)
		{
			f -= 1.5f / 2.75f;
			return 7.5625f * f * f + 0.75f;
		}
		if (f < 2.5f / 2.75f)
		{
			f -= 2.25f / 2.75f;
			return 7.5625f * f * f + 0.9375f;
		}
		f -= 2.625f / 2.75f;
		return 7.5625f * f * f + 0.984375f;
	}

	/// <summary>Sets the target to the eased factor (0 = from, 1 = to).</summary>
	protected abstract void OnUpdate(float factor);

	public void AddOnFinished(EventDelegate del)
	{
		if (del != null)
			onFinished.Add(del);
	}

	/// <summary>
	/// The tween of type T on go (added when there is none), restarted from its beginning with the
	/// given duration, no delay, Linear, Once and no finish callbacks, and enabled. The caller sets
	/// from/to. A duration of 0 or less ends it on the next frame.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.delay = 0f;
		comp.method = Method.Linear;
		comp.style = Style.Once;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mStarted = false;
		comp.onFinished.Clear();
		comp.onFinishAction = null;
		comp.enabled = true;
		return comp;
	}
}
