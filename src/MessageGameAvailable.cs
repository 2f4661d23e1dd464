using UnityEngine;

/// <summary>
/// Reads the game id from "options"; canPlayNow defaults to true.
/// </summary>
public class MessageGameAvailable : EventMessage{
	public int game_id;
	public Texture2D gameLogo;
	public GameItemInfo gameInfo;
	public bool canPlayNow = true;

	public MessageGameAvailable(JSON json)
	{
		playingTime = 0.2f;
		JSON opt = json.ToJSON("options");
		game_id = opt.ToInt("game_id");
		// From the games list of player/init; a game not in the list leaves gameInfo and the logo null.
		gameInfo = Player.GetGame(game_id);
		if(gameInfo != null)
			gameLogo = ResourcesTools.LoadGameIcon(gameInfo);
	}
}
