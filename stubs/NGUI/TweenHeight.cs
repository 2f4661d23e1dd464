// Stands in for the NGUI UI library: TweenHeight, changing the height of the widget on its GameObject.
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	public int value
	{
		get { return Widget() != null ? mWidget.height : 0; }
		set
		{
			if (Widget() != null)
				mWidget.height = value;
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

	/// <summary>Changes the widget's height from its current one to height over duration seconds.</summary>
	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
		comp.mWidget = widget;
		comp.from = widget.height;
		comp.to = height;
		if (duration <= 0f)
			comp.Sample(1f, true);
		return comp;
	}
}
