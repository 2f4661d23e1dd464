/*
 * Level-up window that shows the new level and coin reward. Collect posts a request, refreshes the
 * player from the reply and closes the window. Destroying it sends QueueEventResume so a paused
 * event queue continues.
 */
using UnityEngine;

public class UILevelUpDialog : UIDialogBase {

	public UILevelUpBlink template;
	public UILabel LabelLevel;
	public UILabel LabelReward;
	public AudioClip sound;
	public AudioClip soundCollect;

	void Start()
	{
		SoundFX.PlaySound(sound, false, true);
	}

	void GenerateBlink()
	{
		for(int i = 0; i<14; i++)
		{
			GameObject go = (GameObject)Instantiate(template.gameObject);
			Vector3 pos = new Vector3(Random.Range(-220f,220f), Random.Range(-220f,220f),0);
			go.GetComponent<UILevelUpBlink>().Init(pos,transform); 
		}
	}

	public void Init(MessageLevelUpWindow mes)
	{
		LabelLevel.text = mes.level.ToString();
		// The custom format puts the number, with up to two decimals, before the literal text, so
		// 150.5 becomes "150.5 coins".
		LabelReward.text = string.Format("{0:0.## coins}",mes.reward);
	}

	public void OnCollectClick(GameObject sender)
	{
		// The collider is switched off so repeat clicks are blocked while the request is pending.
		sender.collider.enabled = false;
		GameServer.current.Request("bonus/levelup_collect","POST",OnCollect);
	}

	void OnCollect(RequestData req)
	{
		// The player is updated only on success with a player object; in every case the collect
		// sound plays and the window closes.
		if(req.isSuccess && req.Result.fields.ContainsKey("player"))
		{
			Player.UpdatePlayer(req.Result.ToJSON("player"));
		}
		SoundFX.PlaySound(soundCollect,false,true);
		CloseWindow();
	}

	void CloseWindow()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}

	/// <summary>
	/// Empty, so the back action cannot dismiss this window; only a finished collect request closes
	/// it.
	/// </summary>
	public override void OnBackClick ()
	{
	}

}
