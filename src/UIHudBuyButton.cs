/*
 * A HUD buy button that raises SlotEventHUDBuyButtonClick when clicked. It follows the global lock
 * and unlock events through SpriteButtonControl's LockButton and UnlockButton. Its listeners are
 * added in Awake and removed on destroy.
 */
using UnityEngine;

public class UIHudBuyButton : SpriteButtonControl
{
	void Awake()
	{
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, LockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}

	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, LockButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}

	public override void OnButtonClick()
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventHUDBuyButtonClick, null);
	}
}
