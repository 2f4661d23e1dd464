/*
 * Plays game 1 through scripted spin outcomes and checks the dialog or state that each command
 * produces. The commands covered are free spins, symbol highlights, level-ups, new games, rate-us
 * and promotions. Serve writes the outcome list and any other data files. Open registers a lobby
 * and the slot scene, boots and opens the game, taking an optional build hook that adds scene
 * parts such as the free-spin controls. Dialog prefabs are built and registered under prefabs/
 * before the spin that shows them. AssertQueueWentOn ends most tests by proving that the queue
 * reached the next paid spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The commands of a spin reply (MessageSpinResult.ParseCommands), driven by the server stand-in's
/// outcomes for game 1, and the event queue going on after each dialog that paused it.
/// </summary>
public class CommandTests : GameTest
{
	/// <summary>
	/// Five reels of three symbols each, shared by every outcome so that only commands and wins
	/// vary.
	/// </summary>
	const string Reels = "\"reels\": {\"values\": [[1,4,2],[5,2,6],[3,6,1],[2,1,5],[6,3,4]]}";
	const string Win = ", \"win\": {\"list\": [{\"line\": 1, \"win\": 5, \"symbol\": 3, \"pos\": [[1],[1],[1],[],[]]}]}";
	SlotScene scene;
	UIFreeSpinsControlsGroup group;

	static string Outcome(string commands = "", string win = "")
	{
		// Commands are inserted into the JSON array as given, so callers pass whole command
		// objects and join several outcomes with commas.
		return "{" + Reels + win + ", \"commands\": [" + commands + "]}";
	}

	/// <summary>The server with these spin outcomes for game 1 (and other data files).</summary>
	void Serve(string outcomes, params (string, string)[] data)
	{
		// outcomes.json is appended after the caller's data files, and every outcome belongs to
		// game id 1.
		StartServer(data.Append(("outcomes.json", "{\"1\": [" + outcomes + "]}")).ToArray());
	}

	/// <summary>Boots into a lobby that holds its LobbyScreen, then opens game 1 as the lobby's play button does.</summary>
	void Open(Action<SlotScene> build = null)
	{
		// Registered before Boot so that the lobby loaded at boot holds a LobbyScreen.
		EngineHost.RegisterScene("lobby", () => new GameObject("Lobby").AddComponent<LobbyScreen>());
		Boot();
		scene = SlotScene.Register("red_slot", 1);
		// onBuild is set before Open so the hook can add parts while the scene is built.
		scene.onBuild = build;
		Assert.True(scene.Open());
	}

	/// <summary>The scene's free-spin group: bottom panel with the counters, multiplier panel.</summary>
	void FreeSpinControls(SlotScene s)
	{
		// The panels' positions are what the tests read to see the free-spin group move in and
		// out.
		group = s.root.AddComponent<UIFreeSpinsControlsGroup>();
		group.bottomPanel = Child<Transform>(group, "BottomPanel");
		group.labelSpinRem = Child<UILabel>(group.bottomPanel, "Rem");
		group.labelSpinCur = Child<UILabel>(group.bottomPanel, "Cur");
		group.multiPanel = Child<Transform>(group, "MultiPanel");
		group.multiLabel = Child<UILabel>(group.multiPanel, "Multi");
	}

	static T Live<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>Runs until the dialog shows, then a second more as a player reads it.</summary>
	static T Shown<T>() where T : Component
	{
		Assert.True(EngineHost.RunUntil(() => Live<T>() != null, 30f), typeof(T).Name + " did not show");
		EngineHost.RunFor(1f);
		return Live<T>();
	}

	/// <summary>A dialog prefab registered under prefabs/{name}.</summary>
	static T Dialog<T>(string name) where T : Component
	{
		GameObject go = EngineHost.NewPrefab(name);
		// The component returned is on the prefab; tests call Shown afterwards to get the live
		// copy.
		EngineHost.RegisterResource("prefabs/" + name, go);
		return go.AddComponent<T>();
	}

	/// <summary>A child of a prefab (an asset) or of a scene object.</summary>
	static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject go = EngineHost.NewPrefab(name, parent.transform);
		// Every GameObject already has a Transform, and a second one cannot be added, so the
		// existing one is fetched.
		return typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	/// <summary>A button child named after the dialog method its click calls (with the button itself when sender is set).</summary>
	static void Button(MonoBehaviour dialog, string method, bool sender = false)
	{
		GameObject go = EngineHost.NewPrefab(method, dialog.transform);
		go.AddComponent<BoxCollider>();
		EventDelegate call = new EventDelegate(dialog, method);
		if (sender)
			call.parameters = new[] { new EventDelegate.Parameter(go, null) };
		go.AddComponent<UIButton>().onClick.Add(call);
	}

	static void Click(Component dialog, string child)
	{
		// Finds the button by its method name, which Button uses as the child's name.
		dialog.transform.Find(child).gameObject.SendMessage("OnClick");
	}

	/// <summary>The queue reached its CanSpin: tapping spin takes a new paid spin (stake 0.5 x 20).</summary>
	void AssertQueueWentOn()
	{
		float money = Player.current.money1;
		// Taps on every frame until the balance drops by exactly 10 coins, the 0.5 bet times 20
		// lines, which marks one real paid spin.
		Assert.True(EngineHost.RunUntil(() =>
		{
			SlotScene.Tap(scene.spin);
			return Player.current.money1 == money - 10f;
		}, 10f), "no spin after the dialog");
	}

	[Fact]
	public void AQueueThatRanToItsEndRunsAgain()
	{
		Boot();
		int calls = 0;
		// The listener counts each firing of the empty-queue event.
		EventAggregator.AddListener(ESlotEvent.QueueEventEmptyEvent, m => calls++);
		EventAggregator.AddEventToQueue(ESlotEvent.QueueEventEmptyEvent, null, 0.1f);
		EventAggregator.ExecuteQueue();
		EngineHost.RunFor(1f);
		// Running the queue again after it has emptied must fire the event a second time, so calls
		// ends at 2 and not 1.
		EventAggregator.ExecuteQueue();
		EngineHost.RunFor(1f);
		Assert.Equal(2, calls);
	}

	[Fact]
	public void FreeSpinsPlayByThemselvesWithoutStakeThenShowTheirWinAndClosingGoesOn()
	{
		// Outcomes, in order: a spin granting 2 free spins, two winning spins, and a plain one for
		// the final paid spin.
		Serve(Outcome("{\"name\": \"StartFreeSpins\", \"options\": 2}") + "," + Outcome("", Win) + "," + Outcome("", Win) + "," + Outcome());
		Open(FreeSpinControls);
		UIFreeSpinsResultWindow window = Dialog<UIFreeSpinsResultWindow>("FreeSpinsResultDialog");
		window.freeSpinsCount = Child<UILabel>(window, "Count");
		window.freeSpinsReward = Child<UILabel>(window, "Reward");
		Button(window, "CloseWindow");

		SlotScene.Tap(scene.spin);
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "+2 FREE SPINS"), 20f));
		// 9990 is the balance after one 10-coin stake, before any free spin has paid.
		Assert.Equal(9990f, Player.current.money1);
		// The free-spin bottom panel rises to y -356 when free spins start and is expected back at
		// -500 once they end.
		Assert.Equal(new Vector3(0, -356, 0), group.bottomPanel.localPosition);
		Assert.Equal(new Vector3(0, 374, 0), group.multiPanel.localPosition);
		Assert.True(EngineHost.RunUntil(() => group.labelSpinRem.text == "2", 5f));

		// No tap: the first free spin follows and counts.
		Assert.True(EngineHost.RunUntil(() => group.labelSpinCur.text == "1", 20f));
		Assert.Equal("1", group.labelSpinRem.text);
		Assert.Equal("X1", group.multiLabel.text);

		window = Shown<UIFreeSpinsResultWindow>();
		Assert.Equal("2", window.freeSpinsCount.text);
		Assert.Equal("5", window.freeSpinsReward.text);
		Assert.Equal(9995f, Player.current.money1);
		Assert.True(EngineHost.RunUntil(() => group.bottomPanel.localPosition.y == -500f, 5f));

		Click(window, "CloseWindow");
		AssertQueueWentOn();
	}

	[Fact]
	public void FreeSpinsLeftInTheSavedStateResumeWhenTheGameLoadsAndAHiddenWinSkipsItsWindow()
	{
		// Outcomes: the free-spin grant taken by the direct request below, one for the free spin,
		// and one for the following paid spin.
		Serve(Outcome("{\"name\": \"StartFreeSpins\", \"options\": 1}") + "," + Outcome() + "," + Outcome());
		// The spin that won them was played before this start, by the same device's player.
		PlayerPrefs.SetString("device_id", "default");
		WWWForm form = new WWWForm();
		form.AddField("game_id", 1);
		form.AddField("bet", "0.5");
		form.AddField("lines", 20);
		// A direct post to the spin API plays the winning spin outside the game, and its reply
		// must report one saved free spin.
		WWW www = new WWW(domain + "/api/v1/games/spin", form);
		Assert.True(EngineHost.RunUntil(() => www.isDone) && www.text.Contains("\"free_spins\":1"));
		Open(FreeSpinControls);
		// The result dialog is registered, but the test expects it never to show, because the free
		// spin won nothing.
		Dialog<UIFreeSpinsResultWindow>("FreeSpinsResultDialog");

		Assert.Equal(new Vector3(0, -356, 0), group.bottomPanel.localPosition);
		Assert.True(EngineHost.RunUntil(() => group.labelSpinRem.text == "1", 5f));
		float money = Player.current.money1;
		SlotScene.Tap(scene.spin);
		Assert.True(EngineHost.RunUntil(() => group.labelSpinCur.text == "1", 20f));
		// The free spin costs nothing, so the balance is unchanged after the tap.
		Assert.Equal(money, Player.current.money1);

		// The free spins won nothing: no window, and the queue goes on by itself.
		AssertQueueWentOn();
		Assert.Null(Live<UIFreeSpinsResultWindow>());
		Assert.Equal(-500f, group.bottomPanel.localPosition.y);
	}

	[Fact]
	public void HighlightSymbolsShowsTheListedPositionsExtraActive()
	{
		Serve(Outcome("{\"name\": \"HighlightSymbols\", \"options\": {\"pos\": [[0],[1],[2],[],[]], \"symbol_id\": 9}}"));
		// Every symbol gets its own activeExSprite, so a highlighted cell can be told apart by its
		// sprite.
		Open(s => s.slot.symbolsInfo.ForEach(info => info.activeExSprite = new Sprite()));
		// extra checks one cell by reel and row, and is true when that symbol shows its
		// extra-active sprite.
		Func<int, int, bool> extra = (reel, row) =>
		{
			UISymbol symbol = scene.At(reel, row);
			return symbol != null && ((SpriteRenderer)symbol.renderer).sprite == symbol.symbol.activeExSprite;
		};

		SlotScene.Tap(scene.spin);
		Assert.True(EngineHost.RunUntil(() => extra(0, 0), 20f));
		Assert.True(extra(1, 1) && extra(2, 2));
		// pos lists row 0 on reel 0, row 1 on reel 1 and row 2 on reel 2, with reels 3 and 4
		// empty; neighbouring cells must stay plain.
		Assert.False(extra(0, 1) || extra(1, 0) || extra(2, 1) || extra(3, 0) || extra(3, 1) || extra(4, 2));
	}

	[Fact]
	public void ANewLevelShowsItsDialogReloadsStepsPricesAndScoreAndCollectPaysTheReward()
	{
		// Level thresholds are 0, 10 and 1000, with 500 per level, so reaching level 2 must show 2
		// x 500 = 1000 coins.
		Serve(Outcome() + "," + Outcome(), ("settings.json", "{\"levels\": [0, 10, 1000], \"levelup_reward_per_level\": 500}"));
		Open();
		List<InAppInfo> prices = PriceManager.GetPrice();
		// Signing in through the Facebook button event is expected to reload the prices, giving a
		// new list to compare against.
		EventAggregator.CallEvent(ESlotEvent.SlotEventFBButtonLoginClick);
		// The signed-in player's prices come first.
		Assert.True(EngineHost.RunUntil(() => PriceManager.GetPrice() != prices, 5f));
		prices = PriceManager.GetPrice();
		UILevelUpDialog dialog = Dialog<UILevelUpDialog>("LevelUpDialog");
		dialog.LabelLevel = Child<UILabel>(dialog, "Level");
		dialog.LabelReward = Child<UILabel>(dialog, "Reward");
		Button(dialog, "OnCollectClick", true);
		// max_lines is lowered to 1 so that its return to 20 shows the steps were reloaded after
		// the level-up.
		scene.slot.max_lines = 1;
		Func<string> scores = () =>
		{
			string text = null;
			// text stays null unless the callback has run by the time FB.API returns.
			FB.API(FB.AppId + "/scores", Facebook.HttpMethod.GET, r => text = r.Text);
			return text;
		};

		SlotScene.Tap(scene.spin);
		dialog = Shown<UILevelUpDialog>();
		Assert.Equal("2", dialog.LabelLevel.text);
		Assert.Equal("1000 coins", dialog.LabelReward.text);
		Assert.Equal(2, Player.current.level);
		Assert.True(EngineHost.RunUntil(() => scene.slot.max_lines == 20 && PriceManager.GetPrice() != prices, 5f));
		Assert.Contains("\"score\":2", scores());

		float money = Player.current.money1;
		Click(dialog, "OnCollectClick");
		Assert.True(EngineHost.RunUntil(() => Live<UILevelUpDialog>() == null, 5f));
		// Collect adds exactly the 1000-coin reward.
		Assert.Equal(money + 1000f, Player.current.money1);
		AssertQueueWentOn();
	}

	[Fact]
	public void NewGameAvailableShowsTheGamesIconAndPlayDownloadsAndRunsItAndShares()
	{
		Serve(Outcome("{\"name\": \"NewGameAvailable\", \"options\": {\"game_id\": 2}}"));
		Open();
		// The lobby's tile has cached the game's icon.
		ResourcesTools.SaveGameIcon(Player.GetGame(2), new Texture2D(16, 8));
		UINewGameAvailable dialog = Dialog<UINewGameAvailable>("GameAvailableDialog");
		dialog.gameIcon = Child<UITexture>(dialog, "Icon");
		dialog.buttonOk = Child<UITexture>(dialog, "Ok");
		dialog.buttonOk.mainTexture = new Texture2D(4, 4);
		dialog.spriteOk = new Texture2D(4, 4);
		dialog.shareWithFbToggle = Child<UIToggle>(dialog, "Share");
		Button(dialog, "PlayGame");

		SlotScene.Tap(scene.spin);
		dialog = Shown<UINewGameAvailable>();
		Assert.Equal(16, dialog.gameIcon.mainTexture.width);
		// The share toggle is clicked before play, so the test expects one feed post when the game
		// runs.
		Click(dialog, "Share");
		Click(dialog, "PlayGame");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "cleopatra_slot", 20f));
		Assert.True(ResourcesTools.isGameCached(Player.GetGame(2)));
		Assert.Contains("Cleopatra", FB.FeedPosts.Single()["description"]);
	}

	[Fact]
	public void RateUsOpensTheStorePageAndClosingGoesOn()
	{
		Serve(Outcome("{\"name\": \"ShowRateUs\"}") + "," + Outcome());
		Open();
		Button(Dialog<UIRateUsDialog>("RateUsDialog"), "OnRateClick");

		SlotScene.Tap(scene.spin);
		Click(Shown<UIRateUsDialog>(), "OnRateClick");
		// Exactly one URL is opened by the rate click.
		Assert.Equal("http://store.example/slot", EngineHost.OpenedUrls.Single());
		AssertQueueWentOn();
	}

	[Fact]
	public void APromotionShowsItsSaleThatTheSaleButtonShowsAgainAndBuyBuysItsPack()
	{
		// The promotion names its pack, text and a 60-second timer; the second outcome serves the
		// paid spin that follows.
		Serve(Outcome("{\"name\": \"ShowPromotionWindow\", \"options\": {\"type\": \"sale\", \"packet\": \"coins_pack_2\", \"text\": \"Sale!\", \"seconds\": 60}}") + "," + Outcome());
		UIHudSaleButton sale = null;
		Open(s => sale = Child<UIHudSaleButton>(s.root.transform, "SaleButton"));
		UIPromotionDialog dialog = Dialog<UIPromotionDialog>("PromotionWindow");
		dialog.labelText = Child<UILabel>(dialog, "Text");
		dialog.labelTimer = Child<UILabel>(dialog, "Timer");
		Button(dialog, "OnCloseClick");
		Button(dialog, "OnBuyClick");

		SlotScene.Tap(scene.spin);
		dialog = Shown<UIPromotionDialog>();
		Assert.Equal("Sale!", dialog.labelText.text);
		// The sale timer outlives the closed dialog, so the HUD sale button can show the promotion
		// again.
		Assert.NotNull(TimerSale.current);
		Click(dialog, "OnCloseClick");
		AssertQueueWentOn();

		SlotScene.Tap(sale);
		dialog = Shown<UIPromotionDialog>();
		// From 60 seconds, the timer must read at most one minute in hh:mm:ss.
		Assert.Matches("^00:0[01]:[0-5][0-9]$", dialog.labelTimer.text);
		// With TestPaid set, the test expects the purchase of coins_pack_2 to succeed and credit
		// 33000 coins.
		OpenIAB.Store.TestPaid = true;
		float money = Player.current.money1;
		Click(dialog, "OnBuyClick");
		Assert.Equal("coins_pack_2", OpenIAB.Store.Purchases.Single().Sku);
		Assert.True(EngineHost.RunUntil(() => Player.current.money1 == money + 33000f, 5f));
	}
}
