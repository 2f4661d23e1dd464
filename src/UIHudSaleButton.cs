/*
 * A sale button that raises SlotEventHUDSaleButtonClick when clicked. While a sale runs, it shows
 * a countdown label that refreshes every half second. The label is created on sale start, or in
 * Start if a sale is already running, and destroyed on sale finish.
 */
using UnityEngine;
using System.Collections;

public class UIHudSaleButton : SpriteButtonControl {

	private UILabel lblTimer;

	void Start()
	{
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, LockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerStarted, OnSaleStart);
		EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerFinished, OnSaleFinish);

		// Catches a sale that started before this button existed.
		if(TimerSale.current!=null)
			OnSaleStart(null);
	}
	
	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, LockButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerStarted, OnSaleStart);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerFinished, OnSaleFinish);
	}

	void OnSaleStart(EventMessage mes){

		// The label is created only once per sale; it is built in code with the game's digit font,
		// size 20, placed at (-4, -10).
		if(lblTimer==null) {
			lblTimer = NGUITools.AddChild<UILabel>(this.gameObject);
			lblTimer.font = Game.current.dig_font;
			lblTimer.transform.localPosition = new Vector3(-4, -10, 0);
			lblTimer.fontSize = 20;
			lblTimer.depth = 0;
		}
		StartCoroutine (TimerTik ());

	}

	void OnSaleFinish(EventMessage mes){
		StopCoroutine (TimerTik ());
		// Destroying the label also ends TimerTik, whose loop runs only while the label exists.
		if(lblTimer!=null)
			Destroy(lblTimer.gameObject);
	}

	IEnumerator TimerTik(){
		// A destroyed UnityEngine.Object converts to false, so the loop stops once the label is
		// gone.
		while(lblTimer) {
			lblTimer.text = TimerSale.GetTimerStr();
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public override void OnButtonClick()
	{
        EventAggregator.CallEvent(ESlotEvent.SlotEventHUDSaleButtonClick, null);
	}
}
