/// <summary>
/// Keeps the command's options object as raw JSON, with playing time 3.
/// </summary>
public class MessageStartBonusGame : EventMessage
{
	public JSON jsonBonusGameData;
    
	public MessageStartBonusGame(JSON json)
	{
		jsonBonusGameData = json.ToJSON("options");
        playingTime = 3f;	
	}
}
