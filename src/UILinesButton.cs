/*
 * Lines button that shows active over maximum lines, for example 20/25, and reports clicks as
 * SlotEventLinesClick; lock and unlock events disable and re-enable it.
 */
using UnityEngine;

public class UILinesButton: SpriteButtonControl
{
	[Space(10)]
	public UILabel labelLines;
	
	void Start()
	{
		SlotGame.OnLinesChanged += SetContent;
		
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}
	
	void OnDestroy()
	{
		SlotGame.OnLinesChanged -= SetContent;
		
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);
	}
	
	void SetContent(int lines, int max_lines)
	{
		labelLines.text = lines+"/"+max_lines;
	}
	
	public override void OnButtonClick ()
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventLinesClick, null);
	}
}
