/*
 * Persistent singleton that holds the in-app price list and an optional shop background texture.
 * Init and several gameplay events request payments/list; OnGetPriceList replaces the list, takes
 * the background from CacheManager or downloads it, and raises SlotEventPriceUpdated. The static
 * accessors read the instance stored in Awake, so they need an instance that has already woken.
 * The HUD buy button opens one payments window at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PriceManager : MonoBehaviour 
{
	private List<InAppInfo> price = new List<InAppInfo>();
	public GameObject paymentsWindow;
	private GameObject paymentsWindowInstance;
	private string background_url = string.Empty;
	private bool isCachingBg;

	private Texture2D backgroundTexture; 

	public static PriceManager current;

	// Use this for initialization
	void Awake () 
	{
		current = this;
		
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		EventAggregator.AddListener (ESlotEvent.SlotEventHUDBuyButtonClick, OnBuyButtonClick);
		EventAggregator.AddListener (ESlotEvent.SlotEventLevelUp, RefreshPrice);
		EventAggregator.AddListener (ESlotEvent.SlotEventOnPurchaseEvent, RefreshPrice);
		EventAggregator.AddListener (ESlotEvent.SlotEventNeedRefreshPrice, RefreshPrice);
		EventAggregator.AddListener (ESlotEvent.SlotEventPlayerReinited, RefreshPrice);
		EventAggregator.AddListener (ESlotEvent.SlotEventSaleTimerFinished, RefreshPrice);
	}

	void OnDestroy()
	{
		// Each listener added in Start is removed here, so price events stop reaching a destroyed
		// instance.
		EventAggregator.RemoveListener (ESlotEvent.SlotEventHUDBuyButtonClick, OnBuyButtonClick);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventLevelUp, RefreshPrice);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventOnPurchaseEvent, RefreshPrice);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventNeedRefreshPrice, RefreshPrice);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventPlayerReinited, RefreshPrice);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventSaleTimerFinished, RefreshPrice);

		Destroy(paymentsWindowInstance);
	}

	private void OnBuyButtonClick(EventMessage mes)
	{
		// Unity's null check also holds after the window destroys itself, so the next click builds
		// a fresh one.
		if (paymentsWindowInstance == null)
		{
			GameObject prefab = Resources.Load ("prefabs/PaymentsWindow", typeof(GameObject)) as GameObject;
			paymentsWindowInstance = Instantiate(prefab) as GameObject;
			paymentsWindowInstance.transform.parent = UICamera.currentCamera.transform;
			paymentsWindowInstance.transform.localScale = Vector3.one;
			paymentsWindowInstance.transform.localPosition = Vector3.zero;
		}
	}

	private void RefreshPrice(EventMessage mes)
		{
		GameServer.current.Request ("payments/list", "POST", current.OnGetPriceList);
	}

	public static void Init()
	{
		GameServer.current.Request ("payments/list", "POST", current.OnGetPriceList);

		// auto login OpenIABManager
		OpenIABManager.current.Init();
	}

	private void OnGetPriceList(RequestData responce)
	{
		// A fresh list per reply: entries from an earlier reply are dropped, and a reply without
		// 'price' leaves the list empty.
		price = new List<InAppInfo>();

		JSON j = responce.Result;
		if (j.fields.ContainsKey("price"))
		{
			JSON[] arr = j.ToArray<JSON>("price");
			for (int i = 0; i < arr.Length; i++)
			{
				price.Add(new InAppInfo(arr[i]));
			}
		}

		// Without background_url, the previous texture and flag are kept.
		if (j.fields.ContainsKey("background_url"))
		{
			background_url = j.ToString("background_url");
			if (!CacheManager.isCached(background_url))
				StartCoroutine(DownloadBG());
			else 
			{
				backgroundTexture = CacheManager.LoadTexture(background_url);
				isCachingBg = true;
			}
		}

		// Raised at once, before any background download in DownloadBG has finished.
		EventAggregator.CallEvent(ESlotEvent.SlotEventPriceUpdated, null);
	}

	private IEnumerator DownloadBG()
	{
		WWW www = new WWW(background_url);
		yield return www;
		// On failure, the flag and the texture are cleared, so ContainsBgTexture turns false.
		if (www.error == null)
		{
			isCachingBg = true;
			backgroundTexture = www.texture;
			CacheManager.SaveTexture(www.texture, background_url);
		}
		else
		{
			isCachingBg = false;
			backgroundTexture = null;
		}

		www.Dispose();
	}

	public static List<InAppInfo> GetPrice()
	{
		return current.price;
	}

	public static InAppInfo GetInApp(string pack_name)
	{
		// Returns null when no entry has that name.
		return current.price.Find(p => p.name == pack_name);
	}

	public static bool ContainsBgTexture()
	{
		// True once a background texture has come from the cache or from a successful download.
		return current.isCachingBg;
	}

	public static Texture2D GetBackgroundTexture()
	{
		return current.backgroundTexture;
	}

	public static void Buy(string packet_name)
	{
		if (Game.debug)
			Debug.LogWarning("################ PriceManager  Buy " + packet_name);
		
		OpenIABManager.current.BuyProduct(packet_name);
	}
}
