/*
 * Read-only label that mirrors SlotGame bet changes, formatted with up to two decimals.
 */
using UnityEngine;

public class UIBetLabel: MonoBehaviour
{
	public UILabel labelBet;
	
	void Start()
	{
		SlotGame.OnBetChanged += SetContent;
	}
	
	void OnDestroy()
	{
		SlotGame.OnBetChanged -= SetContent;
	}
	
	void SetContent(float bet)
	{
		labelBet.text = string.Format("{0:0.##}",bet);
	}
}
