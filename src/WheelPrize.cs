/*
 * Wheel prize parsed from JSON, with display helpers that give NGUI-coloured count text and an
 * icon sprite name for coins and gems.
 */
using UnityEngine;

public enum EWheelPrize
{
	none,
	coins,
	gems,
	free_spin
}

public class WheelPrize 
{
	public EWheelPrize prizeType;
	public int count;
	public int id;

	public WheelPrize(JSON json)
	{
		id = json.ToInt("id");
		string typeStr = json.ToString("type");

		// Only money1 and money2 are mapped; any other type leaves prizeType at none, the zero
		// member, so both helpers return empty text.
		switch (typeStr)
		{
		case "money1" : 
			prizeType = EWheelPrize.coins;
			break;
		
		case "money2" :
			prizeType = EWheelPrize.gems;
			break;
		}

		count = json.ToInt("amount");
	}

	public string GetWheelText()
	{
		return count.ToString() + "\n&" + prizeType.ToString();
	}

	public string GetWinCount()
	{
		switch (prizeType)
		{
			case EWheelPrize.coins:   return "[FFFF00]" + count.ToString() + "[-]";
			case EWheelPrize.gems:    return "[66BBFF]" + count.ToString() + "[-]";
			default:				  return string.Empty;
		}
	}

	public string GetWinSpriteName()
	{
		switch (prizeType)
		{
			case EWheelPrize.coins:		return "ico_coin";
			case EWheelPrize.gems:		return "ico_crystal";
			default:					return string.Empty;
		}
	}
}
