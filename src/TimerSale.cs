using UnityEngine;

/// <summary>
/// Countdown of a sale on a persistent object; current is set while the sale runs. Raises
/// SlotEventSaleTimerStarted when started and SlotEventSaleTimerFinished when it reaches zero.
/// </summary>
public class TimerSale : MonoBehaviour
{
	public static TimerSale current;

	private float finishTime;

	/// <summary>
	/// A new start replaces the running countdown.
	/// </summary>
	public static void StartTimer(int seconds)
	{
		if (current == null)
		{
			GameObject go = new GameObject("TimerSale");
			DontDestroyOnLoad(go);
			current = go.AddComponent<TimerSale>();
		}
		current.finishTime = Time.time + seconds;

		EventAggregator.CallEvent(ESlotEvent.SlotEventSaleTimerStarted);
	}

	/// <summary>
	/// Time left as "hh:mm:ss"; "00:00:00" when no countdown runs.
	/// </summary>
	public static string GetTimerStr()
	{
		int seconds = current == null ? 0 : Mathf.Max(0, (int)System.Math.Ceiling(current.finishTime - Time.time));
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	void Update()
	{
		// A timer already ended, waiting for its destroy, does nothing.
		if (current != this || Time.time < finishTime)
			return;

		// Cleared before the event, so listeners already see no timer.
		current = null;
		Destroy(gameObject);
		EventAggregator.CallEvent(ESlotEvent.SlotEventSaleTimerFinished);
	}
}
