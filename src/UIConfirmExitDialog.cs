/*
 * Exit confirmation dialog: exit quits the application, while cancel and the back action both just
 * destroy the dialog.
 */
using UnityEngine;

public class UIConfirmExitDialog : UIDialogBase {

	void Start () 
	{
		base.Start();
	}
	
	void OnDestroy()
	{
		base.OnDestroy();
	}
	public void OnExitClick()
	{
		Application.Quit();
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
