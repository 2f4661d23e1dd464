using System;

/// <summary>
/// What a "ShowPromotionWindow" command shows: its options hold the type (a name of EPromoType or
/// its number), the pack on offer ("packet"), a text, and the seconds a sale lasts ("seconds").
/// </summary>
public class PromotionWindowData
{
	public EPromoType type = EPromoType.none;
	public string packet = string.Empty;
	public string text = string.Empty;
	public int seconds;

	public PromotionWindowData(JSON json)
	{
		JSON options = json.ToJSON("options");
		string typeName = options.ToString("type");
		int typeId;
		// An unknown type stays none, which shows nothing.
		if (int.TryParse(typeName, out typeId))
		{
			if (Enum.IsDefined(typeof(EPromoType), typeId))
				type = (EPromoType)typeId;
		}
		else
		{
			Enum.TryParse(typeName, true, out type);
		}
		packet = options.ToString("packet");
		text = options.ToString("text");
		seconds = options.ToInt("seconds");
	}
}
