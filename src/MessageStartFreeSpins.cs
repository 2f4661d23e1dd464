/// <summary>
/// Reads the free spin count directly from "options" as an integer; playing time is 3.
/// </summary>
public class MessageStartFreeSpins : EventMessage
{
	public int free_spins_count;
    
	public MessageStartFreeSpins(JSON json)
	{
		free_spins_count = json.ToInt("options");
        playingTime = 3f;	
	}
}
