/*
 * Tests the shop. The constructor registers a lobby scene holding the HUD buy buttons, plus a
 * PaymentsWindow prefab with three buy slots that each pass their own slot to the window's
 * OnBuyCoinsClick. Tests boot into the lobby and open the window from the big buy button once the
 * price list's background texture is available. They then check labels filled from the price list,
 * purchases through the OpenIAB store, and a sale that swaps the buy buttons for a countdown.
 * priceUpdates counts SlotEventPriceUpdated events from BootLobby on, and tests reset it before
 * the step they measure.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	UIHudBuyButtonsGroup hud;
	int priceUpdates;

	/// <summary>
	/// The lobby scene with its UI root, its screen and the HUD buy buttons; prefabs/PaymentsWindow
	/// with three slots, each a buy button holding a coins and a price label.
	/// </summary>
	public ShopTests()
	{
		EngineHost.RegisterScene("lobby", () =>
		{
			// The payments window is expected to be parented to this root's camera.
			new GameObject("UI Root", typeof(UICamera));
			new GameObject("LobbyScreen", typeof(LobbyScreen));
			hud = new GameObject("BuyButtons").AddComponent<UIHudBuyButtonsGroup>();
			hud.buttonBuyBig = Child(hud.gameObject, "ButtonBuyBig", typeof(UIHudBuyButton)).transform;
			hud.buttonBuySmall = Child(hud.gameObject, "ButtonBuySmall", typeof(UIHudBuyButton)).transform;
			hud.buttonSale = Child(hud.gameObject, "ButtonSale", typeof(UIHudSaleButton)).transform;
		});

		GameObject root = EngineHost.NewPrefab("PaymentsWindow");
		UIPaymentsWindowController window = root.AddComponent<UIPaymentsWindowController>();
		window.bg_texture = EngineHost.NewPrefab("Background", root.transform).AddComponent<UITexture>();
		window.items = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = EngineHost.NewPrefab("Item" + i, root.transform);
			// Child 0 holds the coins text and child 1 the price, the order Label reads them in.
			EngineHost.NewPrefab("LabelCoins", slot.transform).AddComponent<UILabel>();
			EngineHost.NewPrefab("LabelPrice", slot.transform).AddComponent<UILabel>();
			slot.AddComponent<BoxCollider>();
			EventDelegate buy = new EventDelegate(window, "OnBuyCoinsClick");
			// The slot object itself is passed as the click's argument.
			buy.parameters = new[] { new EventDelegate.Parameter(slot, null) };
			slot.AddComponent<UIButton>().onClick.Add(buy);
			window.items[i] = slot.transform;
		}
		EngineHost.RegisterResource("prefabs/PaymentsWindow", root);
	}

	static GameObject Child(GameObject parent, string name, Type type)
	{
		GameObject go = new GameObject(name, type);
		go.transform.parent = parent.transform;
		return go;
	}

	void BootLobby()
	{
		Boot();
		EngineHost.Step();
		// Added after boot so that only later price updates are counted.
		EventAggregator.AddListener(ESlotEvent.SlotEventPriceUpdated, m => priceUpdates++);
	}

	UIPaymentsWindowController OpenPaymentsWindow()
	{
		BootLobby();
		// The click waits until the background texture is present.
		Assert.True(EngineHost.RunUntil(() => PriceManager.ContainsBgTexture()));
		hud.buttonBuyBig.SendMessage("OnPress", true);
		hud.buttonBuyBig.SendMessage("OnPress", false);
		EngineHost.Step();
		return UnityEngine.Object.FindObjectOfType<UIPaymentsWindowController>();
	}

	static UILabel Label(Transform slot, int i)
	{
		return slot.GetChild(i).GetComponent<UILabel>();
	}

	[Fact]
	public void HudBuyButtonOpensThePaymentsWindowFilledFromThePriceList()
	{
		UIPaymentsWindowController window = OpenPaymentsWindow();
		Assert.Equal(UICamera.currentCamera.transform, window.transform.parent);
		// Coin counts use the current culture's N0 grouping, while prices keep the list's dollar
		// form.
		Assert.Equal(5000.ToString("N0"), Label(window.items[0], 0).text);
		Assert.Equal("$0.99", Label(window.items[0], 1).text);
		Assert.Equal(33000.ToString("N0"), Label(window.items[1], 0).text);
		Assert.Equal("$4.99", Label(window.items[1], 1).text);
		Assert.Equal(512, window.bg_texture.mainTexture.width);
		Assert.True(CacheManager.isCached(domain + "/static/payments/background_512x256.png"));

		// Blanking the label shows that the refresh event rewrites it.
		Label(window.items[1], 1).text = "";
		EventAggregator.CallEvent(ESlotEvent.SlotEventNeedRefreshPrice);
		Assert.True(EngineHost.RunUntil(() => Label(window.items[1], 1).text == "$4.99", 5f));

		// A device whose culture writes a decimal comma reads the list's "4.99" as the same price.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// Restored in finally so later tests run with the original culture.
		CultureInfo.CurrentCulture = comma;
		try
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventNeedRefreshPrice);
			Assert.True(EngineHost.RunUntil(() => Label(window.items[1], 1).text == "$4,99", 5f));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void BuyingAPackCreditsItsCoinsOnlyWhenTheStorePays()
	{
		UIPaymentsWindowController window = OpenPaymentsWindow();
		int purchases = 0;
		EventAggregator.AddListener(ESlotEvent.SlotEventOnPurchaseEvent, m => purchases++);
		GameObject slot = window.items[1].gameObject;

		slot.SendMessage("OnClick");
		// Without TestPaid the store does not pay: no coins, no purchase event and no recorded
		// purchase.
		EngineHost.RunFor(1f);
		Assert.Equal(10000f, Player.current.money1);
		Assert.Equal(0, purchases);
		Assert.Empty(OpenIAB.Store.Purchases);

		OpenIAB.Store.TestPaid = true;
		priceUpdates = 0;
		slot.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => priceUpdates > 0, 5f));
		Assert.Equal(1, purchases);
		// 10000 + 33000 for pack 2, the 33000-coin slot.
		Assert.Equal(43000f, Player.current.money1);
		Assert.Equal("coins_pack_2", OpenIAB.Store.Purchases[0].Sku);
		// The purchase is marked consumed after the coins are credited.
		Assert.True(OpenIAB.Store.Purchases[0].Consumed);
	}

	[Fact]
	public void SaleSwapsTheBuyButtonsShowsItsCountdownAndSwapsBackAtItsEnd()
	{
		BootLobby();
		Assert.True(hud.buttonBuyBig.gameObject.activeSelf);
		Assert.False(hud.buttonBuySmall.gameObject.activeSelf);
		Assert.False(hud.buttonSale.gameObject.activeSelf);

		// A 60-second sale of pack 2.
		JSON command = new JSON("{\"name\": \"ShowPromotionWindow\", \"options\": {\"type\": \"sale\", \"packet\": \"coins_pack_2\", \"seconds\": 60}}");
		EventAggregator.CallEvent(ESlotEvent.SlotEventShowPromotion, new MessageShowPromotion(command));
		EngineHost.RunFor(5f);
		Assert.False(hud.buttonBuyBig.gameObject.activeSelf);
		Assert.True(hud.buttonBuySmall.gameObject.activeSelf);
		Assert.True(hud.buttonSale.gameObject.activeSelf);
		UILabel timer = hud.buttonSale.GetComponentInChildren<UILabel>();
		// After 5 seconds about 55 remain, so the label reads 00:00:5x.
		Assert.StartsWith("00:00:5", timer.text);

		int finished = 0;
		EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerFinished, m => finished++);
		priceUpdates = 0;
		Assert.True(EngineHost.RunUntil(() => finished > 0, 60f));
		EngineHost.RunFor(1f);
		Assert.True(hud.buttonBuyBig.gameObject.activeSelf);
		Assert.False(hud.buttonBuySmall.gameObject.activeSelf);
		Assert.False(hud.buttonSale.gameObject.activeSelf);
		// Unity's bool conversion is false for the destroyed timer label.
		Assert.False(timer);
		// The end of the sale triggers exactly one price update.
		Assert.Equal(1, priceUpdates);
	}
}
