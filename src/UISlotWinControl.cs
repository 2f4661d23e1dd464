/*
 * Counts the win label up from 0 to the spin's total win over one second whenever SlotEventWin
 * fires.
 */
using UnityEngine;

public class UISlotWinControl : MonoBehaviour {

	public UILabel labelWin;

	void Awake()
	{
		EventAggregator.AddListener(ESlotEvent.SlotEventWin, ShowWinCoins);
	}

	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventWin, ShowWinCoins);
	}

	void ShowWinCoins(EventMessage mes)
	{
		// The cast requires a MessageSpinResult payload; whole amounts such as 50.0 show as 50,
		// and others keep up to two decimals.
		MessageSpinResult mesRes = (MessageSpinResult)mes;
		string format = "{0:0.##}";
		if(mesRes.total_win == Mathf.Round(mesRes.total_win))
		{
			format = "{0:0}";
		}
        TweenValue.BeginLabel(labelWin, 1f, 0, mesRes.total_win, format);
	}
}
