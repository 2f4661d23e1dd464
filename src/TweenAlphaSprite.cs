using UnityEngine;

/// <summary>
/// Fades the alpha of the SpriteRenderer on its GameObject, the way TweenAlpha fades NGUI widgets.
/// </summary>
public class TweenAlphaSprite : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private SpriteRenderer spriteRenderer;

	public float value
	{
		get
		{
			if (SpriteRendererCached() == null)
				return 1f;
			return spriteRenderer.color.a;
		}
		set
		{
			if (SpriteRendererCached() == null)
				return;
			Color c = spriteRenderer.color;
			c.a = value;
			spriteRenderer.color = c;
		}
	}

	private SpriteRenderer SpriteRendererCached()
	{
		if (spriteRenderer == null)
			spriteRenderer = GetComponent<SpriteRenderer>();
		return spriteRenderer;
	}

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Fades go's sprite from its current alpha to alpha over duration seconds.
	/// </summary>
	public static TweenAlphaSprite Begin(GameObject go, float duration, float alpha)
	{
		TweenAlphaSprite comp = Begin<TweenAlphaSprite>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;

		if (duration <= 0f)
			comp.Sample(1f, true);

		return comp;
	}
}
