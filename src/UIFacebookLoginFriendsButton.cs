/*
 * A single button that acts as a Facebook login button when logged out and as a friends button
 * when logged in. CheckState swaps the normal and pressed sprite pair and records which role is
 * active. It runs at Start and on every login or logout event. A click re-checks the state and
 * then raises the event for the current role.
 */
using UnityEngine;

public class UIFacebookLoginFriendsButton : SpriteButtonControl
{
    [Space(10)]
    public Sprite normLogin;
    public Sprite presLogin;

    [Space(10)]
    public Sprite normFriends;
    public Sprite presFriends;

    private EFBButtonState fbButtonState;

    void Start()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventFBLoggedIn, CheckState);
        EventAggregator.AddListener(ESlotEvent.SlotEventFBLoggedOut, CheckState);

        // The event handlers take a message, but CheckState ignores it, so null is passed here.
        CheckState(null);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFBLoggedIn, CheckState);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFBLoggedOut, CheckState);
    }

    void CheckState(EventMessage mes)
    {
        if (FB.IsLoggedIn)
        {
            normalSprite = normFriends;
            pressedSprite = presFriends;
            fbButtonState = EFBButtonState.friends;
            // Reapplying the normal state shows the freshly swapped sprite at once.
            SetButtonState(EButtonState.normal);
        }
        else
        {
            normalSprite = normLogin;
            pressedSprite = presLogin;
            fbButtonState = EFBButtonState.login;
            SetButtonState(EButtonState.normal);
        }
    }

    public override void OnButtonClick()
    {
        // Re-reads FB.IsLoggedIn so the event fired matches the real login state, even if a login
        // event was missed.
        CheckState(null);

        if (fbButtonState == EFBButtonState.login)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventFBButtonLoginClick, null);
        }
        else
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventFBButtonFriendsClick, null);
        }
    }
}
