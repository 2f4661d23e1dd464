/*
 * Runs a find-the-item bonus round. InitBonusGame gives each slot a sprite from the item ids and
 * records the slot that holds item id 1. Each click opens one slot and counts a miss until the
 * winning slot is opened. The winning slot locks every slot, and two seconds later the finish
 * window shows the win_items entry indexed by the miss count. FinishGame sends that count in the
 * finish message and removes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class ElvisBonusGameController : UIDialogBase {
   

    public UIPanel StartWindow;
    public UIPanel FinishWindow;
    public UILabel LabelResult;

    /// <summary>
    /// Counts the slots opened before the winning one and indexes free_spins_count. For example,
    /// two misses and then the winner show win_items[2].
    /// </summary>
    private int counter;
    /// <summary>
    /// Position in items_ids, and therefore in elvises, of the entry equal to 1.
    /// </summary>
    private int win_id;

    public List<Transform> elvises = new List<Transform>();
    public List<Sprite> elvis_sprites = new List<Sprite>();
	
	private int[] free_spins_count = new int[0];
	
 
    private void Awake()
    {
        // Fades the start window to full opacity over 0.8 s.
        TweenAlpha.Begin(StartWindow.gameObject, 0.8f, 1f);
    }

    private void Start()
    {
        FinishWindow.alpha = 1f;
        // Kept hidden until WaitAndWin reactivates it and fades it in.
        FinishWindow.gameObject.SetActive(false);
    }

    public void InitBonusGame(JSON json)
    {
        int[] items_ids = json.ToArray<int>("array");
		free_spins_count = json.ToArray<int>("win_items");
        
		win_id = Array.IndexOf(items_ids, 1);
		
        for (int i = 0; i < items_ids.Length; i++)
        {
            Transform e = elvises[i];
            // Item ids are 1-based into elvis_sprites; id 1 gets elvis_sprites[0]. The loop
            // follows items_ids, so elvises needs at least as many entries.
            e.GetComponent<UI2DSprite>().sprite2D = elvis_sprites[items_ids[i] - 1];
        }
    }

    public void OnSelectElvis(GameObject sender)
    {
        // Disabling the collider stops the same slot from being counted twice.
        sender.collider.enabled = false;
        // Both child objects shrink to a fifth of their width over 0.3 s, which opens the slot.
        TweenScale.Begin(sender.transform.GetChild(0).gameObject, 0.3f, new Vector3(0.2f, 1f, 1f));
        TweenScale.Begin(sender.transform.GetChild(1).gameObject, 0.3f, new Vector3(0.2f, 1f, 1f));
        if (elvises.IndexOf(sender.transform) == win_id)
        {
            FindedElvis();
            StartCoroutine(WaitAndWin());
            return;
        }
        // Only misses reach this line, since the winning branch returns before it.
        counter++;
    }

    private void FindedElvis()
    {
        foreach (Transform e in elvises)
            e.collider.enabled = false;
    }

    private IEnumerator WaitAndWin()
    {
        yield return new WaitForSeconds(2f);
		
		// Uses the miss count, so win_items needs more entries than there are losing slots.
		LabelResult.text = LabelResult.text.Replace("&value", free_spins_count[counter].ToString());
		
        FinishWindow.gameObject.SetActive(true);
        // Alpha is reset to 0 before the fade, because Start left it at 1.
        FinishWindow.alpha = 0f;
        TweenAlpha.Begin(FinishWindow.gameObject, 0.5f, 1f);
    }

    private void OnDestroy()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockSpinButton, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSpin, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
    }

    public void StartGame()
    {
        TweenAlpha.Begin(StartWindow.gameObject, 0.5f, 0);
        Destroy(StartWindow.gameObject, 0.6f);
    }

    public void FinishGame()
    {
        // Sends the miss count, not the slot index.
        EventAggregator.CallEvent(ESlotEvent.SlotEventFinishBonusGame, new MessageFinishBonusGame(counter));
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
		EventAggregator.ClearQueue();
		TweenAlpha.Begin(FinishWindow.gameObject, 0.5f, 0);
        Destroy(FinishWindow.gameObject, 0.6f);
        TweenAlpha ta = TweenAlpha.Begin(this.gameObject, 0.5f, 0f);
        ta.delay = 0.5f;
        Destroy(this.gameObject, 1f);
    }
    
    /// <summary>
    /// The empty body keeps Escape, which Game.Update forwards here, from closing the round.
    /// </summary>
    public override void OnBackClick()
    {
    }
    
}
