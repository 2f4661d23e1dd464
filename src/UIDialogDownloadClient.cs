/*
 * Download prompt: download closes the dialog and opens the configured update_url, while cancel or
 * back only close it.
 */
using UnityEngine;

public class UIDialogDownloadClient : UIDialogBase {

	void Start () 
	{
		base.Start();
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}


	public void OnDownloadClick()
	{
		CloseWindow();
        Application.OpenURL(Game.current.gameSettings.update_url);
	}

	public void OnCancelClick()
	{
		CloseWindow();
	}

	void CloseWindow()
	{
		Destroy(gameObject);
	}

	public override void OnBackClick ()
	{
		OnCancelClick();
	}

}
