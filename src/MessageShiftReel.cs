/*
 * Reads one reel shift from the command's options: reel id, direction and symbol ids. The ids are
 * resolved to SymbolInfo through SlotGame.current.symbols in the given order, and playing time is
 * 1.
 */
using System.Collections.Generic;
public class MessageShiftReel : EventMessage
{
    public int reel_id = -1;
    public List<SymbolInfo> symbols = new List<SymbolInfo>();
    public int direction = 1;
	public MessageShiftReel(JSON json):base()
	{
		playingTime = 1f;
		JSON options = json.ToJSON("options");
		var symbolsId = options.ToArray<int>("symbols_id");
		reel_id = options.ToInt("id");
		direction = options.ToInt("direction");
		symbols = new List<SymbolInfo>();
		for (int i=0; i<symbolsId.Length; ++i)
		{
			symbols.Add (SlotGame.current.symbols[symbolsId[i]]);
		}
	}
}
