/// <summary>
/// Carries line numbers to show; the params form uses playing time 1.6, the other uses a time the
/// caller passes.
/// </summary>
public class MessageShowLines : EventMessage{

	public int[] lines = new int[0];
	public MessageShowLines(params int[] lines)
	{
		this.lines = lines;
		this.playingTime = 1.6f;
	}

	public MessageShowLines(int[] lines, float time)
	{
		this.lines = lines;
		this.playingTime = time;
	}
}
