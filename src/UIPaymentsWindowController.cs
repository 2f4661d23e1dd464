/*
 * Payments dialog: it fades in, binds its item slots to PriceManager entries in order, rebinds
 * them on each price update, and buys the entry bound to a clicked slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPaymentsWindowController :UIDialogBase
{	
	public Dictionary<Transform, InAppInfo> inapps = new Dictionary<Transform, InAppInfo>();
	public Transform[] items; 
	public UITexture bg_texture;

	void Awake()
	{
		TweenAlpha t = TweenAlpha.Begin (gameObject, 0.4f, 1f);
		t.from = 0f;

		EventAggregator.AddListener (ESlotEvent.SlotEventPriceUpdated, FillPrices);
	}

	void OnDestroy()
	{
		base.OnDestroy ();
		EventAggregator.RemoveListener (ESlotEvent.SlotEventPriceUpdated, FillPrices);
	}

	void Start()
	{
		base.Start ();
		FillPrices(null);

		// Only a texture that PriceManager already holds is shown.
		if (PriceManager.ContainsBgTexture())
			bg_texture.mainTexture = PriceManager.GetBackgroundTexture();
	}

	private void FillPrices(EventMessage mes)
	{
		List<InAppInfo> prices = PriceManager.GetPrice();
		
		inapps = new Dictionary<Transform, InAppInfo>();
		int count = 0;
		foreach (InAppInfo inApp in prices)
		{
			// Entries beyond the slots are skipped: 6 prices and 4 slots bind the first 4, and
			// fewer prices leave the later slots unbound.
			if (items.Length <= count)
				break;

			Transform t = items[count++];
			inapps.Add(t, inApp);
			inApp.FillPrice(t);
		}
	}

	// Нажата кнопка крестика
	public void OnCloseButtonClick()
	{
		CloseWindow();
	}

	public void CloseWindow()
	{
		TweenAlpha t = TweenAlpha.Begin (gameObject, 0.4f, 0f);
		t.from = 1f;
		t.onFinishAction = OnFinishAlpha;
	}

	private void OnFinishAlpha()
	{
		Destroy(gameObject);
	}
		
	public void OnBuyCoinsClick(GameObject go)
	{
		// The clicked object must be a bound slot, otherwise the dictionary lookup throws.
		PriceManager.Buy(inapps[go.transform].name);
	}

	public override void OnBackClick ()
	{
		OnCloseButtonClick();
	}
}
