/*
 * Two-tab dialog listing Facebook friends' scores and a game-server leaderboard. A tab's toggle
 * handler fetches its list only while that list is empty. The response handler builds FacebookUser
 * objects, starts a coroutine that loads their images one by one, and clones a hidden template row
 * per user into the grid. The window fades in on Awake, and on close, back or invite it fades out
 * and then destroys itself.
 */
using UnityEngine;
using Facebook;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
public class FacebookFriendsWindow : UIDialogBase {

	public Transform FriendsTab;
	public Transform leaderBoardTab;
	public UIGrid friendGrid;
	public UIGrid leaderGrid;
	public FacebookFriendItem friendBlank;
	public FacebookLeaderBoardItem leaderBlank;
	public GameObject inviteButton;
	int current_lb_id=0;
	List<FacebookUser> leaderBoard = new List<FacebookUser>();
	List<FacebookUser> friends = new List<FacebookUser>();
	// Use this for initialization
	void Awake () {
		TweenAlpha tw = TweenAlpha.Begin(gameObject, .2f, 1f);
		tw.from = 0;
	}

	void Start () {

	}

	public void OnFriendsClick(bool isChecked)
	{
		// Toggle events fire for both states; only the checked state switches tabs.
		if(!isChecked) return;
		leaderBoardTab.gameObject.SetActive(false);
		FriendsTab.gameObject.SetActive(true);
		// Fetching only while the list is empty avoids duplicate rows on repeat clicks. A failed
		// or empty response leaves the list empty, so the next click asks again.
		if (friends.Count == 0)
			FB.API(FB.AppId+"/scores?fields=user,score", HttpMethod.GET, OnGetFriends);
	}

	void OnGetFriends(FBResult res)
	{
		if (string.IsNullOrEmpty(res.Error))
		{
			var json = new JSON(res.Text);
			var arr = json.ToArray<JSON>("data");
			friends = new List<FacebookUser>();
			for (int i=0; i<arr.Length; ++i)
			{
				var user = new FacebookUser(arr[i], FacebookUser.EFBSource.fb);
				// Ranks are 1-based in response order, so the third entry shows as "3.".
				user.index = i+1;
				friends.Add(user);
			}
			// The image coroutine starts before the rows exist; a row whose user already has an
			// image takes it directly in Init instead of waiting for the event.
			StartCoroutine(LoadNextImageFriend());
			FillFriends();
		}
	}

	/// <summary>
	/// Loads avatars one at a time: the next user's LoadImage runs only after the previous user
	/// reports imgIsLoaded, polled every 0.01 seconds.
	/// </summary>
	IEnumerator LoadNextImageFriend()
	{
		foreach(var user in friends)
		{
			user.LoadImage();
			while(user.imgIsLoaded == false)
				yield return new WaitForSeconds(.01f);
		}
	}

	public void OnLeaderBoardClick(bool isChecked)
	{
		if(!isChecked) return;
		if (leaderBoard.Count == 0)
			GameServer.current.Request("score/general", "POST", OnGetLeaderBoard);
		FriendsTab.gameObject.SetActive(false);
		leaderBoardTab.gameObject.SetActive(true);
	}

	void OnGetLeaderBoard(RequestData req)
	{
		if (!req.isSuccess)
			return;
		var res = req.Result;
		if (res.fields.ContainsKey("score_table"))
		{
			leaderBoard = new List<FacebookUser>();
			var items = res.ToArray<JSON>("score_table");
			current_lb_id = 0;
			for (int i=0; i<items.Length; ++i)
			{
				leaderBoard.Add(new FacebookUser(items[i], FacebookUser.EFBSource.server));
			}
			StartCoroutine(LoadNextImage());
			FillLeaderBoard();
		}
	}

	IEnumerator LoadNextImage()
	{
		foreach(var user in leaderBoard)
		{
			user.LoadImage();
			while(user.imgIsLoaded == false)
				yield return new WaitForSeconds(.01f);
		}
	}

	void FillFriends()
	{
		foreach(var user in friends)
		{
			// Each clone goes under the template's parent. Its local position and scale are reset
			// because setting transform.parent keeps world values.
			GameObject go = (GameObject)Instantiate(friendBlank.gameObject);
			go.transform.parent = friendBlank.transform.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<FacebookFriendItem>().Init(user);
		}
		// Moving the template under the window and hiding it keeps it out of the grid's children;
		// repositionNow makes the grid lay out the clones again.
		friendBlank.transform.parent = transform;
		friendBlank.gameObject.SetActive(false);
		friendGrid.repositionNow = true;
	}

	void FillLeaderBoard()
	{
		foreach(var user in leaderBoard)
		{
			GameObject go = (GameObject)Instantiate(leaderBlank.gameObject);
			go.transform.parent = leaderBlank.transform.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<FacebookLeaderBoardItem>().Init(user);
		}
		leaderBlank.transform.parent = transform;
		leaderBlank.gameObject.SetActive(false);
		leaderGrid.repositionNow = true;
	}

	public void OnInviteClick()
	{
		// The window starts its fade-out and is destroyed shortly after; the invite callback uses
		// only static state, not this window's fields.
		OnCloseClick();
		Transition.SetLockCollider(true);
		
		string messageTitle = "Invite friends";
		string messageText = "Hi! Try new \"Patrician casino\", seems it's best slots for now.";

		FB.AppRequest(
			message: messageText,
			to: null,
			filters: null,
			excludeIds: null,
			maxRecipients: null,
			data: string.Empty,
			title: messageTitle,
			callback: InviteFriendsCallback);
	}

	void InviteFriendsCallback(FBResult result)
	{
		// Colliders unlock on both success and error; the result is only logged, and only in debug
		// mode.
		Transition.SetLockCollider(false);
		if (result.Error == null) {
			if (Game.debug)
				Debug.LogWarning("InviteFriendsCallback Text = "+result.Text);
		}
		else{
			if (Game.debug)
				Debug.LogWarning("InviteFriendsCallback Error = "+result.Error);
		}
	}

	public void OnCloseClick()
	{
		TweenAlpha tw = TweenAlpha.Begin(gameObject, .2f, 0f);
		tw.from = 1;
		tw.onFinishAction = OnAlphaFinished;
	}
	void OnAlphaFinished()
	{
		Destroy(gameObject);
	}

	public override void OnBackClick ()
	{
		OnCloseClick();
	}
}
