/*
 * Pages through the player's invitable Facebook friends through the Graph API, with a limit of
 * five per request, and rebuilds a grid of rows from a hidden template for each page. LoadFriends
 * fetches a page, PareseAndFill reads the users and the paging links that show or hide the next
 * and previous buttons, and FillFriends swaps the grid's rows. Each row is given this dialog.
 * Invite sends every token stored in selectedFriends and then closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFBInviteWP8Dialog : UIDialogBase {
	public UIFacebookInviteableFriend blankItem;
	public UIGrid friendsGrid;
	public GameObject buttonNext;
	string nextUrl;
	public GameObject buttonPrev;
	string prevUrl;

	public List<FacebookUser> invitableFriends = new List<FacebookUser>();
	public Dictionary<string, string> selectedFriends = new Dictionary<string, string>();

	void Start () {
		string url = "https://graph.facebook.com/me/invitable_friends?fields=id,name,picture&limit=5";
		StartCoroutine(LoadFriends(url));
	}
	
	private IEnumerator LoadFriends(string _url)
	{
		// The template is moved out of the grid and hidden, so FillFriends never destroys it and
		// it stays available as the source for copies.
		blankItem.transform.parent = transform;
		blankItem.gameObject.SetActive(false);

		// Every request, including the paging links, gets the current access token appended.
		string url = _url+"&access_token="+FB.AccessToken;
		
		WWW w = new WWW(url);
		yield return w;
		// On error only a warning is logged, and the grid keeps the rows it already had.
		if(w.error==null)
		{
			PareseAndFill(w.text);
		}
		else
		{
			Debug.LogWarning(w.error);
		}
		w.Dispose();
	}
	
	private void PareseAndFill(string txt)
	{
		// Rebuilt for each page, so invitableFriends only holds the most recently loaded page.
		invitableFriends = new List<FacebookUser>();

		JSON res = new JSON(txt);
		JSON[] datas = res.ToArray<JSON>("data");
		for(int i = 0; i<datas.Length; i++)
		{
			FacebookUser user = new FacebookUser(datas[i].ToString("id"));
			user.fb_name = datas[i].ToString("name");
			// The picture URL is read from picture.data.url in each friend entry.
			user.image_url = datas[i].ToJSON("picture").ToJSON("data").ToString("url");
			invitableFriends.Add(user);
		}

		JSON jsonPaging = res.ToJSON("paging");
		// A missing paging link hides its button; the stored URL keeps its old value but can no
		// longer be clicked.
		if(jsonPaging.fields.ContainsKey("next"))
		{
			nextUrl = jsonPaging.ToString("next");
			buttonNext.SetActive(true);
		}
		else
		{
			buttonNext.SetActive(false);
		}
		
		if(jsonPaging.fields.ContainsKey("previous"))
		{
			prevUrl = jsonPaging.ToString("previous");
			buttonPrev.SetActive(true);
		}
		else
		{
			buttonPrev.SetActive(false);
		}

		FillFriends();
	}
	
	private void FillFriends()
	{
		// Removes the previous page's rows before building the new ones.
		UIFacebookInviteableFriend[] allFriends = friendsGrid.GetComponentsInChildren<UIFacebookInviteableFriend>();
		for(int i = 0; i<allFriends.Length; i++)
		{
			Destroy(allFriends[i].gameObject);
		}

		foreach(FacebookUser fbUser in invitableFriends)
		{
			GameObject go = (GameObject)Instantiate(blankItem.gameObject);
			go.SetActive(true);
			go.transform.parent = friendsGrid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<UIFacebookInviteableFriend>().Init(fbUser, this);
		}
		
		// Flags the grid to lay out its new children again.
		friendsGrid.repositionNow = true;
	}

	/// <summary>
	/// Only refreshes the token for a name already in selectedFriends and reports whether it was
	/// there; it never adds an entry.
	/// </summary>
	public bool CheckSelected(string name, string token)
	{
		if(selectedFriends.ContainsKey(name)) {
			selectedFriends[name] = token;
			return true;
		}
		return false;
	}

	public void OnNextClick()
	{
		StartCoroutine(LoadFriends(nextUrl));
	}
	
	public void OnPrevClick()
	{
		StartCoroutine(LoadFriends(prevUrl));
	}
	
	public void OnInviteClick()
	{
		List<string> tokenList = new List<string>();
		foreach(KeyValuePair<string, string> pair in selectedFriends) {
			tokenList.Add(pair.Value);
		}

		// An empty selection skips the invite call, but the dialog still closes.
		if(tokenList.Count > 0) {
			FacebookManager.current.InviteFriends(tokenList);
		}

		CloseWindow();
	}

	public void CloseWindow()
	{
		Destroy(gameObject);
	}

	public override void OnBackClick ()
	{
		CloseWindow();
	}

}
