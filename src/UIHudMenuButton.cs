/*
 * A HUD menu button that opens a popup list of actions. Start builds the list once from a template
 * item, with settings only in the lobby scene and settings plus pay table elsewhere. The items
 * dictionary maps each item's transform to its action. Clicking an item runs its action and hides
 * the popup; clicking the screen only hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHudMenuButton : SpriteButtonControl
{
    public Transform popupMenuTransform;
    public Transform popupItemTransform;

    [SerializeField]
    public bool ContainsPayTable = false;

    /// <summary>
    /// Each item's transform maps to its action; OnMenuItemClick looks entries up here.
    /// </summary>
    private Dictionary<Transform, System.Action> items = new Dictionary<Transform, System.Action>();

    void Awake()
    {
        if (popupMenuTransform != null)
        {
            popupMenuTransform.gameObject.SetActive(false);
        }

        EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, LockButton);
        EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, LockButton);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
    }

    void Start()
    {
        // Turns the popup on while building, because GetComponentInChildren skips inactive
        // objects, so the label lookups would otherwise find nothing.
        popupMenuTransform.gameObject.SetActive(true);

        if (Application.loadedLevelName == "lobby")
        {
            items.Clear();
            AddItem(0, "SETTINGS", OnSettingsClick, true);
        }
        else
        {
            // Clearing first keeps Add from throwing on a key that is already present.
            items.Clear();
            AddItem(0, "SETTINGS", OnSettingsClick, true);

            AddItem(1, "PAY TABLE", OnPayTableClick);
        }

        popupMenuTransform.gameObject.SetActive(false);
    }

    public override void OnButtonClick()
    {
        if (popupMenuTransform == null)
        {
            return;
        }

        popupMenuTransform.gameObject.SetActive(true);
    }

    void AddItem(int id, string label, System.Action action, bool useBlankItem = false)
    {
        // The template itself becomes the blank item, so only one call should pass true.
        if (useBlankItem)
        {
            popupItemTransform.GetComponentInChildren<UILabel>().text = label;
            popupItemTransform.GetComponentInChildren<UILabel>().SetDimensions(500, 50);
            items.Add(popupItemTransform, action);
        }
        else
        {
            GameObject obj = Instantiate(popupItemTransform.gameObject) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = popupItemTransform.parent;
            obj.transform.localScale = popupItemTransform.localScale;
            obj.transform.localPosition = popupItemTransform.localPosition;
            // Each cloned item sits 80 units below the template per id; id 1 lands at template y -
            // 80.
            TransformTools.SetPositionY(obj.transform, popupItemTransform.localPosition.y - id * 80);
            obj.transform.GetComponentInChildren<UILabel>().text = label;
            obj.transform.GetComponentInChildren<UILabel>().SetDimensions(500, 50);
            obj.transform.GetComponentInChildren<UILabel>().depth = 1;
            items.Add(obj.transform, action);
        }
    }

    public void OnMenuItemClick(Transform itemTransform)
    {
        if (popupMenuTransform == null)
        {
            return;
        }

        // An unknown transform runs nothing, but the popup still closes.
        if (items.ContainsKey(itemTransform))
        {
            items[itemTransform]();
        }

        popupMenuTransform.gameObject.SetActive(false);
    }

    public void OnScreenClick()
    {
        if (popupMenuTransform == null)
        {
            return;
        }

        popupMenuTransform.gameObject.SetActive(false);
    }

    void OnPayTableClick()
    {
        if (SlotGame.current != null && SlotGame.current.pay_table != null)
        {
            // Opens the current slot's pay table prefab, centred under the UI camera at unit
            // scale; without a game or prefab, nothing happens.
            GameObject obj = Instantiate(SlotGame.current.pay_table) as GameObject;

            obj.transform.parent = UICamera.currentCamera.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
    }

    void OnSettingsClick()
    {
        EventAggregator.CallEvent(ESlotEvent.SlotEventSettingsClick, null);
    }

    void OnAboutClick()
    {
        if (Game.debug)
        {
            Debug.LogWarning("TODO  About");
        }
    }
}
