/*
 * Runs a race bonus round in which each index ties a runner, a chest and a value label to one
 * entry of the value array that InitBonusGame supplies. Clicking a runner records its index and
 * disables every runner's collider, then a 3-2-1-GO countdown plays. After the countdown all
 * runners tween right, with travel times inversely proportional to their values. Each arrival
 * opens its chest and reveals its label. Six seconds after the start the finish window shows the
 * picked lane's value, and FinishRace reports the pick and removes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CleopatraBonusGameController : UIDialogBase
{
    public Font font;
    public Sprite chestOpenedSprite;
    public UIPanel startWindow;
    public UIPanel finishWindow;
    public UILabel winLabel;

    public List<Transform> mummys;
    public List<SpriteRenderer> chests;
    public List<UILabel> winLabels;

    /// <summary>
    /// Default values shown until InitBonusGame replaces them; entry i belongs to mummys[i],
    /// chests[i] and winLabels[i].
    /// </summary>
    private int[] free_spins_count = new int[] { 1, 2, 3, 4, 5 };


    /// <summary>
    /// Stays -1 until OnMummyClick stores the picked runner's position in mummys; WaitAndFinish and
    /// FinishRace read it.
    /// </summary>
    private int selected_id = -1;
    private float speed_coeff = 0.5f;

    public void InitBonusGame(JSON json)
    {
        // Every label reads the entry at its own index, so the array needs at least as many
        // entries as winLabels.
        free_spins_count = json.ToArray<int>("array");
        
        // Seeded with the first entry and lowered inside the loop, so it ends as the minimum of
        // the entries that have labels.
        int smallest = free_spins_count[0]; 
        foreach (UILabel l in winLabels)
        {
            int count = free_spins_count[winLabels.IndexOf(l)];

            l.text = count.ToString();
            // A height of 1 keeps the value nearly hidden until OnMummyFinishRun tweens the height
            // to 80.
            l.SetDimensions(160, 1);
			
			if(smallest > count) smallest = count;
        }
		// The travel time below is speed_coeff / value. With values 1..5, smallest is 1, so the
		// coefficient is 4 and the times run from 4 s down to 0.8 s; the lane with the largest
		// value finishes first.
		speed_coeff = smallest * 4;
    }

    private void Awake()
    {
        // The dialog starts almost transparent and fades to full opacity over 0.8 s.
        GetComponent<UIPanel>().alpha = 0.1f;
        TweenAlpha.Begin(this.gameObject, 0.8f, 1f);
    }

    private void Start()
    {
        // The finish window is later shown only by reactivating it, so its alpha must already be 1
        // here.
        finishWindow.alpha = 1f;
        finishWindow.gameObject.SetActive(false);

        foreach (Transform m in mummys)
            m.GetComponent<Animator>().Play("idle");

        foreach (UILabel l in winLabels)
        {
            // Writes the labels again from whatever array is current, so the defaults 1 to 5
            // appear if InitBonusGame has not run.
            l.text = free_spins_count[winLabels.IndexOf(l)].ToString();
            l.SetDimensions(160, 1);
        }
    }

    public void StartRace()
    {
        TweenAlpha.Begin(startWindow.gameObject, 0.5f, 0);
        // Destroy is delayed 0.6 s so the 0.5 s fade can finish first.
        Destroy(startWindow.gameObject, 0.6f);
    }

    public void FinishRace()
    {
        
         
        // Reports the picked lane index, then resumes and clears the event queue.
        EventAggregator.CallEvent(ESlotEvent.SlotEventFinishBonusGame, new MessageFinishBonusGame(selected_id));
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
		EventAggregator.ClearQueue();
		TweenAlpha.Begin(finishWindow.gameObject, 0.5f, 0);
        Destroy(finishWindow.gameObject, 0.6f);
        // The dialog's own fade is delayed 0.5 s, so it runs from 0.5 s to 1 s, just as the
        // destroy at 1 s fires.
        TweenAlpha ta = TweenAlpha.Begin(this.gameObject, 0.5f, 0f);
        ta.delay = 0.5f;
        Destroy(this.gameObject, 1f);
		
    }

    private void OnDestroy()
    {
        // Leaving the round fires these four slot events, whichever path destroyed the dialog.
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockSpinButton, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSpin, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
    }
    
    public void OnMummyClick(Transform sender)
    {
        ((SpriteRenderer) sender.renderer).color = Color.yellow;
        // IndexOf finds the clicked runner's lane. Disabling all colliders afterwards allows only
        // one pick.
        selected_id = mummys.IndexOf(sender);
        foreach (Transform m in mummys)
        {
            m.collider.enabled = false;
        }
        StartCoroutine(WaitAndStart());
    }
    
    private IEnumerator WaitAndStart()
    {
        int size = 200;
        // Four passes give "3", "2", "1" and "GO!". Each label lives 1.4 s while a new one appears
        // every 0.6 s, so they overlap. The race starts 2.4 s after the click.
        for (int i = 3; i >= 0; i--)
        {
            UILabel l = NGUITools.AddChild<UILabel>(gameObject);
            l.transform.localPosition = new Vector3(0, 0, -1);
			l.text = i > 0 ? i.ToString() : "GO!";
            l.trueTypeFont = font;
            l.fontSize = size;
            l.SetDimensions(400, 50);
            l.effectStyle = UILabel.Effect.Shadow;
            l.alpha = 1f;
            
            
            // The label is created 50 high and grows to the font size of 200 over 1 s as it fades
            // out.
            TweenHeight.Begin(l, 1, size);
            TweenAlpha.Begin(l.gameObject, 1.4f, 0).method = UITweener.Method.EaseIn;
            
            Destroy(l.gameObject, 1.4f);
   
            yield return new WaitForSeconds(0.6f);
        }
        StartRunning();
        StartCoroutine(WaitAndFinish());
    }

    private IEnumerator WaitAndFinish()
    {
        // The wait counts from the race start. With positive values the slowest lane takes
        // smallest*4/smallest = 4 s, so every runner arrives before the window opens.
        yield return new WaitForSeconds(6f);
		
		// Replacing the placeholder consumes it, so later calls would leave the text unchanged.
		winLabel.text = winLabel.text.Replace("&value", free_spins_count[selected_id].ToString());
		
        finishWindow.gameObject.SetActive(true);
    }

    private void StartRunning()
    {
        foreach (Transform m in mummys)
        {
            m.collider.enabled = false;
            m.GetComponent<Animator>().Play("zombie_walk");
            Vector3 rp = m.localPosition;
            // Only x changes, so each runner keeps its own row.
            rp.x = 900;
			int id = mummys.IndexOf(m);
			// For example, values {2,3,6} give a coefficient of 8 and times of 4 s, 2.67 s and
			// 1.33 s.
			float time =  speed_coeff  / free_spins_count[id];
            TweenPosition rt = TweenPosition.Begin(m.gameObject, time, rp);
            // The tween calls OnMummyFinishRun by name when it finishes, passing this runner's
            // transform as the argument.
            EventDelegate del = new EventDelegate();
            del.target = this;
            del.methodName = "OnMummyFinishRun";
            EventDelegate.Parameter p = new EventDelegate.Parameter();
            p.obj = m;
            p.field = "Transform";
            del.parameters = new[] { p };
            rt.AddOnFinished(del);
        }
    }

    /// <summary>
    /// Looks up the lane by the runner's position, opens its chest and widens its label to 120. It
    /// then tweens the label's height to 80 and its position to (134, -26), keeping z. The picked
    /// lane is coloured green.
    /// </summary>
    public void OnMummyFinishRun(Transform mummy)
    {
        
        mummy.GetComponent<Animator>().Play("idle");
        int id = mummys.IndexOf(mummy);
        chests[id].sprite = chestOpenedSprite;
		
		winLabels[id].SetDimensions(120, 20);
        TweenHeight.Begin(winLabels[id], 0.6f, 80);
        
        Vector3 slp = winLabels[id].transform.localPosition;
        slp.x = 134;
        slp.y = -26;
		
        if (id == selected_id)
            winLabels[id].color = Color.green;

        TweenPosition.Begin(winLabels[id].gameObject, 0.6f, slp);
    }

    /// <summary>
    /// Game.Update passes Escape to a dialog's OnBackClick and returns, so the empty body keeps
    /// Escape from closing this round.
    /// </summary>
    public override void OnBackClick()
    {
    }
}
