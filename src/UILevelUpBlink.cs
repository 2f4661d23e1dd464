/*
 * Decorative sparkle that fades in and out endlessly with a random duration, delay and starting
 * alpha, so copies blink out of sync.
 */
using UnityEngine;

public class UILevelUpBlink : MonoBehaviour {

	void Start () 
	{
		// The duration is 2 to 4 seconds; PingPong keeps cycling alpha between 0 and 1.
		TweenAlpha alpha = TweenAlpha.Begin (gameObject, Random.Range(2f,4f), 1);
		alpha.delay = Random.Range(0f,2f);
		alpha.from = 0; alpha.to = 1; 
		alpha.value = Random.Range(0f,1f);
		alpha.method = UITweener.Method.Linear;
		alpha.style = UITweener.Style.PingPong;
	}

	public void Init(Vector3 pos, Transform parent)
	{
		transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = pos;
	}
}
