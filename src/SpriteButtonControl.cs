/*
 * Sprite button whose EButtonState picks a sprite, a tint and whether the BoxCollider takes input.
 * A click fires only when OnPress(true) is followed by OnPress(false) with no disable or
 * ResetPressed in between. Subclasses react through OnButtonClick. LockButton and UnlockButton
 * take an EventMessage so they can be registered directly as aggregator listeners.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider), typeof(SpriteRenderer))]
public class SpriteButtonControl : MonoBehaviour {
	
	public Sprite normalSprite;
	public Sprite pressedSprite;
	public Sprite disableSprite;

	public Color normalColor = Color.white;
	public Color pressedColor = Color.white;
	public Color disableColor = Color.white;

	public EButtonState startState;

	private EButtonState buttonState;
	
	/// <summary>
	/// Remembers a press in progress, so a release with no recorded press does not count as a
	/// click.
	/// </summary>
	private bool isPressed = false;
	
	void Awake()
	{
        SetButtonState(startState);
	}
	
	public void ResetPressed()
	{
		isPressed = false;
	}

	void OnPress (bool pressed)
	{
		// The look is set before the click runs, so a click handler that changes state, for
		// example by disabling the button, overrides the normal look applied here.
		SetButtonState( pressed ? EButtonState.pressed : EButtonState.normal);
		if(isPressed && !pressed)
			OnButtonClick();
		isPressed = pressed;
	}

	public virtual void OnButtonClick(){}


	public EButtonState GetButtonState()
	{
		return this.buttonState;
	}

	public void SetButtonState(EButtonState state)
	{
		this.buttonState = state;
		switch(state)
		{
			case EButtonState.normal:
				SetNormal();
			break;
			case EButtonState.pressed:
				SetPressed();
			break;
			case EButtonState.disabled:
				SetDisabled();
				// Disabling drops any press in progress, so a later release cannot fire a click.
				isPressed = false;
			break;
		}
	}

	private void SetNormal()
	{
		((SpriteRenderer)renderer).sprite  = normalSprite;
		((SpriteRenderer)renderer).color = normalColor;
		collider.enabled = true;
	}


	/// <summary>
	/// Keeps the normal sprite when no pressed sprite is assigned.
	/// </summary>
	private void SetPressed()
	{
		((SpriteRenderer)renderer).sprite = pressedSprite == null ? normalSprite : pressedSprite;
		((SpriteRenderer)renderer).color = pressedColor;
		collider.enabled = true;
    }

    /// <summary>
    /// Falls back to the normal sprite when no disabled sprite is set, and switches the collider
    /// off so the button stops receiving presses.
    /// </summary>
    private void SetDisabled()
    {
		((SpriteRenderer)renderer).sprite = disableSprite == null ? normalSprite : disableSprite;
		((SpriteRenderer)renderer).color = disableColor;
        collider.enabled = false;
    }

	/// <summary>
	/// Lock and unlock change only the look and collider, and the lock clears the pressed flag; the
	/// saved buttonState stays as it was.
	/// </summary>
	public void LockButton(EventMessage mes)
	{
		SetDisabled();
		isPressed = false;
	}
	
	public void UnlockButton(EventMessage mes)
	{
		SetNormal();
	}
}
