//MessageHightLightSymbols
public class MessageHightLightSymbols : EventMessage
{
	public int[][] win_symbols;
	public int symbol_id;
	public float hightLightTime = 5.0f;
	public MessageHightLightSymbols(JSON json):base()
	{
		// Playing time is fixed at 2, and hightLightTime keeps its default of 5 because the JSON
		// never sets it.
		playingTime = 2f;
		JSON options = json.ToJSON("options");
		win_symbols = options.ToArray<int[]>("pos");
		symbol_id = options.ToInt("symbol_id");
	}
}
