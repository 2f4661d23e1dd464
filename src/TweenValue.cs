using System;
using UnityEngine;

/// <summary>
/// Tweens a float from one value to another, handing each step to a callback or writing it into a
/// label through a format string. One component per GameObject: a new Begin restarts it.
/// </summary>
public class TweenValue : UITweener
{
	public float from;
	public float to;
	public float value;

	private Action<float> onValue;

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;

		if (onValue != null)
			onValue(value);
	}

	/// <summary>
	/// Counts from -> to over duration seconds on go, calling onValue with each value.
	/// </summary>
	public static TweenValue Begin(GameObject go, float duration, float from, float to, Action<float> onValue)
	{
		TweenValue comp = Begin<TweenValue>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.value = from;
		comp.onValue = onValue;

		if (duration <= 0f)
			comp.Sample(1f, true);

		return comp;
	}

	/// <summary>
	/// Counts a label from -> to over duration seconds, writing string.Format(format, value) into its
	/// text. The tween lives on the label's GameObject.
	/// </summary>
	public static TweenValue BeginLabel(UILabel label, float duration, float from, float to, string format)
	{
		return Begin(label.gameObject, duration, from, to, v => label.text = string.Format(format, v));
	}
}
