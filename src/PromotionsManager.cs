using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the promotions that spin results bring (SlotEventShowPromotion) in the promotion window,
/// starts the sale timer for a sale, and shows the running sale again on the HUD sale button.
/// Made once by Init and kept across scenes.
/// </summary>
public class PromotionsManager : MonoBehaviour
{
	public static PromotionsManager current;

	private PromotionWindowData sale;
	private UIPromotionDialog window;

	/// <summary>
	/// Called on every lobby start; only the first call makes the object.
	/// </summary>
	public static void Init()
	{
		if (current != null)
			return;
		GameObject go = new GameObject("PromotionsManager");
		current = go.AddComponent<PromotionsManager>();
		DontDestroyOnLoad(go);
	}

	void Awake()
	{
		EventAggregator.AddListener(ESlotEvent.SlotEventShowPromotion, OnShowPromotion);
		EventAggregator.AddListener(ESlotEvent.SlotEventHUDSaleButtonClick, OnSaleButtonClick);
		EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerFinished, OnSaleFinished);
	}

	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowPromotion, OnShowPromotion);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHUDSaleButtonClick, OnSaleButtonClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerFinished, OnSaleFinished);
	}

	void OnShowPromotion(EventMessage mes)
	{
		PromotionWindowData pwd = ((MessageShowPromotion)mes).pwd;

		if (pwd.type == EPromoType.sale && pwd.seconds > 0)
		{
			sale = pwd;
			TimerSale.StartTimer(pwd.seconds);
		}
		// A sale or a discount changes what the packs cost.
		if (pwd.type == EPromoType.sale || pwd.type == EPromoType.discount)
			EventAggregator.CallEvent(ESlotEvent.SlotEventNeedRefreshPrice, null);

		if (pwd.type == EPromoType.none || !ShowWindow(pwd, true))
			StartCoroutine(WaitAndResume());
	}

	void OnSaleButtonClick(EventMessage mes)
	{
		if (sale != null && TimerSale.current != null && window == null)
			ShowWindow(sale, false);
	}

	void OnSaleFinished(EventMessage mes)
	{
		sale = null;
	}

	/// <summary>
	/// False when the window's prefab is missing.
	/// </summary>
	bool ShowWindow(PromotionWindowData pwd, bool resumeQueue)
	{
		GameObject prefab = Resources.Load("prefabs/PromotionWindow", typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("PromotionsManager: prefabs/PromotionWindow is missing");
			return false;
		}
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UICamera.currentCamera.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		window = go.GetComponent<UIPromotionDialog>();
		window.Init(pwd, resumeQueue);
		return true;
	}

	/// <summary>
	/// With no window the queue goes on by itself, after the pause that follows the promotion.
	/// </summary>
	IEnumerator WaitAndResume()
	{
		yield return new WaitForSeconds(0.5f);
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}
}
