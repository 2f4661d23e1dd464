/*
 * Runs a five-basket pick game. InitBonusGame gives each basket its amount from the server JSON.
 * Start fades in the start window, and StartGame unlocks the baskets. A click records the basket's
 * index, locks every basket and runs GameProcess, which reveals the chosen basket, then the rest,
 * then the finish window. FinishGame reports the choice through EventAggregator and destroys the
 * object, and OnDestroy starts the next free spin if any remain.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class RedHatBousGame : MonoBehaviour
{
    public Font font;

    /// <summary>
    /// Set in Awake so the baskets can reach this game without a reference.
    /// </summary>
    public static RedHatBousGame instance;

    private int[] win_count = new int[5];
    /// <summary>
    /// Holds -1 until a basket is clicked.
    /// </summary>
    private int selected_id = -1;

    public RedHatBasketController[] baskets;

    public UIPanel startWindow;
    public UIPanel finishWindow;
    public UILabel winLabel;

    public void InitBonusGame(JSON json)
    {
        win_count = json.ToArray<int>("array");

        // The loop count is fixed at 5, so both baskets and the "array" field need at least five
        // entries or this throws.
        for (int i = 0; i < 5; i++)
        {
            baskets[i].Init(win_count[i]);
        }
    }

    private void Awake()
    {
        instance = this;

        // The panel starts at 0.1 alpha and fades to full over 0.8 seconds.
        GetComponent<UIPanel>().alpha = .1f;

        TweenAlpha.Begin(gameObject, .8f, 1);
    }

    private void Start()
    {
        finishWindow.alpha = 1;
        finishWindow.gameObject.SetActive(false);

        startWindow.alpha = 0;
        TweenAlpha.Begin(startWindow.gameObject, .5f, 1);
    }

    public void StartGame()
    {
        TweenAlpha.Begin(startWindow.gameObject, .5f, 0);
        Destroy(startWindow.gameObject, .6f);

        foreach (RedHatBasketController b in baskets)
        {
            b.LockBasket(false);
            b.gameObject.GetComponent<UITexture>().color = Color.white;
        }
    }

    public void OnClickBasket(RedHatBasketController sender)
    {

        // The index into baskets matches the index into win_count, which is how the picked amount
        // is found.
        selected_id = Array.IndexOf(baskets, sender);

        foreach (RedHatBasketController b in baskets)
        {
            b.LockBasket(true);
        }

        StartCoroutine(GameProcess(sender));
    }

    private IEnumerator GameProcess(RedHatBasketController sender)
    {
        yield return new WaitForSeconds(.5f);
        sender.AnimateWin(true);
        yield return new WaitForSeconds(1f);

        foreach (RedHatBasketController b in baskets)
        {
            if (b == sender)
                continue;

            b.AnimateWin(false);
        }
        yield return new WaitForSeconds(3f);

        // Only the first call finds "&value" in the label. After that the placeholder is gone and
        // the text stays fixed.
        winLabel.text = winLabel.text.Replace("&value", win_count[selected_id].ToString());
        finishWindow.gameObject.SetActive(true);
        
    }

    public void FinishGame()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventFinishBonusGame, new MessageFinishBonusGame(selected_id));
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume);

        // Both branches clear the event queue. Buttons are unlocked and spinning re-enabled only
        // when no free spins remain, because OnDestroy then starts the next spin itself.
        if (SlotGame.current.free_spins > 0)
        {
            EventAggregator.ClearQueue();
        }
        else
        {
            EventAggregator.ClearQueue();
            EventAggregator.CallEvent(ESlotEvent.SlotEventUnlockButtons);
            EventAggregator.CallEvent(ESlotEvent.SlotEventCanSpin);
        }


        TweenAlpha.Begin(finishWindow.gameObject, .5f, 0);
        Destroy(finishWindow.gameObject, .6f);

        // The root fades after the finish window's 0.5 second fade and is destroyed at 1 second,
        // which runs OnDestroy.
        TweenAlpha.Begin(gameObject, .5f, 0).delay = .5f;
        Destroy(gameObject, 1);

    }

    private void OnDestroy()
    {
        if (SlotGame.current.free_spins > 0)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventLockSpinButton);
            EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons);

            // Builds a spin message with the reels from SlotGame and sends it, so free spins go on
            // without player input.
            MessageSpin ms = new MessageSpin(new int[0]);
            ms.reels = SlotGame.current.GetReelsForSpin();
            EventAggregator.CallEvent(ESlotEvent.SlotEventSpin, ms);
            EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation);
        }
    }
}
