// Stands in for the NGUI UI library: TweenAlpha, fading the alpha of the widget or panel on its
// GameObject (else of its SpriteRenderer, else of the first widget or panel below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	SpriteRenderer mSprite;
	float mValue = 1f;

	/// <summary>The alpha of the target.</summary>
	public float value
	{
		get
		{
			Find();
			if (mRect != null)
				return mRect.alpha;
			if (mSprite != null)
				return mSprite.color.a;
			return mValue;
		}
		set
		{
			Find();
			mValue = value;
			if (mRect != null)
			{
				mRect.alpha = value;
			}
			else if (mSprite != null)
			{
				Color c = mSprite.color;
				c.a = value;
				mSprite.color = c;
			}
		}
	}

	void Find()
	{
		if (mRect != null || mSprite != null)
			return;
		mRect = GetComponent<UIRect>();
		if (mRect == null)
			mSprite = GetComponent<SpriteRenderer>();
		if (mRect == null && mSprite == null)
			mRect = GetComponentInChildren<UIRect>();
	}

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}

	/// <summary>Fades go from its current alpha to alpha over duration seconds.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
			comp.Sample(1f, true);
		return comp;
	}
}
