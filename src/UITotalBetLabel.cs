/*
 * Label showing the total stake, lines times bet read from SlotGame.current, refreshed on either
 * bet or line changes; for example, 25 lines at 0.2 shows 5.
 */
using UnityEngine;

public class UITotalBetLabel: MonoBehaviour
{
	public UILabel labelTotalBet;
	
	void Start() 
	{
		SlotGame.OnBetChanged += OnPlayerBetChanged;
		SlotGame.OnLinesChanged += OnPlayerLinesCountChanged;
	}
	
	void OnDestroy()
	{
		SlotGame.OnBetChanged -= OnPlayerBetChanged;
		SlotGame.OnLinesChanged -= OnPlayerLinesCountChanged;
	}
	
	void OnPlayerBetChanged(float bet)
	{
		SetContent();
	}
	void OnPlayerLinesCountChanged(int lines,int max_lines)
	{
		SetContent();
	}
	
	void SetContent()
	{
		float TotalBetCount = SlotGame.current.lines * SlotGame.current.bet;
		labelTotalBet.text = string.Format("{0:0.##}",TotalBetCount);
	}
}
