/*
 * Animates a ring of flare sprites in one coroutine that loops by state. In idle, one flare fades
 * at a time, moving forward every 0.05 s. In spin, two flares ten apart fade together, moving
 * backward every 0.04 s. Win makes all flares ping-pong and then ends the loop, after which state
 * changes have no effect.
 */
using UnityEngine;
using System.Collections;

public class UIFlareController : MonoBehaviour 
{
	public SpriteRenderer[] flares;

	EWheelFlareState currentState;

	// to pulse effect
	private int current_flare;

	void Start () 
	{
		StartCoroutine (AnimateFlare());
	}

	public void SpinMode()
	{
		currentState = EWheelFlareState.spin;
	}

	public void WinMode()
	{
		currentState = EWheelFlareState.win;
	}

	IEnumerator AnimateFlare()
	{
		while (gameObject != null)
		{
			if (currentState == EWheelFlareState.idle)
			{
				SetStartMode();
				yield return new WaitForSeconds(0.05f);
			}
			
			if (currentState == EWheelFlareState.spin)
			{
				SetSpinMode();
				yield return new WaitForSeconds(0.04f);
			}
			
			if (currentState == EWheelFlareState.win)
			{
				SetWinMode();
				break;
			}
		}

		yield return 0;
	}

	void SetStartMode()
	{
		// Alpha is reset to full before the 0.5 s fade to zero.
		flares[current_flare].color = new Color(1f, 1f, 1f, 1f);
		TweenAlphaSprite tween = TweenAlphaSprite.Begin(flares[current_flare].gameObject, 0.5f, 0f);
		tween.method = UITweener.Method.EaseOut;

		current_flare++;
		if (current_flare >= flares.Length)
			current_flare = 0;
	}

	void SetSpinMode()
	{
		int first = current_flare;
		// The second index wraps with one subtraction: with 20 flares and current 15 it is 5,
		// which needs at least ten flares.
		int second = (current_flare + 10 >= flares.Length)? (current_flare + 10 - flares.Length): current_flare + 10;

		TweenAlphaSprite tween1 = TweenAlphaSprite.Begin(flares[first].gameObject, 0.5f, 0f);
		tween1.from = 1f;
		tween1.method = UITweener.Method.EaseOut;

		TweenAlphaSprite tween2 = TweenAlphaSprite.Begin(flares[second].gameObject, 0.5f, 0f);
		tween2.from = 1f;
		tween2.method = UITweener.Method.EaseOut;

		current_flare--;
		if (current_flare < 0)
			current_flare = flares.Length - 1;
	}

	void SetWinMode()
	{
		for (int i = 0; i < flares.Length; i++)
		{
			flares[i].color = new Color(1f, 1f, 1f, 1f); 
			TweenAlphaSprite tween = TweenAlphaSprite.Begin(flares[i].gameObject, 0.3f, 0f);
			tween.from = 1f;
			tween.method = UITweener.Method.EaseOut;
			tween.style = UITweener.Style.PingPong;

		}
	}
}
