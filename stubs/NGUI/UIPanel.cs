// Stands in for the NGUI UI library: UIPanel, the container that draws the widgets under it; its
// alpha fades them all.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
