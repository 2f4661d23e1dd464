/*
 * Rating prompt: rate opens update_url and closes, close or back only close, and destruction sends
 * QueueEventResume.
 */
using UnityEngine;

public class UIRateUsDialog : UIDialogBase {

	void Start () 
	{
	}

	public void OnCloseClick()
	{
		CloseWindow();
	}

    public void OnRateClick()
    {
        Application.OpenURL(Game.current.gameSettings.update_url);
        CloseWindow();
    }

	void CloseWindow()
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
