/*
 * Drives one slot reel: a fixed pool of UISymbol views scrolls along delta, and any view that
 * passes finish_pos jumps back by start_pos - finish_pos and takes the next entry of the strip in
 * list. Spin, stop, shift and highlight requests arrive as EventAggregator events subscribed in
 * Awake, while MLateUpdate must be called from outside with the frame time to move anything. A
 * stop arms stop_position so each later wrap places one result from win_list and records its view
 * in symbols_on_reel by row, then an overshoot and tween-back settle the rows. The win, highlight
 * and shift handlers read symbols_on_reel, so they rely on a finished stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIReel : MonoBehaviour
{
	public int id = 0;
	
	/// <summary>
	/// Cursor into list; it is advanced before each read and wraps to 0 at list.Count.
	/// </summary>
	private int list_position = 0;
	
	internal EReelMode reelMode = EReelMode.none;
	
	/// <summary>
	/// Number of visible rows; row keys in symbols_on_reel run from 0 to count - 1, plus -1 for one
	/// extra row.
	/// </summary>
	public int count = 3;
	
	public ReelStopScenario stopScenario;
	
	/// <summary>
	/// Row spacing and scroll axis: views move by -delta per step, so a positive y scrolls down,
	/// and its sign picks which wrap test and row flip apply.
	/// </summary>
	public Vector2 delta = new Vector2(0, 220);
	
	public UISymbol[] symbols = new UISymbol[0];
	
	private List<SymbolInfo> list = new List<SymbolInfo>();
	
	private List<SymbolInfo> win_list = new List<SymbolInfo>();
	
	private List<SymbolInfo> shift_list = new List<SymbolInfo>();
	
	/// <summary>
	/// Row key to view after a stop; rebuilt empty at each spin.
	/// </summary>
	private Dictionary<int, UISymbol> symbols_on_reel = new Dictionary<int, UISymbol>();
	
	/// <summary>
	/// A view past finish_pos is shifted by start_pos - finish_pos, so this pair sets the loop
	/// length.
	/// </summary>
	public Vector3 start_pos = Vector3.zero;
	
	public Vector3 finish_pos = Vector3.zero;
	
	/// <summary>
	/// Stop counter: -1 while spinning freely, 1 once a stop is armed, and 0 only briefly inside
	/// SetNextSymbol before being set back to 1.
	/// </summary>
	private int stop_position = -1;
	
	/// <summary>
	/// Overshoot distance and settle time for the stop, overwritten from stopScenario in StopReel.
	/// </summary>
	private float RollBackCoeff = 0.2f;
	
	private float RollBackTime = 0.2f;
	
	/// <summary>
	/// Multiplier on delta per unit of frame time; set by the start tween and raised by
	/// WaitAndStop.
	/// </summary>
	private float speed = 1;
	
	private Vector3 last_delta = Vector3.zero;
	
	/// <summary>
	/// Distance travelled since entering stop mode, compared with RollBackCoeff.
	/// </summary>
	private Vector3 delta_in_stop_mode = Vector3.zero;
	
	private float direction = 1;
	
	/// <summary>
	/// Views lit by win or highlight events, kept so a skip can return them to normal.
	/// </summary>
	private List<UISymbol> activeSymbols = new List<UISymbol>();
	
	
	void Awake()
	{
		// Each subscription here has a matching removal in OnDestroy; keep both lists in step so
		// no handler stays registered for a destroyed reel.
		EventAggregator.AddListener(ESlotEvent.SlotEventReceiveReels, OnReceiveInitReels);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, OnReceiveWinCombination);
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnReceiveSkipAnimation);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, SpinReel);
		EventAggregator.AddListener(ESlotEvent.SlotEventStop, StopReel);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols, OnReceiveHightLightCombination);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventSpinModeChanged, OnSpinModeChanged);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventShiftReel, ShiftReel);
	}
	
	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventReceiveReels, OnReceiveInitReels);
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, OnReceiveWinCombination);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnReceiveSkipAnimation);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, SpinReel);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStop, StopReel);
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols, OnReceiveHightLightCombination);
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpinModeChanged, OnSpinModeChanged);
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShiftReel, ShiftReel);
	}
	
	void OnSpinModeChanged(EventMessage mes)
	{
		// Needs directions to hold an entry for this reel id.
		direction = SlotGame.CurrentSpinMode.directions[id];
	}
	
	void SpinReel(EventMessage mes)
	{
		// A null message spins every reel; otherwise only reels listed in the MessageSpin react.
		if(mes == null || (mes != null && ((MessageSpin)mes).reels.Contains(id)))
		{
			// Clearing the stop counter and the row map keeps the previous spin's results from
			// being placed or looked up again.
			stop_position = -1;
			
			symbols_on_reel = new Dictionary<int, UISymbol>();
			
			StartCoroutine(WaitAndSpin());
		}
	}
	
	IEnumerator WaitAndSpin()
	{
		// Per-reel delay, so reels can start one after another; spinStartDelay needs an entry for
		// this id.
		yield return new WaitForSeconds(SlotGame.CurrentSpinMode.spinStartDelay[id]);
		
		reelMode = EReelMode.rotate;
		// Speed starts at 0 and the tween then feeds its values through SetSpeed.
		speed = 0;
		float reel_speed = SlotGame.CurrentSpinMode.spinSpeed;
		TweenValue.Begin(this.gameObject, SlotGame.CurrentSpinMode.spinStartAcceleration, reel_speed * SlotGame.CurrentSpinMode.spinAccelerationRatio, reel_speed, SetSpeed);
	}
	
	void StopReel(EventMessage mes)
	{
		// Only a turning reel can be stopped, so a repeated stop or one sent during the start
		// delay is ignored.
		if(reelMode != EReelMode.rotate)
		{
			return;
		}
		
		reelMode = EReelMode.start_stop;
		
		
		RollBackCoeff = stopScenario.bounceImpositionPxl;
		RollBackTime = stopScenario.bounceDuration;
		
		// A stop-button press with no anticipation arms the stop at once; otherwise WaitAndStop
		// arms it after its waits.
		if (stopScenario.byStopButton && !stopScenario.anticipationActive)
		{
			stopScenario.canUseStopSingleSound = false;
			stop_position = 1;
		}
		else
		{
			stopScenario.canUseStopSingleSound = true;
			StartCoroutine(WaitAndStop());
		}

		// The results are taken after arming, but no symbol is placed before the next wrap in
		// MLateUpdate, so the list is in place when first used.
		if(mes != null && ((MessageStop)mes).reels.ContainsKey(id))
		{
			win_list = ((MessageStop)mes).reels[id];
			// Reverse works in place on the message's own list; for a positive delta.y the
			// message's last entry is placed first and settles in the lowest row, key count - 1.
			if(delta.y > 0)
				win_list.Reverse();
		}
	}
	
	IEnumerator WaitAndStop()
	{
		// No wait when the stop button was used and no extra rotation is set, e.g. byStopButton
		// with addTimeRotation 0 gives t = 0; otherwise spinStopDelay.
		float t = stopScenario.byStopButton && stopScenario.addTimeRotation == 0f ? 0 : stopScenario.spinStopDelay;
		yield return new WaitForSeconds(t);
		
		// Adds reelSpeed to the current speed and keeps turning for addTimeRotation seconds before
		// the stop is armed.
		speed += stopScenario.reelSpeed;
		yield return new WaitForSeconds(stopScenario.addTimeRotation);
		
		stop_position = 1;
	}
	
	private void OnReceiveInitReels(EventMessage mes)
	{
		MessageInitReels mesInitReels = (MessageInitReels)mes;
		// A null message is ignored; the strip is replaced only when the message has an entry for
		// this reel.
		if(mesInitReels != null)
		{
			if(mesInitReels.reels.ContainsKey(id))
				list = mesInitReels.reels[id];
			
			// With no stop armed, SetNextSymbol advances before reading, so a start position of 5
			// fills three views with entries 6, 7 and 8, wrapping at list.Count.
			if(mesInitReels.start_positions.Length > id)
			{
				list_position = mesInitReels.start_positions[id];
				for(int i = 0; i < symbols.Length; ++i)
				{
					SetNextSymbol(i, symbols[i]);
				}
			}

		}
	}
	
	/// <summary>
	/// Gives a view that just wrapped its next content. With a stop armed each call takes
	/// stop_position to 0 and back to 1, so every wrap places a result: while win_list has entries
	/// the view gets win_list[0] under key win_list.Count - 1, so three results take keys 2, 1 and
	/// 0. When the list is empty, the next view is recorded as row -1, takes a strip entry and puts
	/// the reel in stop mode.
	/// </summary>
	private void SetNextSymbol(int i, UISymbol currentSymbol)
	{
		if(stop_position > 0)
		{
			stop_position--;
			if(win_list.Count == 0 && stop_position == 0)
			{
				stop_position = 1;
				symbols_on_reel.Add(-1, currentSymbol);
				reelMode = EReelMode.stop;
			}
			
			if(win_list.Count > 0 && stop_position == 0)
			{
				stop_position = 1;
				symbols_on_reel.Add(win_list.Count - 1, currentSymbol);
				
				var data = win_list[0];
				win_list.RemoveAt(0);
				
				currentSymbol.symbol = data;
				currentSymbol.SetNormal(true);
				return;
			}
		}
		
		list_position++;		
		// list must hold at least one entry, or list[0] fails after the wrap.
		list_position = list_position >= list.Count ? 0 : list_position;
		currentSymbol.symbol = list[list_position];
		currentSymbol.SetNormal(true);
	}
	
	/// <summary>
	/// Feeds queued shift symbols to wrapping views. When shift_list is empty the keyed views snap
	/// to their row slots in 0.01 s and the reel reports its stop, and the wrapping view keeps its
	/// content.
	/// </summary>
	private void SetNextSymbolShift(int i, UISymbol currentSymbol)
	{
		if (shift_list.Count == 0)
		{
			foreach(var _symbol in symbols_on_reel)
				{
					_symbol.Value.MoveToPosition(finish_pos + (Vector3)delta * (count - _symbol.Key), null, 0.01f);
				}
				
				OnReelStopSingle();
		}
		if(shift_list.Count > 0)
		{
			var data = shift_list[0];
			shift_list.RemoveAt(0);
			
			currentSymbol.symbol = data;
			currentSymbol.SetNormal(true);
			return;
		}		
	}
	
	void SetSpeed(float s)
	{
		speed = s;
	}
	
	/// <summary>
	/// Advances the reel by frame time t and only acts in the turning, stopping and shifting modes.
	/// </summary>
	public void MLateUpdate(float t)
	{
		if(reelMode == EReelMode.rotate || reelMode == EReelMode.start_stop)
		{
			// Step is delta * speed * t: with delta (0, 220), speed 12 and t 0.016 each view moves
			// 42.24 units.
			last_delta = delta * speed * t;
			for(int i = 0; i < symbols.Length; ++i)
			{
				symbols[i].transform.localPosition -= last_delta;
				
				if(( delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y)
					|| (delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y))
				{
					// Adding start_pos - finish_pos sends the view back to the start end while
					// keeping its overshoot past finish_pos.
					symbols[i].transform.localPosition += (start_pos - finish_pos);
					SetNextSymbol(i, symbols[i]);
				}
			}
		}
		else if(reelMode == EReelMode.stop)
		{
			last_delta = delta * speed * t;
			delta_in_stop_mode += last_delta;
			
			// The reel keeps travelling until the overshoot exceeds RollBackCoeff; with the
			// 42.24-unit step above and a bounce of 20, the first stop-mode frame already exceeds
			// it.
			if((delta_in_stop_mode).magnitude > RollBackCoeff)
			{
				reelMode = EReelMode.rotate_back;
				// The stop callback goes only to the first tween and is cleared after, so the reel
				// reports its stop once although every row moves.
				System.Action _OnReelStopSingle = OnReelStopSingle;
				delta_in_stop_mode = Vector3.zero;
				foreach(var _symbol in symbols_on_reel)
				{
					// Row key k settles at finish_pos + delta * (count - k): with count 3 and
					// delta (0, 220), key 2 sits 220 past finish_pos, key 0 at 660 and key -1 at
					// 880.
					_symbol.Value.MoveToPosition(finish_pos + (Vector3)delta * (count - _symbol.Key), _OnReelStopSingle, RollBackTime);
					_OnReelStopSingle = null;
				}
			}
			else
			{
				for(int i = 0; i < symbols.Length; ++i)
				{
					symbols[i].transform.localPosition -= last_delta;
					
					if(( delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y)
						|| (delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y))
					{
						symbols[i].transform.localPosition += (start_pos - finish_pos);
						SetNextSymbol(i, symbols[i]);
					}
				}
			}
		}
		else
		if(reelMode == EReelMode.shift)
		{
			// Shifts run at half the current speed.
			last_delta = delta * speed * t * 0.5f;

			for(int i = 0; i < symbols.Length; ++i)
			{
				symbols[i].transform.localPosition -= last_delta;
				
				if(( delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y)
					|| (delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y))
				{
					symbols[i].transform.localPosition += (start_pos - finish_pos);
					SetNextSymbolShift(i, symbols[i]);
				}
			}
		}
		else if(reelMode == EReelMode.shift_back)
		{
			// Moves against the normal scroll, so wraps happen past start_pos and move the view by
			// finish_pos - start_pos.
			last_delta = delta * speed * t * 0.5f;
			for(int i = 0; i < symbols.Length; ++i)
			{
				symbols[i].transform.localPosition += last_delta;
				
				// Wrapping back mirrors the forward wrap, for either direction of delta.
				if(( delta.y > 0 && symbols[i].transform.localPosition.y > start_pos.y)
					|| (delta.y < 0 && symbols[i].transform.localPosition.y < start_pos.y))
				{
					symbols[i].transform.localPosition -= (start_pos - finish_pos);
					SetNextSymbolShift(i, symbols[i]);
				}
			}
		}
	}
	
	void OnReelStop()
	{
		// Views whose symbol id is listed are lit for 10 s, and OnAllReelsStop later returns them
		// to normal. The mode is cleared before SlotEventReelStop is raised, so listeners see an
		// idle reel.
		if (stopScenario.activateSymbols.Length > 0)
		{
			for (int i = 0; i < symbols.Length; i++)
			{
				if (stopScenario.activateSymbols.Contains(symbols[i].symbol.id))
					symbols[i].SetActive(10f, Color.white);				
			}
		}

		reelMode = EReelMode.none;
		EventAggregator.CallEvent(ESlotEvent.SlotEventReelStop, new MessageStopReel(this));	
	}
	
	void OnReelStopSingle()
	{
		// During a shift the single-stop event is not raised; in both cases OnReelStop runs.
		if (reelMode != EReelMode.shift && reelMode != EReelMode.shift_back)
		{
			OnReelStop();
			EventAggregator.CallEvent(ESlotEvent.SlotEventReelStopSingle);
		}
		else
			OnReelStop();
		
		reelMode = EReelMode.none;
	}

	void OnAllReelsStop(EventMessage mes)
	{
		if (stopScenario.activateSymbols.Length > 0)
		{
			for (int i = 0; i < symbols.Length; i++)
			{
				if (stopScenario.activateSymbols.Contains(symbols[i].symbol.id))
					symbols[i].SetNormal();				
			}
		}
	}
	public Vector3 GetSymbolPosition(int id)
	{
		// Slot id sits delta * (count - 1 - id) from the reel origin: with count 3, id 0 is two
		// spacings out and id 2 is at the origin. The parameter hides the field id.
		return transform.localPosition + (Vector3)delta * (count - 1 - id);
	}

	void OnReceiveWinCombination(EventMessage mes)
	{
		var data = (MessageWinCombination)mes;

		// GetUpperBound(0) is the last reel index in the message, so reels beyond its data are
		// skipped.
		if(data.combination.win_symbols.GetUpperBound(0) >= id)
		{
			int[] positions = data.combination.win_symbols[id];
			
			for(int i = 0; i < positions.Length; ++i)
			{
				int index = positions[i];
				// Rows are flipped for a negative delta.y, so with count 3 row 0 becomes key 2;
				// that key must already be in symbols_on_reel, which needs a finished stop.
				if(delta.y < 0)
					index = count - 1 - index;
				
				symbols_on_reel[index].SetActive(data.playingTime, data.combination.color);
				activeSymbols.Add(symbols_on_reel[index]);
			}
		}
	}
	
	void OnReceiveHightLightCombination(EventMessage mes)
	{
		var data = (MessageHightLightSymbols)mes;
		
		if(data.win_symbols.GetUpperBound(0) >= id)
		{
			int[] positions = data.win_symbols[id];
			
			for(int i = 0; i < positions.Length; ++i)
			{
				int index = positions[i];
				if(delta.y < 0)
					index = count - 1 - index;
				
				// SetExtraActive first returns the view to normal, then shows the extra state.
				symbols_on_reel[index].SetExtraActive(data.hightLightTime, Color.white);
				activeSymbols.Add(symbols_on_reel[index]);
			}
		}
	}
	
	void OnReceiveSkipAnimation(EventMessage mes)
	{		
		// A locked reel keeps its lit views, and views pinned by AnimateSymbolWhileReelIsLocked
		// stay lit because SetNormal is called without reset.
		if(SlotGame.current.ReelIsLocked(id)) return;
		foreach(var s in activeSymbols)
			s.SetNormal();
	}
	
	void ShiftReel(EventMessage mes)
	{
		var msg = (MessageShiftReel)mes;
		
		if(msg.reel_id != id) return;
		
		// Rows -1 to count - 1 must all be present; they rotate left by the number of new symbols,
		// so with count 3, one symbol and rows A, B, C, D, row -1 becomes B and row 2 becomes A.
		// The local list hides the strip field, which stays unchanged.
		if(msg.direction == -1)
		{
		
			var list = msg.symbols;
			
			List<UISymbol> currentList = new List<UISymbol>();
			
			for(int i = -1; i < count; ++i)
			{
				currentList.Add(symbols_on_reel[i]);
			}
			
			for(int i = 0; i < list.Count; ++i)
			{
				UISymbol last = currentList[0];
				currentList.Remove(last);
				currentList.Add(last);
			}
			
			for(int i = -1; i < count; ++i)
			{
				symbols_on_reel[i] = currentList[i+1];
			}
			
			shift_list = list;
			
			reelMode = EReelMode.shift_back;

		}
		else
		{
			var list = msg.symbols;
			// Reverse works in place on the message's list. The first entry goes straight into row
			// -1, which the right rotation moves to row 0: rows A, B, C, D with one symbol become
			// D, A, B, C.
			list.Reverse();
			
			symbols_on_reel[-1].symbol = list[0];
			
			symbols_on_reel[-1].SetNormal();
			
			List<UISymbol> currentList = new List<UISymbol>();
			
			for(int i = -1; i < count; ++i)
			{
				currentList.Add(symbols_on_reel[i]);
			}
			
			for(int i = 0; i < list.Count; ++i)
			{
				UISymbol last = currentList[currentList.Count-1];
				currentList.Remove(last);
				currentList.Insert(0, last);
			}
			
			for(int i = -1; i < count; ++i)
			{
				symbols_on_reel[i] = currentList[i+1];
			}
			
			// The entry already shown is dropped so only the rest wait in shift_list.
			list.RemoveAt(0);
			shift_list = list;
			
			reelMode = EReelMode.shift;
		}
	}

	public void AnimateSymbolWhileReelIsLocked(int symbol_id)
	{
		if (Game.debug) Debug.LogWarning("####   AnimateSymbolWhileReelIsLocked");

		// Pins the view lit for 10000 s with activeUntilSpin, so only a SetNormal(true) from a new
		// symbol assignment releases it.
		if (symbols_on_reel.ContainsKey(symbol_id))
			symbols_on_reel[symbol_id].SetActive(10000f, Color.white, true);
	}
	
}
