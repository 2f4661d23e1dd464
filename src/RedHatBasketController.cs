/*
 * Shows one basket in the red hat pick game. Clicks are forwarded to RedHatBousGame.instance, and
 * AnimateWin later fades out the wrap texture and shows the basket's coin count.
 */
using UnityEngine;

public class RedHatBasketController : MonoBehaviour
{
    public BoxCollider _collider;
    public UITexture wraptexture;
    public UITexture prizetexture;

    private int coins_count;

    void Start()
    {

    }

    /// <summary>
    /// Stores the amount this basket reveals and keeps it unclickable until the game unlocks it.
    /// </summary>
    public void Init(int count)
    {
        coins_count = count;
        LockBasket(true);
    }

    public void OnBasketClick()
    {
        RedHatBousGame.instance.OnClickBasket(this);
    }

    public void LockBasket(bool _lock)
    {
        // Clicks are blocked by disabling the collider, not by hiding the basket.
        _collider.enabled = !_lock;
    }

    public void AnimateWin(bool win)
    {

        TweenAlpha.Begin(wraptexture.gameObject, .5f, 0);

        StartWinLabel(win);

    }

    private void StartWinLabel(bool win)
    {
        // The chosen basket gets a larger green label, and the others get a smaller white one.
        int h = win ? 120 : 100;
        UILabel l = NGUITools.AddChild<UILabel>(gameObject);
        l.transform.localPosition = new Vector3(0, 0,-1);
        l.text = coins_count.ToString();
        l.trueTypeFont = RedHatBousGame.instance.font;
        l.fontSize = h;
        l.color = win? Color.green : Color.white;
        // The label starts one unit tall and the height tween grows it to h, so the number expands
        // into view.
        l.SetDimensions(400, 1);
        l.effectStyle = UILabel.Effect.Shadow;
        l.alpha = 1;

        TweenHeight.Begin(
            l, 1f, 
            h
            );
    }
}
