/*
 * Turns the options' "ids" array into the list of reel ids to lock, with zero playing time.
 */
using System.Collections.Generic;
using System.Linq;

public class MessageLockReels : EventMessage
{
	public List<int> lockedReels = new List<int>();
	public MessageLockReels(JSON json):base()
	{
		playingTime = 0; // don't wait after locking the reels
		JSON options = json.ToJSON("options");
		var reelsIds = options.ToArray<int>("ids");
		lockedReels = reelsIds.ToList();

	}
}
