// Stands in for the NGUI UI library: UI2DSprite, a widget showing a Unity Sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}
