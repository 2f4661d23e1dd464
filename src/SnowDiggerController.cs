/*
 * Animates one digger moving right across a hole. StartDig starts a timed move and a frame
 * animation. Update stretches the hole to follow the digger. OnFinish reveals a crystal with this
 * digger's free-spin count and reports to SnowBonusGameController.current.
 */
using UnityEngine;

public class SnowDiggerController : MonoBehaviour
{
    public UISprite diggerSprite;
    public UISprite holeSprite;
    public UISprite crystalSprite;
    [Space(5)]
    public BoxCollider _collider;

    private bool started;

    public int freeSpinsCount;
    
    private void Start()
    {

    }

    private void Update()
    {
        if (started)
        {
            // The hole's width is the digger's x plus 178, with the height fixed at 158. For
            // example, a digger at x 500 gives a width of 678.
            holeSprite.SetDimensions((int)diggerSprite.transform.localPosition.x + 178, 158);
        }
    }

    public void StartDig(float speed_coeff)
    {
        started = true;
        // Higher counts finish sooner. With a factor of 4 and a count of 2, the move takes 2
        // seconds.
        float time = speed_coeff / freeSpinsCount;
        TweenPosition.Begin(
            diggerSprite.gameObject, 
            time, 
            new Vector3(960, 0)).onFinishAction = OnFinish;


        // Cycles the sprites named with the "mg_dwarf_" prefix at 8 frames per second while
        // moving. OnFinish removes this component.
        UISpriteAnimation animation = diggerSprite.gameObject.AddComponent <UISpriteAnimation>();
        animation.framesPerSecond = 8;
        animation.namePrefix = "mg_dwarf_";
    }

    private void OnFinish()
    {
        started = false;
        // The animation is removed immediately so that setting the static frame on the next line
        // is not overwritten.
        DestroyImmediate(diggerSprite.GetComponent<UISpriteAnimation>());

        diggerSprite.spriteName = "mg_dwarf_01";

        TweenWidth.Begin(holeSprite, .5f, 1190);

        crystalSprite.transform.localScale = Vector3.one * 1.3f;
        TweenScale.Begin(
            crystalSprite.gameObject,
            1f,
            Vector3.one).method = UITweener.Method.BounceIn;

        UILabel lab = NGUITools.AddChild<UILabel>(crystalSprite.gameObject);
        lab.SetDimensions(300, 90);
        lab.trueTypeFont = SnowBonusGameController.current.winLabelsFont;
        lab.fontSize = 90;
        lab.depth = 3;
        lab.text = freeSpinsCount.ToString();
        // The label grows from 0.01 scale to full while it bounces to (-400, -8) beside the
        // crystal.
        lab.transform.localScale = Vector3.one * .01f;

        TweenScale.Begin(
            lab.gameObject,
            1f,
            Vector3.one);

        TweenPosition.Begin(
            lab.gameObject,
            1f,
            new Vector3(-400, -8)).method = UITweener.Method.BounceIn;

        SnowBonusGameController.current.OnDiggerFinished(this);

    }

    /// <summary>
    /// Called by NGUI when this object is clicked, and forwarded to the controller.
    /// </summary>
    private void OnClick()
    {
        SnowBonusGameController.current.OnDiggerClick(this);
    }
}
