/*
 * Confirmation dialog for deleting a game; Init must run first, because remove deletes whatever
 * gameInfo holds and the header shows its name.
 */
using UnityEngine;

public class UIRemoveGameDialog : UIDialogBase {
	public UILabel labelHeader;
	public GameItemInfo gameInfo;

	
	void Start () 
	{
		base.Start();
	}
	
	void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Init(GameItemInfo info)
	{
		gameInfo = info;
		labelHeader.text = "REMOVE\r\n"+gameInfo.game_name+"?";
	}
	public void OnRemoveClick()
	{
		ResourcesTools.DeleteGame(gameInfo);
		CloseWindow();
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
