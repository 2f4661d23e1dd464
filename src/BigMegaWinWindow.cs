/*
 * Shows a win amount that counts up from zero on a label, then closes itself. Init must run before
 * StartAnimateCoinsSum because the count-up target is the stored sum. Whatever path destroys the
 * window, OnDestroy always raises QueueEventResume.
 */
using UnityEngine;

public class BigMegaWinWindow : MonoBehaviour
{
    public float sum = 0;
    public UILabel labelCoins = null;
    public Transform scaleObject;

    void Start()
    {
    }

    public void Init(float sum)
    {
		this.sum = sum;
    }

    public void StartAnimateCoinsSum(float animateTime)
    {
        if (labelCoins != null)
        {
            // Whole sums show with no decimals (250 gives "250"), while others keep up to two
            // places (12.5 gives "12.5").
            string format = (sum == (int)sum) ? "{0:0}" : "{0:0.##}";
            TweenValue.BeginLabel(labelCoins, animateTime, 0, sum, format);
        }
    }

    public void OnAnimationFinish()
    {
        Destroy(gameObject);
    }

    public void OnCloseClick()
    {
		// Without a scaleObject the click does nothing; otherwise the window shrinks to zero over
		// 0.3 s and OnFinishScale destroys it.
		if (scaleObject != null) {
			TweenScale.Begin(scaleObject.gameObject, 0.3f, Vector3.zero).onFinishAction = OnFinishScale;				
		}
    }

	public void OnFinishScale()
	{
		Destroy(gameObject);
	}

    void OnDestroy()
    {
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
    }
}
