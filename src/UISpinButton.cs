/*
 * Spin button that switches between spin and stop modes in response to aggregator events and swaps
 * its sprites to match. CanSpin and CanStop re-enable it in their mode, and LockSpinButton
 * disables it in spin mode. The locked flag ignores clicks until the next re-enable. A spin click
 * skips win animations, then either starts a spin after 0.1 s or, when no spin is possible,
 * unlocks the buttons and raises the buy event.
 */
using UnityEngine;
using System.Collections;

public class UISpinButton : SpriteButtonControl {

	[Space(10)]
	public Sprite spinNorm;
	public Sprite spinPres;
	[Space(10)]
	public Sprite stopNorm;
	public Sprite stopPres;
	
	private ESpinButtonMode mode = ESpinButtonMode.spin;
	private bool locked;
	
	void Start() {
		EventAggregator.AddListener(ESlotEvent.SlotEventCanStop, OnCanStop);
		EventAggregator.AddListener(ESlotEvent.SlotEventCanSpin, OnCanSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventLockSpinButton, OnLockSpin);

	}
	
	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventCanStop, OnCanStop);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventCanSpin, OnCanSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockSpinButton, OnLockSpin);
	}
	
	
	void OnCanStop(EventMessage mes)
	{
		// During free spins, stop mode is skipped unless the current spin mode allows stopping,
		// which leaves the button unchanged.
		if(SlotGame.current.free_spins > 0 && !SlotGame.CurrentSpinMode.canStop)
			return;

		locked = false;

		mode = ESpinButtonMode.stop;
		normalSprite = stopNorm;
		pressedSprite = stopPres;

		SetButtonState(EButtonState.normal);
	}

	void OnCanSpin(EventMessage mes)
	{
		locked = false;
		// Clears any press in progress, so a release after the mode switch is not taken as a
		// click.
		ResetPressed();
		mode = ESpinButtonMode.spin;
		normalSprite = spinNorm;
		pressedSprite = spinPres;
		SetButtonState(EButtonState.normal);
	}

	void OnLockSpin(EventMessage mes)
	{
		locked = true;
		ResetPressed();
		
		mode = ESpinButtonMode.spin;
		normalSprite = spinNorm;
		pressedSprite = spinPres;

		SetButtonState(EButtonState.disabled);
	}

	public override void OnButtonClick ()
	{
		if(locked) return;
		// These are two separate checks, but the stop branch leaves mode unchanged, so at most one
		// of them runs per click.
		if (mode == ESpinButtonMode.stop)
		{
			locked = true;
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, new EventMessage());
			SetButtonState(EButtonState.disabled);
		}
		if (mode == ESpinButtonMode.spin)
		{
			// Win animations are skipped on every spin-mode click, even when the spin then can't
			// start.
			EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);

			if(SlotGame.current.CanSpin())
			{
				locked = true;
				EventAggregator.CallEvent(ESlotEvent.SlotEventSpinClick, null);
				// The other buttons lock at once and stay locked until an unlock event arrives.
				EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons, null);
				//start spining timer
				StartCoroutine(WaitAndSpin());
				SetButtonState(EButtonState.disabled);
			}
			else
			{
				EventAggregator.CallEvent(ESlotEvent.SlotEventUnlockButtons, null);
				EventAggregator.CallEvent(ESlotEvent.SlotEventHUDBuyButtonClick, null);
			}
		}

	}

	private IEnumerator WaitAndSpin()
	{
		// A short wait so the actual spin event goes out after the click events above.
		yield return new WaitForSeconds(0.1f);

		// Built with an empty reel array and then given the reels SlotGame chooses for this spin.
		MessageSpin ms = new MessageSpin(new int[0]);
		ms.reels = SlotGame.current.GetReelsForSpin();
		EventAggregator.CallEvent (ESlotEvent.SlotEventSpin, ms);
	}

}
