/*
 * Max-bet button whose label shows the total stake, lines times bet, and which reports clicks as
 * SlotEventMaxBetClick while following the lock and unlock events.
 */
using UnityEngine;

public class UIMaxBetButton: SpriteButtonControl
{
	[Space(10)]
	public UILabel labelTotalBet;
	
	void Start() 
	{
		SlotGame.OnBetChanged += OnPlayerBetChanged;
		SlotGame.OnLinesChanged += OnPlayerLinesCountChanged;
		
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}
	
	void OnDestroy()
	{
		SlotGame.OnBetChanged -= OnPlayerBetChanged;
		SlotGame.OnLinesChanged -= OnPlayerLinesCountChanged;
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}
	
	void OnPlayerBetChanged(float bet)
	{
		SetContent();
	}
	void OnPlayerLinesCountChanged(int lines,int max_lines)
	{
		SetContent();
	}

	/// <summary>
	/// Reads both values from SlotGame.current instead of the event arguments, so either change
	/// recomputes the product; for example, 20 lines at 0.5 shows 10.
	/// </summary>
	void SetContent()
	{
		float TotalBetCount = SlotGame.current.lines * SlotGame.current.bet;
		labelTotalBet.text = string.Format("{0:0.##}",TotalBetCount);
	}
	
	public override void OnButtonClick ()
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventMaxBetClick, null);
	}
}
