/*
 * Bet button that shows the current bet and reports clicks as SlotEventBetClick; the aggregator's
 * lock and unlock events disable and re-enable it.
 */
using UnityEngine;

public class UIBetButton: SpriteButtonControl
{
	[Space(10)]
	public UILabel labelBet;

	void Start() 
	{
		SlotGame.OnBetChanged += SetContent;
		
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}
	
	void OnDestroy()
	{
		SlotGame.OnBetChanged -= SetContent;
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}
	
	void SetContent(float bet)
	{
		// Up to two decimals with no trailing zeros: 2.5 shows as 2.5, and 3.0 shows as 3.
		labelBet.text = string.Format("{0:0.##}",bet);
	}
	
	public override void OnButtonClick ()
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventBetClick, null);
	}
}
