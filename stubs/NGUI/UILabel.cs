// Stands in for the NGUI UI library: UILabel, a widget showing text in a dynamic (trueTypeFont) or
// bitmap (UIFont) font, with its size and shadow/outline effect.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] string mText = "";

	public Font trueTypeFont;
	public UIFont bitmapFont;
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public bool applyGradient = false;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>The bitmap font (NGUI 3's older name for bitmapFont).</summary>
	public UIFont font
	{
		get { return bitmapFont; }
		set { bitmapFont = value; }
	}
}
