/*
 * Collects symbol lists per reel id; AddReel keeps the first list for an id and ignores later
 * duplicates.
 */
using System.Collections.Generic;


public class MessageStop : EventMessage
{
	public bool skipDelayOnStop;
	public Dictionary<int, List<SymbolInfo>> reels = new Dictionary<int, List<SymbolInfo>>();

	public MessageStop(){}

	public void AddReel(int id, List<SymbolInfo> symbols)
	{
		if (!reels.ContainsKey(id)) reels.Add(id, symbols);
	}
}
