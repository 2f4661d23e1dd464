/*
 * Runs the daily wheel screen from two static fields, win_id and prizes, which must be filled
 * before this scene loads. Start locks the slot buttons, looks up the winning prize and writes
 * each prize amount onto its wheel label. Spin tweens the wheel to the winning angle, and
 * OnWheelFinish then slides in the win window. Collect posts to the server, applies the returned
 * player data and slides the window out, and OnCollectEnd then loads the lobby.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusScreen : MonoBehaviour
{
    public static int win_id = 2;

    public UIFlareController flareController;
    public UILabel[] labelPrizes;

    public Transform wheelTransform;

    public UILabel labelWin;
    public Transform winWindow;

    public static Dictionary<int, WheelPrize> prizes;

    private WheelPrize prize;
    public AudioClip rotationAudioClip;
    public AudioClip stopAudioClip;
    public AudioClip collectBonusClip;

    private void Start()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons);

        // With no prize table the screen stays as it is, and the labels and prize are never set.
        if (prizes == null)
            return;

        // Throws KeyNotFoundException if win_id is not a key in prizes.
        prize = prizes[win_id];

        // Label index i shows the prize whose id is i + 1, so label 0 shows prize 1; ids with no
        // entry leave their label unchanged.
        for (int i = 0; i < labelPrizes.Length; i++)
        {
            if (prizes.ContainsKey(i + 1))
            {
                labelPrizes[i].text = prizes[i + 1].count.ToString();
            }
        }

        Transition.Set(false);
    }

    public void Spin()
    {
        // Each segment is 36 degrees, and the extra 20 segments add two full turns. For win_id 2
        // this gives (11 - 2 + 20) * 36 = 1044 degrees, which is 720 plus 324.
        float to = ((11 - win_id + 20) * 36);

        TweenRotation tr = TweenRotation.Begin(wheelTransform.gameObject, 3, new Quaternion() { eulerAngles = new Vector3(0, 0, to) });
        // Sets the z of the tween's target angle directly, so the wheel turns through the full
        // 1044-degree range instead of taking the shortest path to the same orientation.
        tr.to.z = to;
        tr.method = UITweener.Method.EaseOut;
        tr.onFinishAction = OnWheelFinish;

        flareController.SpinMode();

        SoundFX f   = SoundFX.PlaySound(rotationAudioClip, false, true);
        if (f)
            f.volume = 1.5f;
    }

    private void OnWheelFinish()
    {
        flareController.WinMode();
        labelWin.text = prize.count.ToString();
        TweenPosition.Begin(winWindow.gameObject, .6f, new Vector3(0, -266, 0));

        SoundFX f = SoundFX.PlaySound(stopAudioClip, false, true);
        if (f)
            f.volume = 1.5f;
    }

    public void Collect()
    {
        SoundFX.PlaySound(collectBonusClip, false, true);

        // The window only leaves, and the lobby only loads, when the request succeeds. On failure
        // the screen stays open.
        GameServer.current.Request("bonus/daily_collect", "POST", delegate(RequestData result)
        {
            if (result.isSuccess)
            {
                if (result.Result.fields.ContainsKey("player"))
                {
                    Player.UpdatePlayer(result.Result.ToJSON("player"));
                }

                TweenPosition tp = TweenPosition.Begin(winWindow.gameObject, .6f, new Vector3(0, -520, 0));
                tp.onFinishAction = OnCollectEnd;
            }
        }
        );
    }

    private void OnCollectEnd()
    {
        Transition.Set(true);
        Game.LoadLobby();
    }
}
