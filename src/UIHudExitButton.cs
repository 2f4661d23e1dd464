/*
 * A HUD button whose role, exit or lobby, is fixed in the inspector. Awake picks the matching
 * sprite pair from that role and joins the global lock and unlock events. Only the lobby role does
 * anything when clicked.
 */
using UnityEngine;

public class UIHudExitButton : SpriteButtonControl
{
    public enum EExitLobbyButton
    {
        exit,
        lobby
    }

    [Space(10)]
    public Sprite normExit;
    public Sprite presExit;
    [Space(10)]
    public Sprite normLobby;
    public Sprite presLobby;
    [Space(10)]
    public EExitLobbyButton currentState;

    void Awake()
    {
        // currentState is read only here, so changing it later does not swap the sprites.
        normalSprite = (currentState == EExitLobbyButton.exit) ? normExit : normLobby;
        pressedSprite = (currentState == EExitLobbyButton.exit) ? presExit : presLobby;
        SetButtonState(EButtonState.normal);

        EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, LockButton);
        EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, LockButton);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
    }

    public override void OnButtonClick()
    {
        if (currentState == EExitLobbyButton.lobby)
        {
            // Starts the transition, loads the lobby, then frees assets no longer referenced; in
            // the exit role a click does nothing.
            Transition.Set(true);
            Game.LoadLobby();
            Resources.UnloadUnusedAssets();
        }
    }
}
