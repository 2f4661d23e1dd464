/// <summary>
/// Wraps one win combination; its playing time ends up as the winning symbol's activeTime.
/// </summary>
public class MessageWinCombination : EventMessage
{
    public WinCombination combination;
	public MessageWinCombination(WinCombination combination)
	{
		this.combination = combination;
		playingTime = 2f;
        playingTime = SlotGame.current.symbols[combination.win_symbol].activeTime;
	}
}
