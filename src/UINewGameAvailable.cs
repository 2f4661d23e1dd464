/*
 * Announces a newly available game with its logo. Playing launches the download and run,
 * optionally shares to Facebook, and closes. Every way of closing sends QueueEventResume.
 */
using UnityEngine;

public class UINewGameAvailable : UIDialogBase {

	public UITexture gameIcon;
	GameItemInfo gameInfo;

	public Texture2D spriteOk;
	public UITexture buttonOk;
    public UIToggle shareWithFbToggle;

	void Start () 
	{
	}

	public void Init(MessageGameAvailable mes)
	{
		if(mes.gameLogo != null)
			gameIcon.mainTexture = mes.gameLogo;
		gameInfo = mes.gameInfo;

		// When the game can't be played yet, the ok button gets spriteOk, and PlayGame later
		// treats that texture as the sign to skip launching.
		if(!mes.canPlayNow){
			buttonOk.mainTexture = spriteOk;
		}
	}



	public void CloseWindow()
	{
		Destroy(gameObject);
	}

	public void PlayGame()
	{
		if(buttonOk.mainTexture != spriteOk)
		{
			Transition.Set(true);
			Game.DownloadAndRun(gameInfo);
			// Drops any queued events once the launch has started.
			EventAggregator.ClearQueue();
		}
        // Sharing happens whether or not the game was launched.
        if (shareWithFbToggle.value)
            {
                ShareFacebookInfo shareInfo = new ShareFacebookInfo();
                shareInfo.message = "I opened \"" + gameInfo.game_name + "\" in Patrician Slots!";
                shareInfo.imgUrl = gameInfo.fbImgUrl;
                FacebookManager.current.ShareWhithFb(shareInfo);
            }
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
