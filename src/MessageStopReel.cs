/// <summary>
/// Carries only the UIReel it refers to, passed in the constructor.
/// </summary>
public class MessageStopReel : EventMessage
{
    public UIReel reel;
	public MessageStopReel(UIReel reel)
	{
		this.reel = reel;
	}
    
}
