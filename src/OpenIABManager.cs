using UnityEngine;
using System.Collections.Generic;
using OpenIAB;

/// <summary>
/// In-app store wrapper, a component of the first scene: registers the price list's packs with the
/// store and has the game server confirm each paid purchase before the coins are credited.
/// </summary>
public class OpenIABManager : MonoBehaviour
{
	public static OpenIABManager current;

	public bool isReady = false;

	void Awake()
	{
		current = this;
		// Kept across scenes like PriceManager, which reaches it through current.
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventPriceUpdated, OnPriceUpdated);
	}

	/// <summary>
	/// The price list usually arrives after this call, so the packs are registered again on
	/// every price update.
	/// </summary>
	public void Init()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventPriceUpdated, OnPriceUpdated);
		EventAggregator.AddListener(ESlotEvent.SlotEventPriceUpdated, OnPriceUpdated);
		OnPriceUpdated(null);
	}

	void OnPriceUpdated(EventMessage mes)
	{
		List<string> skus = new List<string>();
		foreach (InAppInfo inApp in PriceManager.GetPrice())
			skus.Add(inApp.name);
		Store.Init(skus.ToArray(), OnStoreReady);
	}

	void OnStoreReady(bool success)
	{
		isReady = success;
		if (Game.debug)
			Debug.Log("OpenIABManager store ready: " + success + ", packs: " + PriceManager.GetPrice().Count);
	}

	public void BuyProduct(string name)
	{
		Store.PurchaseProduct(name, OnPurchase);
	}

	/// <summary>
	/// A failed or unpaid purchase changes nothing.
	/// </summary>
	void OnPurchase(Purchase purchase, string error)
	{
		if (error != null)
		{
			Debug.LogWarning("OpenIABManager purchase failed: " + error);
			return;
		}

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("packet", purchase.Sku);
		parameters.Add("order_id", purchase.OrderId);
		parameters.Add("purchase_token", purchase.Token);
		GameServer.current.Request("payments/verify", "POST", parameters, (RequestData req) => OnVerified(req, purchase));
	}

	void OnVerified(RequestData req, Purchase purchase)
	{
		if (!req.isSuccess)
		{
			Debug.LogWarning("OpenIABManager purchase " + purchase.OrderId + " not confirmed by the server");
			return;
		}
		Store.ConsumeProduct(purchase);
		if (req.Result.fields.ContainsKey("player"))
			Player.UpdatePlayer(req.Result.ToJSON("player"));
		EventAggregator.CallEvent(ESlotEvent.SlotEventOnPurchaseEvent, null);
	}
}
