/*
 * Starts the wheel spin, then switches itself to disabled.
 */
using UnityEngine;

public class UIDailyBonusSpinButton : SpriteButtonControl
{
    public DailyBonusScreen bonusScreen;

    public override void OnButtonClick()
    {
        bonusScreen.Spin();
        SetButtonState(EButtonState.disabled);
    }
}
