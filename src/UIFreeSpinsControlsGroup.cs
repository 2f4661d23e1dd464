/*
 * Runs the free-spins HUD: it moves the spin panels into place and keeps the remaining-spins,
 * current-spin and multiplier labels up to date. Events drive the whole cycle. StartFreeSpins
 * enables it and moves the panels, OnSpin counts spins played, and OnFreeSpins refreshes the
 * labels while enabled. FinishFreeSpins waits one second and then resets it through
 * OnFreeSpinsFinish. spin_counter tells a first award (zero) apart from spins added during a run,
 * which changes the number the remaining label starts from.
 */
using System.Collections;
using UnityEngine;

public class UIFreeSpinsControlsGroup : MonoBehaviour
{
    [Space(10)]
    public Transform bottomPanel;
    public UILabel labelSpinRem;
    public UILabel labelSpinCur;

    [Space(10)]
    public Transform multiPanel;
    public UILabel multiLabel;
    public Transform blinkMultiText;

    private bool freeSpinsIsEnabled;
    /// <summary>
    /// -1 marks that no free-spins run is active; it is set to the spin total while labels refresh.
    /// </summary>
    private int spinRem = -1;
    private int spin_counter = 0;

    void Awake()
    {
		SlotGame.OnFreeSpinsChanged += OnFreeSpins;
		EventAggregator.AddListener(ESlotEvent.SlotEventStartFreeSpins, StartFreeSpins);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowFreeSpinsWin, FinishFreeSpins);
    }

    void OnDestroy()
    {
		SlotGame.OnFreeSpinsChanged -= OnFreeSpins;
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStartFreeSpins, StartFreeSpins);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowFreeSpinsWin, FinishFreeSpins);
    }

    void OnSpin(EventMessage mes) 
    {
        // Counts only spins taken while a free spin is in progress.
        if (SlotGame.current.current_free_spin > 0)
            spin_counter++;

    }

    void OnNewFreespins(EventMessage mes) {
        if (SlotGame.current.new_free_spins > 0){
            // On a first award the label starts at the total, so it does not count. Later it
            // counts up from the pre-award value: 12 spins with 5 new animates 7 to 12 over one
            // second.
            int spins_to_show = spin_counter == 0 ? SlotGame.current.free_spins : (SlotGame.current.free_spins - SlotGame.current.new_free_spins);
            // If a count-up is already running, it is removed and the final number is written at
            // once instead of stacking a second tween.
            if(labelSpinRem.GetComponent<TweenValue>() == null)
                TweenValue.BeginLabel(labelSpinRem, 1f, spins_to_show, SlotGame.current.free_spins, "{0:0}").onFinishAction = OnFinishTweenLabel;
            else{
                TweenValue tween = labelSpinRem.GetComponent<TweenValue>();
                Destroy(tween);
                labelSpinRem.text = SlotGame.current.free_spins.ToString();
            }
        }
    }

    /// <summary>
    /// Writes the exact total and removes the tween component so the next award can start a fresh
    /// one.
    /// </summary>
    void OnFinishTweenLabel() {
        labelSpinRem.text = SlotGame.current.free_spins.ToString();
        TweenValue tween = labelSpinRem.GetComponent<TweenValue>();
        Destroy(tween);
    }

    public void OnFreeSpins()
    {
        if (freeSpinsIsEnabled)
        {
            // Uses the same pre-award value as OnNewFreespins, so an update during a count-up does
            // not jump the label to the new total.
            labelSpinRem.text = (spin_counter == 0 ? SlotGame.current.free_spins : (SlotGame.current.free_spins - SlotGame.current.new_free_spins)).ToString();
            labelSpinCur.text = SlotGame.current.current_free_spin.ToString();

            // The multiplier shows at least "X1", even when current_free_spin is 0.
            int currFreespin = Mathf.Max(1, SlotGame.current.current_free_spin);
            if (multiLabel != null)
            {
                multiLabel.text = "X" + currFreespin.ToString();
            }
            spinRem = SlotGame.current.free_spins;
        }
    }

    void StartFreeSpins(EventMessage mes)
    {
        if (Game.debug)
        {
            Debug.LogWarning("####### OnFreeSpinsStart");
        }
        // Runs before the flag is set, so the label animation for the award is already under way
        // when OnFreeSpins starts updating.
        OnNewFreespins(null);

        freeSpinsIsEnabled = true;
		// Moves the bottom panel to y -356 and the multiplier panel to y 374; OnFreeSpinsFinish
		// puts them back at -500 and 470.
		bottomPanel.localPosition = new Vector3(0, -356, 0);
        if (multiPanel != null)
        {
			multiPanel.localPosition = new Vector3(0, 374, 0);
        }
    }

    void FinishFreeSpins(EventMessage mes)
    {
        // Acts only when a run is active and no spins remain. Clearing the flag here stops a
        // repeated event from starting a second wait.
        if (freeSpinsIsEnabled && SlotGame.current.free_spins == 0)
        {
            freeSpinsIsEnabled = false;
            StartCoroutine(WaitAndFinishFreeSpins());
            return;
        }
    }

    IEnumerator WaitAndFinishFreeSpins()
    {
        yield return new WaitForSeconds(1f);
        OnFreeSpinsFinish();
    }

    public void OnFreeSpinsFinish()
    {
        if (Game.debug)
        {
            Debug.LogWarning("####### OnFreeSpinsFinish");
        }
        spin_counter = 0;
        freeSpinsIsEnabled = false;
		bottomPanel.localPosition = new Vector3(0, -500, 0);
        if (multiPanel != null)
        {
			multiPanel.localPosition = new Vector3(0, 470, 0);
        }
        spinRem = -1;
        labelSpinCur.text = "0";
    }
}
