/*
 * Shows the lobby's bonus collect button only while the daily bonus timer is not running. It hides
 * on timer start, reappears on timer finish, and a click raises SlotEventBonusCollect and turns
 * off its collider.
 */
using UnityEngine;

public class UIButtonLobbyCollectBonus : SpriteButtonControl
{
    private void Awake()
    {
        // This Awake hides the base one, so the start state is applied here.
        SetButtonState(startState);
        EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarded);
        EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);

    }

    private void OnDestroy()
    {
        // Removing the listeners stops the aggregator from calling into a destroyed button.
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarded);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
    }

    private void Start()
    {
        // Covers a timer that started before this button subscribed, since no start event would
        // arrive for it.
        if (TimerDailyBonus.current != null)
            OnBonusTimerStarded(null);
    }

    private void OnBonusTimerStarded(EventMessage mes)
    {
        collider.enabled = false;
        renderer.enabled = false;
    }

    private void OnBonusTimerFinished(EventMessage mes)
    {
        collider.enabled = true;
        renderer.enabled = true;
    }

    public override void OnButtonClick()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventBonusCollect);
        // The collider stays off until the next timer-finished event turns it back on.
        collider.enabled = false;

    }
}
