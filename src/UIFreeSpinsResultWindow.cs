/*
 * Shows the free-spin count and winnings, and sends QueueEventResume when destroyed so a paused
 * event queue continues.
 */
using UnityEngine;

public class UIFreeSpinsResultWindow : UIDialogBase {

	public UILabel freeSpinsCount;
	public UILabel freeSpinsReward;

	public void Init(MessageFreeSpinsResult mes)
	{
		freeSpinsCount.text = mes.spinsCount.ToString();
		freeSpinsReward.text = string.Format("{0:0.##}",mes.spinsWin);

		// A hidden result closes at once, and OnDestroy still sends the resume.
		if(mes.hide_result) CloseWindow();
	}

	public void CloseWindow()
	{
		Destroy(gameObject);
	}

	public override void OnBackClick ()
	{
		CloseWindow();
	}

	void OnDestroy()
	{
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}
}
