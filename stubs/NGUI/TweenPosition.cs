// Stands in for the NGUI UI library: TweenPosition, moving its GameObject's localPosition. The
// overload of Begin with an Action is the game's addition: the Action is called when the move ends.
using System;
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = from * (1f - factor) + to * factor;
	}

	/// <summary>Moves go from its current local position to pos over duration seconds.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f)
			comp.Sample(1f, true);
		return comp;
	}

	/// <summary>As Begin(go, duration, pos), calling onFinish (may be null) when the move ends.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, Action onFinish)
	{
		TweenPosition comp = Begin(go, duration, pos);
		comp.onFinishAction = onFinish;
		return comp;
	}
}
