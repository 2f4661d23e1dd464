/*
 * Snapshots the current free-spin count and winnings from SlotGame.current and decides whether the
 * result should be hidden, with a short playingTime of 0.1.
 */
using UnityEngine;

public class MessageFreeSpinsResult : EventMessage{
	
	public int spinsCount;
	public float spinsWin;
	public bool hide_result = false;

	public MessageFreeSpinsResult(JSON json)
	{
		playingTime = 0.1f;
		spinsCount = SlotGame.current.current_free_spin;
        spinsWin = SlotGame.current.free_spins_win;

        JSON opt = json.ToJSON("options");
        if (opt.fields.ContainsKey("hide"))
            hide_result = opt.ToBoolean("hide");

        // The result is hidden if the options asked for it, or otherwise if nothing was won; for
        // example, with hide absent and a win of 0 the result is true.
        hide_result = hide_result ? hide_result : SlotGame.current.free_spins_win == 0;
	}
}
