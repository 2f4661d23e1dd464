/// <summary>
/// Wraps the whole command JSON, not just its options, in PromotionWindowData.
/// </summary>
public class MessageShowPromotion : EventMessage{
	public PromotionWindowData pwd;
	public MessageShowPromotion(JSON json):base()
	{
		pwd = new PromotionWindowData(json);
	}
}
