/*
 * Runs an asteroid shooting pick game. Taps on the background turn the ship toward the touch, and
 * Update eases the rotation every frame. The first asteroid click records its index, aims the ship
 * and, after half a second, flies the shot into that asteroid. BadaBoom then plays the explosion,
 * shows the won count, then the other asteroids' counts, and finally the finish window.
 * OnClickFinishBonusGame reports the choice and destroys the dialog, which makes OnDestroy request
 * the next spin.
 */
using UnityEngine;
using System.Collections;
using System;

public class SpaceBonusGameController : UIDialogBase
{

    public UIPanel StartWindow;
    public UIPanel FinishWindow;
    public UILabel labelWin;
    public Font winLabelsFont;
    public GameObject spaceShip;
    public GameObject shot;
    /// <summary>
    /// Each asteroid's index in this array selects its entry in free_spins_count.
    /// </summary>
    public GameObject[] asteroids = new GameObject[0];

    private GameObject target;
    private int selected_id;
    /// <summary>
    /// These defaults are replaced by InitBonusGame, and the array needs at least as many entries
    /// as asteroids.
    /// </summary>
    private int[] free_spins_count = new int[]{
        1, 2, 3, 4, 5
    };

    private Vector3 shipDirection = Vector3.zero;
    /// <summary>
    /// Becomes false on the first asteroid click and is never set back, so only one asteroid can be
    /// shot and aiming stops after that.
    /// </summary>
    private bool canShot = true;

    private void Awake()
    {

        TweenAlpha.Begin(StartWindow.gameObject, .8f, 1);
    }

    private void Start()
    {
        FinishWindow.alpha = 1;
        FinishWindow.gameObject.SetActive(false);

        // Gives the ship an initial heading before any touch.
        RotateTo(new Vector3(0, .3f, 0));

    }

    public void OnClickStartGame()
    {
        TweenAlpha.Begin(StartWindow.gameObject, .5f, 0);
        Destroy(StartWindow.gameObject, .6f);
    }

    public void InitBonusGame(JSON json)
    {
        free_spins_count = json.ToArray<int>("array");
    }

    public void OnClick()
    {
        if (!canShot)
            return;

        Vector3 pos = UICamera.currentTouch.pos;
        RotateTo(UICamera.currentCamera.ScreenToWorldPoint(pos));
    }

    /// <summary>
    /// Stores a vector from the ship to the given point, not the point itself.
    /// </summary>
    private void RotateTo(Vector3 dir)
    {
        shipDirection = (dir - spaceShip.transform.position);
    }

    private void Update()
    {
        // Blends a fraction of the way toward the target each frame, at 20 times the frame time,
        // so the turn slows as it nears its heading.
        spaceShip.transform.rotation = Quaternion.Slerp(
            spaceShip.transform.rotation,
            Quaternion.LookRotation(shipDirection, Vector3.right),
            20 * Time.deltaTime
            );
    }

    public void OnAsteroidClick(GameObject sender)
    {
        if (!canShot)
            return;

        canShot = false;

        selected_id = Array.IndexOf(asteroids, sender);

        target = sender;
        RotateTo(sender.transform.position);

        StartCoroutine(WaitAndShot()); 
    }

    private IEnumerator WaitAndShot()
    {
        yield return new WaitForSeconds(.5f);
        ShotTo();
    }

    private void ShotTo()
    {
        // Once the shot is a child of the asteroid, a local target of zero is the asteroid's own
        // position.
        shot.transform.parent = target.transform;
        TweenPosition.Begin(shot.gameObject, .5f, Vector3.zero).onFinishAction = OnShotEnd;

    }

    private void OnShotEnd()
    {
        // The shot object is gone after this, so ShotTo cannot run a second time.
        Destroy(shot.gameObject);
        StartCoroutine(BadaBoom());
    }

    /// <summary>
    /// Timeline: a 0.2 second first blast, the asteroid hidden, three more frames 0.1, 0.1 and 0.3
    /// seconds apart, the winning label, 0.5 seconds, the remaining labels, and then the finish
    /// window after 2 more seconds.
    /// </summary>
    private IEnumerator BadaBoom()
    {
        UISprite asteroid = target.GetComponent<UISprite>();

        UISprite boomSprite1 = CreateBoomSprite(asteroid, "mg_bam_01", Vector3.one * .5f, .3f);
        TweenScale.Begin(boomSprite1.gameObject, .2f, Vector3.one * 2);

        yield return new WaitForSeconds(.2f);
        // Zero size hides the asteroid sprite, while the explosion sprites added as its children
        // stay visible.
        asteroid.SetDimensions(0, 0);
        
        CreateBoomSprite(asteroid, "mg_bam_02", Vector3.one * 2, .2f);
        yield return new WaitForSeconds(.1f);
        CreateBoomSprite(asteroid, "mg_bam_03", Vector3.one * 2, .2f);
        yield return new WaitForSeconds(.1f);
        CreateBoomSprite(asteroid, "mg_bam_04", Vector3.one * 2, .2f);
        yield return new WaitForSeconds(.3f);

        ShowFreeSpinsCount(target, free_spins_count[selected_id], true);

        yield return new WaitForSeconds(.5f);

        for (int i = 0; i < asteroids.Length; i++)
        {
            if (i == selected_id)
                continue;

            ShowFreeSpinsCount(asteroids[i], free_spins_count[i]);
        }

        StartCoroutine(WaitAndShowFinishWindow());
    }

    /// <summary>
    /// Adds a child sprite drawn one depth above its parent from the same atlas. It fades to
    /// transparent over time but is not removed.
    /// </summary>
    private UISprite CreateBoomSprite(UISprite parent, string sprName, Vector3 scale, float time)
    {
        UISprite s = NGUITools.AddChild<UISprite>(parent.gameObject);
        s.depth = parent.depth + 1;
        s.atlas = parent.atlas;
        s.spriteName = sprName;
        s.transform.localScale = scale;
        TweenAlpha.Begin(s.gameObject, time, 0);

        return s;
    }

    /// <summary>
    /// Adds a count label to the object. The winner's label is larger and green, the others are
    /// white, and each fades in from transparent over 0.3 seconds.
    /// </summary>
    private void ShowFreeSpinsCount(GameObject go, int free_count, bool is_win = false)
    {
        UILabel l = NGUITools.AddWidget<UILabel>(go);
        l.trueTypeFont = winLabelsFont;
        l.text = free_count.ToString();
        l.fontSize = is_win ? 100 : 80;
        l.SetDimensions(200, 100);
        l.color = is_win ? Color.green : Color.white;
        l.effectStyle = UILabel.Effect.Shadow;
        l.effectDistance = new Vector2(3, 3);
        l.alpha = 0;


        TweenAlpha.Begin(l.gameObject, .3f, 1);
    }

    private IEnumerator WaitAndShowFinishWindow()
    {
        yield return new WaitForSeconds(2);

        // Only the first "&value" is replaced, so the label is filled once.
        labelWin.text = labelWin.text.Replace("&value", free_spins_count[selected_id].ToString());
        FinishWindow.gameObject.SetActive(true);
        TweenAlpha.Begin(FinishWindow.gameObject, .5f, 1);
    }


    public void OnClickFinishBonusGame()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventFinishBonusGame, new MessageFinishBonusGame(selected_id));
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume);
        EventAggregator.ClearQueue();

        TweenAlpha.Begin(FinishWindow.gameObject, .5f, 0);
        Destroy(FinishWindow.gameObject, .6f);

        TweenAlpha.Begin(gameObject, .5f, 0).delay = .5f;
        Destroy(gameObject, 1);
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

    /// <summary>
    /// Left empty so the back action does nothing while the game is open.
    /// </summary>
    public override void OnBackClick()
    {
    }
}
