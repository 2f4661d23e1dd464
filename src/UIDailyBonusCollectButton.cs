/*
 * Disables itself, then hands the collect off to DailyBonusScreen.Collect.
 */
using UnityEngine;

public class UIDailyBonusCollectButton : SpriteButtonControl
{
    public DailyBonusScreen bonusScreen;

    public override void OnButtonClick()
    {
        SetButtonState(EButtonState.disabled);
        bonusScreen.Collect();
    }
}
