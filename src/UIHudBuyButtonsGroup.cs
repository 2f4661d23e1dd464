/*
 * Switches the HUD purchase buttons between a normal layout and a sale layout as the sale timer
 * starts and finishes.
 */
using UnityEngine;

public class UIHudBuyButtonsGroup : MonoBehaviour
{
    public Transform buttonBuyBig;
    public Transform buttonBuySmall;
    public Transform buttonSale;

    void Awake()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerStarted, StartSale);
        EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerFinished, FinishSale);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerStarted, StartSale);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerFinished, FinishSale);
    }

    void Start()
    {
        // Checks for a sale that started before this object existed, since its start event would
        // have been missed.
        SetSale(TimerSale.current != null);
    }

    void StartSale(EventMessage mes)
    {
        SetSale(true);
    }

    void FinishSale(EventMessage mes)
    {
        SetSale(false);
    }

    void SetSale(bool isSale)
    {
        // During a sale the big buy button hides and the small buy and sale buttons show;
        // otherwise the reverse.
        buttonBuyBig.gameObject.SetActive(!isSale);
        buttonBuySmall.gameObject.SetActive(isSale);
        buttonSale.gameObject.SetActive(isSale);
    }
}
