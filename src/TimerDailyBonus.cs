using UnityEngine;

/// <summary>
/// Countdown to the next daily bonus on a persistent object; current is set while it runs. Raises
/// SlotEventBonusTimerStarted when started and SlotEventBonusTimerFinished when it reaches zero.
/// </summary>
public class TimerDailyBonus : MonoBehaviour
{
	public static TimerDailyBonus current;

	private float finishTime;

	/// <summary>
	/// A new start replaces the running countdown. Zero or less means the bonus is ready: any
	/// countdown ends and Finished is raised.
	/// </summary>
	public static void StartTimer(int seconds)
	{
		if (seconds <= 0)
		{
			if (current != null)
				Destroy(current.gameObject);
			current = null;
			EventAggregator.CallEvent(ESlotEvent.SlotEventBonusTimerFinished);
			return;
		}

		if (current == null)
		{
			GameObject go = new GameObject("TimerDailyBonus");
			DontDestroyOnLoad(go);
			current = go.AddComponent<TimerDailyBonus>();
		}
		current.finishTime = Time.time + seconds;

		EventAggregator.CallEvent(ESlotEvent.SlotEventBonusTimerStarted);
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
		EventAggregator.CallEvent(ESlotEvent.SlotEventBonusTimerFinished);
	}
}
