// Stands in for the NGUI UI library: UIAtlas, a texture packed with named sprites. Only the names
// are kept (UISpriteAnimation picks its frames from them).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
}
