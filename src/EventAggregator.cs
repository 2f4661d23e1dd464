using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Static facade over one instance for direct events and one timed, pausable event queue.
/// </summary>
public class EventAggregator : MonoBehaviour {


	private List<EventInQueue> queueEvents = new List<EventInQueue>();
	private Dictionary<ESlotEvent, Action<EventMessage>> listeners = new Dictionary<ESlotEvent, Action<EventMessage>>();
	private bool queueIsRuning = false;
	private bool queueIsPaused = false;

	public static  EventAggregator current = null;
	private int current_event_id = 0;

	void Awake()
	{
		// Keys below ESlotEvent.count are added up front; an event value outside that range throws
		// in the indexer.
		for(int i = 0; i < (int)ESlotEvent.count; i++)
		{
			listeners.Add((ESlotEvent)i,null);
		}
	}
	
	void Start()
	{
		AddListener(ESlotEvent.QueueEventPause,OnPauseEvent);
		AddListener(ESlotEvent.QueueEventResume,OnResumeEvent);
	}
	
	void OnDestroy()
	{
		RemoveListener(ESlotEvent.QueueEventPause,OnPauseEvent);
		RemoveListener(ESlotEvent.QueueEventResume,OnResumeEvent);
		ClearQueue();
		StopAllCoroutines();
	}
	
	void OnPauseEvent(EventMessage mes)
	{
		queueIsPaused = true;
	}
	
	void OnResumeEvent(EventMessage mes)
	{
		queueIsPaused = false;
	}

	public static void InitEventAggregator ()
	{
		GameObject go = new GameObject("EventAggregator");
		current = go.AddComponent<EventAggregator>();
		DontDestroyOnLoad(go);
	}

	public static void AddListener(ESlotEvent eventType, Action<EventMessage> listener)
	{
		// With no instance every static call does nothing, so listeners added before init are
		// lost.
		if(current == null) return;
		current.listeners[eventType]+=listener;
	}

	public static void RemoveListener(ESlotEvent eventType, Action<EventMessage> listener)
	{
		if(current == null) return;
		current.listeners[eventType]-=listener;
	}


	/// <summary>
	/// /призывает событие с определенным сообщением
	/// </summary>
	/// <param name="eventType">Тип события</param>
	/// <param name="message">Сообщение с инфомацией о событии</param>
	public static void CallEvent(ESlotEvent eventType, EventMessage message = null)
	{
		if(current == null) return;
		// Listeners run at once and in order on the caller's thread.
		if(current.listeners[eventType]!=null)
			current.listeners[eventType](message);
	}

	/// <summary>
	/// добавляет событие в основную очередь
	/// </summary>
	/// <param name="_eventType">Тип события</param>
	/// <param name="_message">Сообщение с инфомацией о событии</param>
	/// <param name="_time">Время, отведенное на выполнение события</param>
	public static void AddEventToQueue(ESlotEvent _eventType, EventMessage _message, float _time)
	{
		if(current == null) return;
		current.queueEvents.Add(new EventInQueue{eventType = _eventType, message = _message, time = _time});
	}

	/// <summary>
	/// удаляет события с определенным типом в основной имеющейся очереди
	/// </summary>
	/// <param name="_eventType">Тип события</param>
	public static void RemoveEventFromQueue(ESlotEvent _eventType)
	{
		if(current == null) return;
		current.queueEvents.RemoveAll(e => e.eventType == _eventType);
	}

	/// <summary>
	/// мпускает основную очередь.
	/// </summary>
	public static void ExecuteQueue()
	{
		if(current == null) return;
		// A second call while running is ignored; new events are picked up by the running loop.
		if(current.queueIsRuning) return;

		current.current_event_id = 0;
		current.StartCoroutine(current.RunQueue());
	}

	/// <summary>
	/// очищает основную очередь.
	/// </summary>
	public static void ClearQueue()
	{
		if(current == null) return;
		// The flag is cleared before stopping coroutines so the loop cannot go on.
		current.queueIsRuning = false;
		current.StopAllCoroutines();
		current.queueEvents.Clear();
		current.current_event_id = 0;
		current.queueIsPaused = false;
	}

	void OnDisable()
	{
		ClearQueue();
	}

	/// <summary>
	/// Each queued event fires, waits out a pause, then waits its time before the next; an empty
	/// queue ends at once.
	/// </summary>
	private IEnumerator RunQueue()
	{
		queueIsRuning = true;
		while(queueIsRuning && queueEvents.Count >0)
		{
			if(queueEvents.Count == 0) 
				yield break;

			if(queueEvents[current_event_id].eventType == ESlotEvent.QueueEventFinishLoop)
			{
				//search id of first event with start loop type and continue execution from that position
				int start_loop_id = queueEvents.FindIndex(evn => evn.eventType == ESlotEvent.QueueEventStartLoop);
				if(start_loop_id >= 0)
					current_event_id = start_loop_id;
			}

			CallEvent(queueEvents[current_event_id].eventType,queueEvents[current_event_id].message);

			while(queueIsPaused)
			{
				yield return new WaitForSeconds(0.1f);
			}

			// A listener can empty the queue during a pause; this ends the loop then.
			if(current_event_id >= queueEvents.Count)
				break;

			yield return new WaitForSeconds(queueEvents[current_event_id].time);
			current_event_id ++;

			if(current_event_id >= queueEvents.Count)
				break;
		}
		queueIsRuning = false;
	}
}
