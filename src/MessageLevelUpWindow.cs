/// <summary>
/// Reads level and reward ("amount") from the command's options, with playing time 0.2.
/// </summary>
public class MessageLevelUpWindow : EventMessage{
	public int level = 1;
	public float reward;
	public MessageLevelUpWindow(JSON json):base()
	{
		playingTime = 0.2f;
		JSON options = json.ToJSON("options");
		level = options.ToInt ("level");
		reward = options.ToFloat ("amount");
	}
}
