/*
 * Drives a group of tab buttons where at most one non-disabled tab is pressed at a time. Each tab
 * sets its own start state in Start. A click on a normal tab presses it and then runs its optional
 * onClickDelegate.
 */
using UnityEngine;

/// <summary>
/// Tab in a group: clicking a normal tab resets every tab under tabsGroup that is not disabled to
/// normal, then marks this one pressed.
/// </summary>
public class UIFBTabButton : MonoBehaviour
{
    public Color normalColor;
    public int normalDepth;
    public Color selectedColor;
    public int selectedDepth;
    public Color disableColor;
    public int disableDepth;
    public Transform tabsGroup;
  
    private EButtonState buttonState;
    public EButtonState buttonStartState;

    public EventDelegate onClickDelegate;

    void Start()
    {
        SetState(buttonStartState);
    }

    void OnClick()
    {
        // Only a normal tab reacts, so clicking a tab that is already pressed or disabled does
        // nothing and its delegate does not run.
        if (buttonState == EButtonState.normal)
        {

            // tabsGroup must be assigned. GetComponentsInChildren skips inactive objects by
            // default, so hidden tabs keep their state.
            UIFBTabButton[] allButtons = tabsGroup.GetComponentsInChildren<UIFBTabButton>();

            for (int i = 0; i < allButtons.Length; i++)
            {
                if (allButtons[i].buttonState != EButtonState.disabled)
                    allButtons[i].SetState(EButtonState.normal);
            }

            // This tab was reset to normal by the loop above, and is pressed only now.
            SetState(EButtonState.pressed);

            if (onClickDelegate != null)
            {
                onClickDelegate.Execute();
            }
        }
    }


    /// <summary>
    /// Needs a UISprite on the same object. The state is stored even when no case matches, in which
    /// case the sprite stays as it was.
    /// </summary>
    void SetState(EButtonState state)
    {
        buttonState = state;
        switch (state)
        {
            case EButtonState.normal:
                GetComponent<UISprite>().color = normalColor;
                GetComponent<UISprite>().depth = normalDepth;
                break;

            case EButtonState.pressed:
                GetComponent<UISprite>().color = selectedColor;
                GetComponent<UISprite>().depth = selectedDepth;
                break;

            case EButtonState.disabled:
                GetComponent<UISprite>().color = disableColor;
                GetComponent<UISprite>().depth = disableDepth;
                break;
        }
    }

}
