/*
 * Shows each win combination's amount as a large label while the queue plays it, and removes it
 * when win animations are skipped. Only one label exists at a time.
 */
using UnityEngine;

public class UIWinSumAnimation : MonoBehaviour
{
    public Font font;

    public UILabel currentLabel;

    void Awake()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, AnimateSum);
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, SkipAnimation);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, AnimateSum);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, SkipAnimation);
    }

    void SkipAnimation(EventMessage mes)
    {
        if(currentLabel != null)
        {
            Object.DestroyImmediate(currentLabel.gameObject);
        }
    }

    void AnimateSum(EventMessage mes)
    {
        MessageWinCombination cmb = (MessageWinCombination)mes;
        // Removes any previous label first, so even a zero-sum combination clears the last amount.
        SkipAnimation(null);

        if(cmb.combination.win_sum == 0)
        {
            return;
        }

        currentLabel = NGUITools.AddChild<UILabel>(this.gameObject);
        currentLabel.trueTypeFont = font;
        currentLabel.depth = 10;
        currentLabel.fontSize = 160;
        currentLabel.applyGradient = false;
        currentLabel.effectStyle = UILabel.Effect.Outline;
        currentLabel.effectColor = Color.black;
        currentLabel.effectDistance = new Vector2(4, 4);
        currentLabel.SetDimensions(500, 0);

        // The multiplier prefix appears only above 1, for example multiplier 3 and win 50 read "3
        // x 50".
        currentLabel.text = (cmb.combination.multiplier > 1 ? cmb.combination.multiplier + " x " : string.Empty) + cmb.combination.win_sum.ToString();
        currentLabel.color = cmb.combination.color;
        currentLabel.transform.localPosition = new Vector3(0, 0, -10);

        // Grows to height 160 over the combination's playingTime.
        TweenHeight.Begin(currentLabel, cmb.playingTime, 160).method = UITweener.Method.BounceIn;
    }
    
}
