// Stands in for the NGUI UI library: UIRect, the common base of widgets and panels (both have an
// alpha that tweens fade).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>Opacity, 0 (hidden) to 1.</summary>
	public abstract float alpha { get; set; }
}
