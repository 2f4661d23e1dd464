/*
 * Runs a snow digging pick game. InitBonusGame assigns each digger a free-spin count and derives a
 * shared speed factor. After OnStartDigGame, the first digger click tints its hole, blocks further
 * clicks and starts every digger at once. Each digger reports back through OnDiggerFinished. When
 * the last one is done, the finish window shows the picked count, and FinishBonusGame reports the
 * choice and destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class SnowBonusGameController : UIDialogBase
{
    /// <summary>
    /// Set in Awake so diggers can call back without a reference.
    /// </summary>
    public static SnowBonusGameController current;
    public UIPanel StartWindow;
    public UIPanel FinishWindow;
    public UILabel labelWin;
    public Font winLabelsFont;

    public List<SnowDiggerController> diggers = new List<SnowDiggerController>();
    private SnowDiggerController selectedDigger;
    private int selected_id;
    private bool started;

    /// <summary>
    /// These defaults, along with speed_coeff, apply only if InitBonusGame never runs.
    /// </summary>
    private int[] free_spins_count = new int[]{ 1, 2, 3, 4 };
    private float speed_coeff = .5f;

    private void Awake()
    {
        current = this;
        TweenAlpha.Begin(StartWindow.gameObject, .8f, 1);
    }

    private void Start()
    {
        FinishWindow.alpha = 1;
        FinishWindow.gameObject.SetActive(false);
    }

    private void InitBonusGame(JSON json)
    {
        free_spins_count = json.ToArray<int>("win_items");

        // Finds the smallest count among the diggers.
        int speed = free_spins_count[0];

        foreach (SnowDiggerController digger in diggers)
        {
            // Uses the digger's position in the list as the index into the server array, so the
            // order of diggers must match "win_items".
            digger.freeSpinsCount = free_spins_count[diggers.IndexOf(digger)];

            if (speed > digger.freeSpinsCount)
            {
                speed = digger.freeSpinsCount;
            }
        }

        // Each digger's run time is speed_coeff / count. With counts {1, 2, 3, 4} the minimum is
        // 1, so speed_coeff is 4 and the diggers take 4, 2, 1.33 and 1 seconds. The lowest prize
        // always takes 4 seconds.
        speed_coeff = speed * 4;
    }

    private void OnDestroy()
    {
        // Raised on every destroy, so closing the dialog always locks the buttons and starts a
        // spin.
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockSpinButton);
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSpin);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation);
    }

    public void OnDiggerClick(SnowDiggerController sender)
    {
        // Clicks before the start window is dismissed are ignored.
        if (!started)
            return;

        // The index is taken before any digger leaves the list, so it still matches
        // free_spins_count.
        selected_id = diggers.IndexOf(sender);

        sender.holeSprite.color = new Color(.39f, 1, .27f);


        diggers.ForEach((d) => { d._collider.enabled = false; });
        diggers.ForEach((d) => { d.StartDig(speed_coeff); });
    }

    public void OnStartDigGame()
    {
        TweenAlpha.Begin(StartWindow.gameObject, .5f, 0);
        Destroy(StartWindow.gameObject, .6f);

        started = true;

        BoxCollider _collider = GetComponent<BoxCollider>();
        if (_collider != null)
            _collider.enabled = false;
    }

    public void OnDiggerFinished(SnowDiggerController sender)
    {
        // The list shrinks as diggers finish, and an empty list means all digging is over.
        diggers.Remove(sender);

        if (diggers.Count == 0)
        {
            StartCoroutine(WaitAndShowFinishWindow());
        }
    }

    private IEnumerator WaitAndShowFinishWindow()
    {
        yield return new WaitForSeconds(2);

        // Only the first "&value" is replaced, so the label is filled once.
        labelWin.text = labelWin.text.Replace("&value", free_spins_count[selected_id].ToString());
        FinishWindow.gameObject.SetActive(true);
        TweenAlpha.Begin(FinishWindow.gameObject, .5f, 1);
    }

    public void FinishBonusGame()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventFinishBonusGame, new MessageFinishBonusGame(selected_id));
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume);
        EventAggregator.ClearQueue();

        TweenAlpha.Begin(FinishWindow.gameObject, .5f, 0);
        Destroy(FinishWindow.gameObject, .6f);

        TweenAlpha.Begin(gameObject, .5f, 0).delay = .5f;
        Destroy(gameObject, 1);
    }

    /// <summary>
    /// Left empty so the back action does nothing while the game is open.
    /// </summary>
    public override void OnBackClick()
    {
    }
}
