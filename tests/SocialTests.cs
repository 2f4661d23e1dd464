/*
 * Runs the social features against the test server and the calls the SDK records. BootLobby builds
 * a lobby holding the UI camera and the login/friends button, boots, sends graph requests to the
 * server and counts player reinit events. The helpers send NGUI-style press and click messages
 * followed by half a second of engine time, post forms straight to the server to seed its state,
 * and build window prefabs from buttons, toggles and rows wired by method name. The tests then
 * read labels, the sprite the button shows, and the app requests, feed posts and payments the SDK
 * kept.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Social network jobs against the SDK stand-in (stubs/Facebook) and the server stand-in: sign-in
/// and sign-out, the friends window, the invite dialog, sharing and canvas payments.
/// </summary>
public class SocialTests : GameTest
{
	/// <summary>
	/// These are two separate Sprite instances, so Assert.Same can tell which face the button
	/// shows.
	/// </summary>
	Sprite login = new Sprite(), friends = new Sprite();
	UIFacebookLoginFriendsButton button;
	/// <summary>
	/// Counts SlotEventPlayerReinited events. The listener is added after Boot, so only events
	/// after booting count.
	/// </summary>
	int reinited;

	/// <summary>Boots into a lobby that holds the UI camera and the login/friends button.</summary>
	void BootLobby()
	{
		// This build runs when Boot loads the lobby, and it keeps the button in the field.
		EngineHost.RegisterScene("lobby", () =>
		{
			new GameObject("UI Root").AddComponent<UICamera>();
			button = new GameObject("FacebookButton").AddComponent<UIFacebookLoginFriendsButton>();
			button.normLogin = login;
			button.normFriends = friends;
		});
		Boot();
		// Graph URLs the code names (invitable friends, pictures) reach the server stand-in.
		EngineHost.HostMap["graph.facebook.com"] = domain;
		EventAggregator.AddListener(ESlotEvent.SlotEventPlayerReinited, m => reinited++);
		EngineHost.Step();
	}

	static void Press(GameObject go)
	{
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		// Half a second of engine time lets the work started by the press run before the test
		// checks its results.
		EngineHost.RunFor(0.5f);
	}

	static void Click(GameObject go)
	{
		go.SendMessage("OnClick");
		EngineHost.RunFor(0.5f);
	}

	Sprite Shown { get { return button.GetComponent<SpriteRenderer>().sprite; } }

	/// <summary>
	/// Blocks on .Result for the reply and parses its body, so it can seed server state before the
	/// game boots.
	/// </summary>
	JSON Post(string path, string form)
	{
		using (HttpClient http = new HttpClient())
		{
			StringContent body = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
			return new JSON(http.PostAsync(domain + "/api/v1/" + path, body).Result.Content.ReadAsStringAsync().Result);
		}
	}

	static GameObject Button(Transform parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = EngineHost.NewPrefab(name, parent);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>A toggle calling target.method, with its value when withValue (NGUI tabs pass UIToggle.value).</summary>
	static UIToggle Toggle(Transform parent, string name, MonoBehaviour target, string method, bool withValue)
	{
		// The parameter reads toggle.value when the delegate fires, so the handler gets the new
		// state.
		UIToggle toggle = EngineHost.NewPrefab(name, parent).AddComponent<UIToggle>();
		EventDelegate call = new EventDelegate(target, method);
		if (withValue)
			call.parameters = new[] { new EventDelegate.Parameter(toggle, "value") };
		toggle.onChange.Add(call);
		return toggle;
	}

	/// <summary>A friend or leaderboard row: name, index and level labels and a picture.</summary>
	static T Row<T>(Transform grid) where T : MonoBehaviour
	{
		// Fields are set by name through reflection, so T needs public fields labelName,
		// labelIndex, labelLevel and textureItem. If one is missing, GetField returns null and
		// SetValue throws.
		GameObject go = EngineHost.NewPrefab("Item", grid);
		T item = go.AddComponent<T>();
		foreach (string label in new[] { "labelName", "labelIndex", "labelLevel" })
			typeof(T).GetField(label).SetValue(item, EngineHost.NewPrefab(label, go.transform).AddComponent<UILabel>());
		typeof(T).GetField("textureItem").SetValue(item, EngineHost.NewPrefab("Picture", go.transform).AddComponent<UITexture>());
		return item;
	}

	[Fact]
	public void LoginButtonSignsInLinksTheAccountPostsTheLevelAndLogOutReturnsToTheDevicePlayer()
	{
		// The social user is already linked to a player who has played.
		StartServer();
		// Creates a player linked to the social id and spins once, so its money is whatever that
		// spin left.
		string token = Post("player/init", "device_id=web&fb_user_id=100001").ToString("token");
		float linkedMoney = Post("games/spin", "token=" + token + "&game_id=1&bet=1&lines=1").ToJSON("player").ToFloat("money1");
		BootLobby();
		Assert.True(FB.IsInitialized);
		Assert.Same(login, Shown);

		Press(button.gameObject);
		Assert.True(FB.IsLoggedIn);
		// Signing in switches to the linked player and raises one reinit. Signing out below
		// restores the device player's 10000 and raises a second.
		Assert.Equal(linkedMoney, Player.current.money1);
		Assert.Equal(1, reinited);
		Assert.Equal("Local Tester", FacebookManager.me.fb_name);
		Assert.NotNull(FacebookManager.me.fb_image);
		Assert.Same(friends, Shown);
		string scores = null;
		// The result is read straight after the call, so here the callback runs before FB.API
		// returns. The posted score is the player's level.
		FB.API(FB.AppId + "/scores", Facebook.HttpMethod.GET, r => scores = r.Text);
		Assert.Contains("{\"score\":" + Player.current.level + ",\"user\":{\"name\":\"Local Tester\"", scores);

		FacebookManager.current.LogOut();
		EngineHost.RunFor(0.5f);
		Assert.False(FB.IsLoggedIn || FacebookManager.isLoggedIn);
		Assert.Equal(10000f, Player.current.money1);
		Assert.Equal(2, reinited);
		Assert.Same(login, Shown);
	}

	[Fact]
	public void FriendsButtonOpensFriendsScoresAndTheLeaderboardAndInvites()
	{
		GameObject prefab = EngineHost.NewPrefab("FacebookFriendsWindow");
		FacebookFriendsWindow w = prefab.AddComponent<FacebookFriendsWindow>();
		w.FriendsTab = EngineHost.NewPrefab("FriendsTab", prefab.transform).transform;
		w.leaderBoardTab = EngineHost.NewPrefab("LeaderBoardTab", prefab.transform).transform;
		w.friendGrid = EngineHost.NewPrefab("Grid", w.FriendsTab).AddComponent<UIGrid>();
		w.leaderGrid = EngineHost.NewPrefab("Grid", w.leaderBoardTab).AddComponent<UIGrid>();
		w.friendBlank = Row<FacebookFriendItem>(w.friendGrid.transform);
		w.leaderBlank = Row<FacebookLeaderBoardItem>(w.leaderGrid.transform);
		Toggle(prefab.transform, "FriendsTabButton", w, "OnFriendsClick", true);
		Toggle(prefab.transform, "LeaderBoardTabButton", w, "OnLeaderBoardClick", true);
		w.inviteButton = Button(prefab.transform, "InviteButton", w, "OnInviteClick");
		EngineHost.RegisterResource("prefabs/FacebookFriendsWindow", prefab);
		BootLobby();
		// The first press signs in and switches the button to its friends face. The second press
		// opens the window from the registered prefab.
		Press(button.gameObject);
		Press(button.gameObject);
		FacebookFriendsWindow window = Object.FindObjectOfType<FacebookFriendsWindow>();

		Click(window.transform.Find("FriendsTabButton").gameObject);
		FacebookFriendItem[] rows = window.friendGrid.GetComponentsInChildren<FacebookFriendItem>();
		Assert.Equal(new[] { "Clara Friend", "Anna Friend", "Boris Friend", "Local Tester" }, rows.Select(r => r.labelName.text));
		Assert.EndsWith("Level 12", rows[0].labelLevel.text);
		Assert.All(rows, r => Assert.NotNull(r.textureItem.mainTexture));
		// A picture already cached still calls back the one waiting for it.
		bool loaded = false;
		// A new FacebookUser whose image is already loaded still runs its callback, and does so
		// before LoadImage returns.
		new FacebookUser("100002").LoadImage(() => loaded = true);
		Assert.True(loaded);

		Click(window.transform.Find("LeaderBoardTabButton").gameObject);
		Assert.False(window.FriendsTab.gameObject.activeSelf);
		FacebookLeaderBoardItem[] leaders = window.leaderGrid.GetComponentsInChildren<FacebookLeaderBoardItem>();
		Assert.Equal(new[] { "Boris Klein", "Carla Diaz", "Dmitri Orlov", "Eva Lund", "Player 1" }, leaders.Select(r => r.labelName.text));
		Assert.All(leaders, r => Assert.NotNull(r.textureItem.mainTexture));

		Click(window.inviteButton);
		Assert.Equal("100002,100003,100004", FB.AppRequests.Single()["to"]);
		// The invite goes out as one app request to three ids, and the window then destroys
		// itself.
		Assert.True(window == null);
	}

	[Fact]
	public void InviteDialogPagesThroughInvitableFriendsAndInvitesThePickedOnes()
	{
		BootLobby();
		Press(button.gameObject);
		GameObject prefab = EngineHost.NewPrefab("FBInviteWP8Dialog");
		UIFBInviteWP8Dialog d = prefab.AddComponent<UIFBInviteWP8Dialog>();
		d.friendsGrid = EngineHost.NewPrefab("Grid", prefab.transform).AddComponent<UIGrid>();
		d.blankItem = EngineHost.NewPrefab("Item", d.friendsGrid.transform).AddComponent<UIFacebookInviteableFriend>();
		d.blankItem.labelName = EngineHost.NewPrefab("Name", d.blankItem.transform).AddComponent<UILabel>();
		d.blankItem.img = EngineHost.NewPrefab("Picture", d.blankItem.transform).AddComponent<UITexture>();
		d.blankItem.toggle = Toggle(d.blankItem.transform, "Toggle", d.blankItem, "OnToogleSelect", false);
		d.buttonNext = Button(prefab.transform, "Next", d, "OnNextClick");
		d.buttonPrev = Button(prefab.transform, "Prev", d, "OnPrevClick");
		Button(prefab.transform, "Invite", d, "OnInviteClick");
		// The dialog is instantiated directly, not loaded as a resource. rows is a function
		// because each page refills the grid.
		UIFBInviteWP8Dialog dialog = ((GameObject)Object.Instantiate(prefab)).GetComponent<UIFBInviteWP8Dialog>();
		System.Func<UIFacebookInviteableFriend[]> rows = () => dialog.friendsGrid.GetComponentsInChildren<UIFacebookInviteableFriend>();
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { "Alice Moore", "Ben Carter", "Chloe Evans", "Daniel Fox", "Emma Green" }, rows().Select(r => r.labelName.text));
		Assert.All(rows(), r => Assert.NotNull(r.img.mainTexture));
		// Each page holds five rows, and the first page has no previous button.
		Assert.False(dialog.buttonPrev.activeSelf);

		Click(rows()[1].toggle.gameObject);
		Click(dialog.buttonNext);
		Assert.Equal("Felix Hart", rows()[0].labelName.text);
		Click(rows()[2].toggle.gameObject);
		Click(dialog.buttonPrev);
		// Back on page one, the row picked before paging is still checked. Row 0 is then picked
		// and unpicked, so it is not sent.
		Assert.True(rows()[1].toggle.value);
		Click(rows()[0].toggle.gameObject);
		Click(rows()[0].toggle.gameObject);

		Click(dialog.transform.Find("Invite").gameObject);
		// The two ids are the pick from page one and the pick from page two.
		Assert.Equal("200002,200008", FB.AppRequests.Single()["to"]);
		Assert.True(dialog == null);
	}

	[Fact]
	public void SharingANewGameSignsInThenPostsToTheFeedAndPayCreditsNothing()
	{
		GameObject prefab = EngineHost.NewPrefab("GameAvailableDialog");
		UINewGameAvailable d = prefab.AddComponent<UINewGameAvailable>();
		d.gameIcon = EngineHost.NewPrefab("Icon", prefab.transform).AddComponent<UITexture>();
		d.spriteOk = new Texture2D(8, 8);
		d.shareWithFbToggle = EngineHost.NewPrefab("Share", prefab.transform).AddComponent<UIToggle>();
		d.buttonOk = EngineHost.NewPrefab("Ok", prefab.transform).AddComponent<UITexture>();
		d.buttonOk.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(d, "PlayGame"));
		EngineHost.RegisterResource("prefabs/GameAvailableDialog", prefab);
		BootLobby();
		MessageGameAvailable message = new MessageGameAvailable(new JSON("{\"options\":{\"game_id\":1}}"));
		// With canPlayNow false, the event opens the dialog built from the registered prefab.
		message.canPlayNow = false;
		EventAggregator.CallEvent(ESlotEvent.SlotEventShowGameAvailableWin, message);
		UINewGameAvailable dialog = Object.FindObjectOfType<UINewGameAvailable>();

		Click(dialog.shareWithFbToggle.gameObject);
		Click(dialog.buttonOk.gameObject);
		// Sharing signed the user in although the login button was never pressed, then posted the
		// feed entry with a picture on the server's domain.
		Assert.True(FB.IsLoggedIn);
		Assert.Equal("I opened \"Red Slot\" in Patrician Slots!", FB.FeedPosts.Single()["description"]);
		Assert.Equal(domain + "/static/fb/red_slot.png", FB.FeedPosts.Single()["picture"]);

		float money = Player.current.money1;
		// A canvas payment that ends cancelled leaves money1 unchanged. Eight seconds gives the
		// payment flow time to finish.
		FacebookManager.current.Pay("coins_1");
		EngineHost.RunFor(8f);
		Assert.Equal("cancelled", FB.Canvas.Payments.Single()["status"]);
		Assert.Equal(money, Player.current.money1);
	}
}
