/*
 * Declares the slot and queue event kinds, the spin button's modes, and a struct that pairs an
 * event kind with a message and a float time. Only none has an explicit value. Every member after
 * it takes the next integer in declaration order, so adding, removing or reordering members shifts
 * the numbers of all members that follow.
 */
using UnityEngine;

public enum ESlotEvent
{
	/// <summary>
	/// As zero, none is what an unset ESlotEvent holds, such as eventType in a default
	/// EventInQueue.
	/// </summary>
	none = 0,
	
	SlotEventPlayerInited,
	SlotEventBonusTimerStarted,
	SlotEventBonusTimerFinished,
	SlotEventBonusCollect,
	
	SlotEventLinesClick,
	SlotEventBetClick,
	SlotEventMaxBetClick,
	SlotEventSpinClick,
	SlotEventStopClick,
	
	SlotEventLevelUp,
	
	SlotEventReceiveReels,
	SlotEventReceiveSpinResult,


	SlotEventSpin,
	SlotEventStop,
	SlotEventReelStopSingle,
	SlotEventReelStop,
	SlotEventAllReelsStop,
	
	SlotEventWin,
	SlotEventShowLines,
	SlotEventShowWinCombination,
	SlotEventSkipWinAnimation,
	
	QueueEventStartLoop,
	QueueEventFinishLoop,
	
	QueueEventPause,
	QueueEventResume,
	
	QueueEventEmptyEvent,
	
	SlotEventBigWin,
	SlotEventMegaWin,
	
	SlotEventStartBonusGame,
	SlotEventFinishBonusGame,
	SlotEventHighlightSymbols,
	
	SlotEventStartFreeSpins,
	SlotEventFinishFreeSpins,
	
	SlotEventLockSpinButton,
	SlotEventCanSpin,
	SlotEventCanStop,
	
	SlotEventLockButtons,
	SlotEventUnlockButtons,
	
	SlotEventFBInited,
	SlotEventFBLoggedIn,
	SlotEventFBLoggedOut,
	SlotEventFBLoginFiled,
	
	SlotEventFBReceivedFriends,
	
	SlotEventFBButtonLoginClick,
	SlotEventFBButtonFriendsClick,
	SlotEventFBButtonGiftsClick,
	SlotEventFBButtonInviteClick,
	
	SlotEventHUDBuyButtonClick,
	SlotEventHUDSaleButtonClick,
	
	SlotEventSaleTimerStarted,
	SlotEventSaleTimerFinished,
	
	SlotEventSettingsClick,
	
	SlotEventSettingsSoundOn,
	SlotEventSettingsSoundOff,
	
	SlotEventSettingsMusicOn,
	SlotEventSettingsMusicOff,
	
	SlotEventSpinModeChanged,
	
	SlotEventShowPromotion,
	
	SlotEventReinitLobbyGameItem,
	
	SlotEventPriceUpdated,
	
	SlotEventOnPurchaseEvent,
	SlotEventNeedRefreshPrice,
	
	SlotEventPlayerReinited,
	
	SlotEventShowFreeSpinsWin,
	
	SlotEventShowLevelUpWin,
	
	SlotEventShowGameAvailableWin,
	
	SlotEventShowRateUsWin,
	
	SlotEventShiftReel,
	SlotEventLockReels,
	
	/// <summary>
	/// Being last with no explicit value, count equals the number of members declared before it.
	/// </summary>
	count,
}

/// <summary>
/// Declares the three modes the spin button can be in, with spin as zero and the default.
/// </summary>
public enum ESpinButtonMode
{
    spin = 0,
    stop,
    win,
}

/// <summary>
/// Being a struct, an EventInQueue is copied on assignment, so changing a copy leaves the original
/// unchanged.
/// </summary>
public struct EventInQueue
{
	public ESlotEvent 		eventType;
	public EventMessage 	message;
	public float			time;
}
