/*
 * Drives the lobby's daily bonus meter. Start, and every player reinit, clears the segments, asks
 * the server for "bonus/info" and ticks the timer label every half second. A collect event posts
 * "bonus/collect" and sprays coins. Both server replies go through ParseRequest, which restarts
 * TimerDailyBonus, lights the collected segments, updates the player and toggles the timer label.
 * When the server flags the daily wheel, AnimateAndShowWheel fades the segments out, fetches the
 * wheel, stores its prizes in DailyBonusScreen's statics and loads the wheel scene.
 */
using UnityEngine;
using System.Collections;

public class UIDailyBonusControl : MonoBehaviour
{
    public SpriteRenderer[] bonusSegments;
    public UILabel labelTimer;
    public ParticleEmitter emitter;
    public AudioClip bonus_coins_clip;

    private int collected_times;

    private void Awake()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventBonusCollect, OnCollectBonus);
        EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarded);
        EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
        EventAggregator.AddListener(ESlotEvent.SlotEventPlayerReinited, Restart);

        // This changes the shared material's shader, so every renderer using that material changes
        // too.
        emitter.renderer.sharedMaterial.shader = Shader.Find("Unlit/Transparent Cutout");

    }

    private void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusCollect, OnCollectBonus);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarded);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventPlayerReinited, Restart);
    }

    private void OnBonusTimerStarded(EventMessage mes)
    {
        labelTimer.gameObject.SetActive(true);
    }

    private void OnBonusTimerFinished(EventMessage mes)
    {
        labelTimer.gameObject.SetActive(false);
    }

    private void Restart(EventMessage mes)
    {
        // Reruns the whole Start sequence, including another server request and another timer
        // coroutine.
        Start();
    }

    private void Start()
    {
        ResetSegments();

        GameServer.current.Request("bonus/info", "POST", delegate(RequestData result)
        {
            if (result.isSuccess)
            {
                ParseRequest(result.Result);
            }
        });

        StartCoroutine(TikBonusTimer());

    }

    private IEnumerator TikBonusTimer()
    {
        // Unity objects convert to false once destroyed, so the loop ends with this object.
        while (gameObject)
        {
            labelTimer.text = TimerDailyBonus.GetTimerStr();
            yield return new WaitForSeconds(.5f);
        }
    }

    private void OnCollectBonus(EventMessage mess)
    {
        GameServer.current.Request("bonus/collect", "POST", delegate(RequestData result)
        {
            if (result.isSuccess)
            {
                ParseRequest(result.Result);
                StartCoroutine(EmittCoins());
            }
        });
    }

    private void ParseRequest(JSON json)
    {
        JSON bonusJson = json.ToJSON("bonus");
        // The timer is restarted from the server's "next_bonus_time" on every reply.
        TimerDailyBonus.StartTimer(bonusJson.ToInt("next_bonus_time"));

        SetCollectedTimes(bonusJson.ToInt("collected_times"));
        ShowDeylyBonus(bonusJson.ToBoolean("show_daily_bonus"));

        if (json.fields.ContainsKey("player"))
        {
            Player.UpdatePlayer(json.ToJSON("player"));
        }

        // The timer label follows TimerDailyBonus.current, which is checked after StartTimer runs.
        if (TimerDailyBonus.current == null)
            OnBonusTimerFinished(null);
        else
            OnBonusTimerStarded(null);
    }

    private void SetCollectedTimes(int times)
    {
        // Going from 4 collected back to 0 means a full cycle just finished, so all five segments
        // light up instead of none. For example, a previous value of 4 and a new value of 0 gives
        // 5, and segments 0 to 4 fade in. Otherwise, the first `times` segments light up.
        float cur_anim_times = collected_times == 4 && times == 0 ? 5 : times;

        collected_times = times;

        for (int i = 0; i < bonusSegments.Length; i++)
        {
            // Segments are only faded in here, and ones already lit stay lit.
            if (i < cur_anim_times)
            {
                TweenAlphaSprite.Begin(bonusSegments[i].gameObject, .5f, 1);
            }
        }
    }

    private void ShowDeylyBonus(bool show)
    {
        if (show)
            StartCoroutine(AnimateAndShowWheel());
    }

    private IEnumerator AnimateAndShowWheel()
    {
        yield return new WaitForSeconds(.5f);

        for (int i = 0; i < bonusSegments.Length; i++)
        {
            TweenAlphaSprite ta = TweenAlphaSprite.Begin(bonusSegments[i].gameObject, .6f, 0);
            // Later segments get shorter delays, so the fade runs from last to first. With five
            // segments, index 4 waits 0.2 seconds and index 0 waits 1.0 second.
            ta.delay = (.2f) * (bonusSegments.Length - i);
        }

        // Gives the segment fades time to run before the wheel is requested.
        yield return new WaitForSeconds(1.5f);

        if (Game.debug)
        {
            Debug.LogWarning("AnimateAndShowWheel");
        }
        GameServer.current.Request("bonus/daily", "POST", OnGetDailyWheel);

        yield return 0;
    }

    private void OnGetDailyWheel(RequestData result)
    {
        if (result.isSuccess)
        {
            JSON dailyBonusJson = result.Result.ToJSON("daily_bonus");
            JSON[] values = dailyBonusJson.ToArray<JSON>("values");
            int win_id = dailyBonusJson.ToInt("win_id");

            System.Collections.Generic.Dictionary<int, WheelPrize> dic_prizes = new System.Collections.Generic.Dictionary<int, WheelPrize>();
            for (int i = 0; i < values.Length; i++)
            {
                WheelPrize p = new WheelPrize(values[i]);
                // Prizes are keyed by their own id, and Add throws on a duplicate id.
                dic_prizes.Add(p.id, p);
            }

            // DailyBonusScreen.Start reads both statics, so they must be set before LoadWheel.
            // win_id must also be one of the prize ids.
            DailyBonusScreen.win_id = win_id;
            DailyBonusScreen.prizes = dic_prizes;

            Game.LoadWheel();
        }
    }

    private void ResetSegments()
    {
        for (int i = 0; i < bonusSegments.Length; i++)
        {
            bonusSegments[i].color = new Color(1, 1, 1, 0);
        }
    }

    private IEnumerator EmittCoins()
    {
        SoundFX.PlaySound(bonus_coins_clip, false, true);

        // Emits coins for half a second.
        emitter.emit = true;
        yield return new WaitForSeconds(.5f);
        emitter.emit = false;

        yield return 0;
    }
}
