using UnityEngine;
using System.Collections;

/// <summary>
/// Promotion window (prefabs/PromotionWindow): the offer's text, its pack's coins and price, the
/// time left of a running sale. Buy buys the pack; every way of closing it resumes the event queue
/// when the window was opened from it.
/// </summary>
public class UIPromotionDialog : UIDialogBase
{
	public UILabel labelText;
	/// <summary>Holds the pack's labels: LabelCoins gets the coins, the others the price.</summary>
	public Transform packInfo;
	public UILabel labelTimer;

	private PromotionWindowData data;
	private bool resumeQueue;

	public void Init(PromotionWindowData data, bool resumeQueue)
	{
		this.data = data;
		this.resumeQueue = resumeQueue;

		if (labelText != null)
			labelText.text = data.text;

		InAppInfo inApp = PriceManager.current != null ? PriceManager.GetInApp(data.packet) : null;
		if (inApp != null && packInfo != null)
			inApp.FillPrice(packInfo);

		if (labelTimer != null)
		{
			bool saleRuns = data.type == EPromoType.sale && TimerSale.current != null;
			labelTimer.gameObject.SetActive(saleRuns);
			if (saleRuns)
				StartCoroutine(TimerTik());
		}
	}

	IEnumerator TimerTik()
	{
		while (TimerSale.current != null)
		{
			labelTimer.text = TimerSale.GetTimerStr();
			yield return new WaitForSeconds(0.5f);
		}
		labelTimer.gameObject.SetActive(false);
	}

	public void OnBuyClick()
	{
		PriceManager.Buy(data.packet);
		CloseWindow();
	}

	public void OnCloseClick()
	{
		CloseWindow();
	}

	public override void OnBackClick()
	{
		CloseWindow();
	}

	void CloseWindow()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		base.OnDestroy();
		if (resumeQueue)
			EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}
}
