/*
 * Copies the given reel ids into a list; with no arguments it stays empty.
 */
using System.Collections.Generic;
public class MessageSpin : EventMessage
{

	public List<int> reels = new List<int>();

	public MessageSpin(params int[] ids)
	{
		for (int i = 0; i < ids.Length; i++)
		{
			reels.Add(ids[i]);
		}
	}
}
