// Stands in for the NGUI UI library: TweenWidth, changing the width of the widget on its GameObject.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	public int value
	{
		get { return Widget() != null ? mWidget.width : 0; }
		set
		{
			if (Widget() != null)
				mWidget.width = value;
		}
	}

	UIWidget Widget()
	{
		if (mWidget == null)
			mWidget = GetComponent<UIWidget>();
		return mWidget;
	}

	protected override void OnUpdate(float factor)
	{
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}

	/// <summary>Changes the widget's width from its current one to width over duration seconds.</summary>
	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.mWidget = widget;
		comp.from = widget.width;
		comp.to = width;
		if (duration <= 0f)
			comp.Sample(1f, true);
		return comp;
	}
}
