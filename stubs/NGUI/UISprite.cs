// Stands in for the NGUI UI library: UISprite, a widget showing one named sprite of an atlas, filled
// up to fillAmount.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	[SerializeField] float mFillAmount = 1f;

	/// <summary>Shown share of the sprite, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
