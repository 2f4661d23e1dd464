using UnityEngine;

/// <summary>
/// Payline colours: a fixed palette cycled by line id; a win without a line (-1) is white.
/// </summary>
public static class SlotLineController
{
	private static readonly Color[] palette = new Color[]
	{
		new Color(1f, 0.2f, 0.2f),
		new Color(0.2f, 1f, 0.2f),
		new Color(0.3f, 0.5f, 1f),
		new Color(1f, 1f, 0.2f),
		new Color(1f, 0.3f, 1f),
		new Color(0.2f, 1f, 1f),
		new Color(1f, 0.6f, 0.1f),
		new Color(0.7f, 0.4f, 1f),
		new Color(0.6f, 1f, 0.4f),
		new Color(1f, 0.6f, 0.7f),
	};

	public static Color GetLineColor(int line_id)
	{
		if (line_id < 0)
			return Color.white;

		return palette[line_id % palette.Length];
	}
}
