/*
 * Connects the game to the Facebook SDK. A persistent FacebookManager object initializes the SDK,
 * logs the user in, links the account to the game server, and posts scores, invites, feed stories
 * and canvas payments. Static fields such as isLoggedIn, isInited, me and current carry the login
 * state to the rest of the game. Button events from EventAggregator call Login only while the user
 * is logged out. A successful login goes through OnLoggedIn to the server attach call, whose reply
 * posts the player's level, while a share requested before login waits in currentShareInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour {

	public static bool isLoggedIn = false;
	public static bool hasUser = false;
	
	public static FacebookUser me;
	public static System.Action<bool> OnFacebookLogin;
	
	public System.Action<string> OnFacebookInvite;
	
	public static FacebookManager current;

	public 	ShareFacebookInfo currentShareInfo;

	public System.Action onInited;

	public static bool isInited = false;

	/// <summary>
	/// Creates a GameObject that survives scene loads and stores its component in current; calling
	/// this again replaces current with a new object.
	/// </summary>
	public static void Init(){
		GameObject fbManagerObj = new GameObject("FacebookManager");
		current = fbManagerObj.AddComponent<FacebookManager>();
		GameObject.DontDestroyOnLoad(fbManagerObj);
	}
	/// <summary>
	/// AddComponent runs Awake at once, but Start and therefore FB.Init run later, so onInited is
	/// set before the SDK can report completion.
	/// </summary>
	public static void Init(System.Action onInited){
		GameObject fbManagerObj = new GameObject("FacebookManager");
		current = fbManagerObj.AddComponent<FacebookManager>();
		GameObject.DontDestroyOnLoad(fbManagerObj);
		current.onInited = onInited;
	}
    
	/// <summary>
	/// Listeners are added here and removed in OnDestroy with the same delegates, so a destroyed
	/// manager stops reacting to button and level-up events.
	/// </summary>
	void Awake () {
		EventAggregator.AddListener (ESlotEvent.SlotEventFBButtonLoginClick, OnButtonLoginClick);
		EventAggregator.AddListener (ESlotEvent.SlotEventFBButtonFriendsClick, OnButtonFriendsClick);
		EventAggregator.AddListener (ESlotEvent.SlotEventFBButtonInviteClick, OnButtonInviteClick);
		EventAggregator.AddListener (ESlotEvent.SlotEventFBButtonGiftsClick, OnButtonGiftsClick);
        EventAggregator.AddListener (ESlotEvent.SlotEventLevelUp, OnLevelUp);
	}
	void OnDestroy () {
		EventAggregator.RemoveListener(ESlotEvent.SlotEventFBButtonLoginClick, OnButtonLoginClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventFBButtonFriendsClick, OnButtonFriendsClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventFBButtonInviteClick, OnButtonInviteClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventFBButtonGiftsClick, OnButtonGiftsClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
	}
	// Use this for initialization
	void Start () {
		InitFB ();
	}

	void InitFB(){
		FB.Init (OnInitComplete, OnHideUnity);
		
		if( Game.debug )
			Debug.Log("Call Init FB");
	}
	
	private void OnInitComplete()
	{
		if( Game.debug )
			Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		
		// isInited is set before onInited runs, and isLoggedIn copies the SDK state so that a
		// session restored at startup goes straight into OnLoggedIn.
		isInited = true;
		
		isLoggedIn = FB.IsLoggedIn;
		
		if( isLoggedIn ){
			OnLoggedIn();
		}
		
		if( onInited != null )
			onInited();
	}
	
	private void OnHideUnity(bool isGameShown)
	{
		if( Game.debug )
			Debug.Log("Is game showing? " + isGameShown);
	}

	/// <summary>
	/// Asks for three permissions in one comma-separated string; the outcome arrives in
	/// LoginCallback.
	/// </summary>
	public void Login () {
     	FB.Login("email,user_friends,publish_actions",LoginCallback);
    }
    
	/// <summary>
	/// There are three outcomes. An SDK error or a login that ends logged out both drop any pending
	/// share, and only the logged-out case raises SlotEventFBLoginFiled. Success runs OnLoggedIn
	/// and then posts the share that ShareWhithFb deferred.
	/// </summary>
	private void LoginCallback (FBResult result) {
		if (result.Error != null) {
			if( Game.debug )
				Debug.LogError ("Error Response:\n" + result.Error);

			currentShareInfo = null;

		} else if (!FB.IsLoggedIn) {
            EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoginFiled);
            currentShareInfo = null;
		} else {
			OnLoggedIn();
			if( Game.debug )
				Debug.LogWarning(result.Text);

			if( currentShareInfo != null )
				BragNewGame(currentShareInfo);
		}
	}

    /// <summary>
    /// Builds me from the SDK user id and starts the profile fetch, which goes on to load the
    /// picture. It then announces the login and sends the access token and user id to the server's
    /// facebook/attach endpoint.
    /// </summary>
    private void OnLoggedIn () {

		isLoggedIn = true;

		me = new FacebookUser (FB.UserId);
		me.GetProfile ();

		EventAggregator.CallEvent (ESlotEvent.SlotEventFBLoggedIn);
		
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("access_token", FB.AccessToken);
		parameters.Add("fb_user_id", FB.UserId);
		GameServer.current.Request("facebook/attach", "POST", parameters, OnFacebookAttached);
	}
	
	/// <summary>
	/// The stored "FB" flag lets Player.current.OnFbLogin run only on the first successful attach
	/// after LogOutFB resets the flag to 0. The level score is posted whatever the reply.
	/// </summary>
	void OnFacebookAttached(RequestData req){
		if (req.isSuccess && PlayerPrefs.GetInt("FB",0) == 0) {
			PlayerPrefs.SetInt ("FB",1);
			PlayerPrefs.Save();
			Player.current.OnFbLogin (req);
		}
        OnLevelUp();
	}

    public void LogOut()
    {
        FB.Logout();
        StartCoroutine(LogOutFB());		
    }

    /// <summary>
    /// Checks every 0.1 seconds until the SDK reports the session gone, and only then clears the
    /// flag, fires SlotEventFBLoggedOut and notifies the player.
    /// </summary>
    private IEnumerator LogOutFB()
    {
        while (FB.IsLoggedIn)
        {
            yield return new WaitForSeconds(0.1f);
        }
        PlayerPrefs.SetInt("FB", 0);
        PlayerPrefs.Save();
        EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoggedOut);
        Player.current.OnFbLogout();
		isLoggedIn = false;
        yield return 0;
    }
    
    /// <summary>
    /// Joins ids with commas, so ["12","34"] becomes "12,34," and then "12,34". An empty list gives
    /// an empty string and returns before the callback or the request.
    /// </summary>
    public void InviteFriends(List<string> lst){
		string ids = string.Empty;
		
		lst.ForEach((string id) => {
			ids += id + ",";
		});
		
		ids = ids.TrimEnd(',');

		if (ids == string.Empty)
			return;
       
		if (OnFacebookInvite != null) OnFacebookInvite(ids);

		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("to", ids); //Ids for the selected friends.
		wwwForm.AddField ("message", "Play with me in Patrician Slots!"); //The note that you want to send - a message from the user for the friend.
		FB.API("/me/apprequests/",Facebook.HttpMethod.POST, RequestResult,wwwForm);
	}
	
    /// <summary>
    /// The null default lets this serve both as an EventAggregator listener and as a direct call
    /// from OnFacebookAttached. It posts the player's level as the user's score.
    /// </summary>
    internal void OnLevelUp(EventMessage mes = null)
    {
		if( Game.debug )
			Debug.LogWarning("FacebookManager OnLevelUp ");

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("score", Player.current.level);
		FB.API(FB.UserId + "/scores", Facebook.HttpMethod.POST, RequestResult,wwwForm);
        
		if( Game.debug )
			Debug.LogWarning("FacebookManager Player.current.level = " + Player.current.level);
	}
	
	/// <summary>
	/// Shared callback for score, invite and feed posts; it only logs the reply.
	/// </summary>
	private void RequestResult(FBResult result)
    {
		if( result.Error == null ){
			if( Game.debug )
				Debug.LogWarning("RequestResult Text = " + result.Text);
		} else {
			if( Game.debug )
				Debug.LogWarning("RequestResult Error = " + result.Error);
		}
	}
	
	//-------------

	private void OnButtonLoginClick(EventMessage mes)
	{
        if(!FacebookManager.isLoggedIn)
            Login();
		return;
	}
	
	private void OnButtonFriendsClick(EventMessage mes)
	{
        if(!FacebookManager.isLoggedIn)
            Login();
		return;
	}
	
	private void OnButtonGiftsClick(EventMessage mes)
	{
        if(!FacebookManager.isLoggedIn)
            Login();
	}
	
	private void OnButtonInviteClick(EventMessage mes)
	{
        if(!FacebookManager.isLoggedIn)
            Login();
	}
	
	/// <summary>
	/// While logged out, the share is parked in currentShareInfo and posted by LoginCallback after
	/// a successful login.
	/// </summary>
	public void ShareWhithFb(ShareFacebookInfo shareInfo){
		if( FB.IsLoggedIn ) {
			BragNewGame(shareInfo);
		} else {
			currentShareInfo = shareInfo;
			Login ();
		}
	}

	public void BragNewGame (ShareFacebookInfo shareInfo)   {
		Debug.LogWarning("############### BragNewGame");
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("picture", shareInfo.imgUrl);
		wwwForm.AddField("caption", "Fortune awaits you!");
		wwwForm.AddField("link", "https://www.facebook.com/appcenter?app_id="+FB.AppId);
		wwwForm.AddField("name", "Patrician Slots");
		wwwForm.AddField("description", shareInfo.message);
		FB.API("/me/feed",Facebook.HttpMethod.POST, RequestResult, wwwForm);
		// Cleared so that a later login does not post the same story again.
		currentShareInfo = null;
	}
    
	public void Pay (string pack_name) {
		string url = GameServer.current.domain + "/facebook/package?package=";
		// DateTime ticks converted to seconds give a time-based prefix for the request id, for
		// example "63850000000.25@gold", which OnPay splits on '@'.
		TimeSpan since = TimeSpan.FromTicks(System.DateTime.Now.Ticks);

		FB.Canvas.Pay (url + pack_name, "purchaseitem", 1, null, null, since.TotalSeconds+"@"+ pack_name, null, null, OnPay);
	}

	void OnPay (FBResult result) {
		
		if( Game.debug )
			Debug.LogWarning("######## ONPAY" + result.Text);
		
		JSON json = new JSON (result.Text);
		
		// Only a completed payment starts server polling; the request id is split back into its
		// seconds prefix and pack name.
		if( json.ToString("status") == "completed" ){

			string payment_id = json.ToString("payment_id");
			string request_id = json.ToString("request_id");
			string[] data = request_id.Split('@');
			string pack_name = data [1];
			
			StartCoroutine(CheckFBPurchace(payment_id));
		}
	}
	
	//when payment is complete
	IEnumerator CheckFBPurchace(string payment_id){
		var counter = 6;
		var can_break = false;
		while(counter > 0){
			
			yield return new WaitForSeconds(1f);
			
			counter --;
			can_break = false;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("payment_id",payment_id);

			GameServer.current.Request("facebook/check_payment", "POST", parameters, (RequestData rq) =>{
				
				if( rq.isSuccess ){
					if( rq.Result.fields.ContainsKey("payment_exist") && rq.Result.ToBoolean("payment_exist") ){
						can_break = true;
						EventAggregator.CallEvent(ESlotEvent.SlotEventOnPurchaseEvent);
					}
					if( rq.Result.fields.ContainsKey("player"))
						Player.UpdatePlayer(rq.Result.ToJSON("player"));
				}
			});

			if(can_break) break;
		}
		
		yield return 0;
	}

}

public class ShareFacebookInfo {

	public string message = string.Empty;
	public string imgUrl = string.Empty;

}
