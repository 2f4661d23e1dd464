/*
 * Holds each reel's symbol list keyed by reel id, and start positions.
 */
using System.Collections.Generic;
public class MessageInitReels : EventMessage
{
    public Dictionary<int, List<SymbolInfo>> reels;
    public int[] start_positions;
}
