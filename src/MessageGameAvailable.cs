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
		// gameInfo is still null at this point, so no logo is loaded here.
		if(gameInfo != null)
			gameLogo = ResourcesTools.LoadGameIcon(gameInfo);
	}
}
