/*
 * Builds each bonus game's prefab in code, wiring child objects, NGUI buttons and labels into the
 * controller's fields. It then drives one spin whose scripted outcome carries a StartBonusGame
 * command. Play boots with that outcome list, registers the slot scene with the prefab as its
 * bonus game, taps spin, and waits for the bonus animation clone and then for the live controller.
 * Click fails on a click whose collider is off, so the tests also check that each game locks its
 * inputs at the right moments. Four tests end in AssertFreeSpinsRun; the red hat test checks a
 * coin payout instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The five bonus games, each played through from the spin whose outcome starts it: the slot shows
/// its bonus_anim, then brings in bonus_game (built here as its prefab holds it) with the server's
/// options; the player plays it by clicks, and its finish sends the choice that the server pays.
/// </summary>
public class BonusGameTests : GameTest
{
	/// <summary>
	/// Kept from Play so the red hat test can tap spin again after its bonus game ends.
	/// </summary>
	SlotScene scene;

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		// Giving a parent puts the new object under it, so the component ends up inside the
		// prefab's hierarchy.
		return EngineHost.NewPrefab(name, parent.transform).AddComponent<T>();
	}

	// The inspector's NGUI wiring: a click on go calls method on target (with arg when given).
	static BoxCollider Button(GameObject go, MonoBehaviour target, string method, Object arg = null)
	{
		EventDelegate del = new EventDelegate(target, method);
		// With arg, the delegate passes that object as its one parameter, so one handler such as
		// OnMummyClick can tell which of several children was clicked.
		if (arg != null)
			del.parameters = new[] { new EventDelegate.Parameter(arg, "") };
		go.AddComponent<UIButton>().onClick.Add(del);
		// The collider is returned so callers can keep it, as the basket's _collider does, and so
		// Click can check whether it is enabled.
		return go.AddComponent<BoxCollider>();
	}

	// A start or finish window: a panel with a button calling method and a label.
	static UIPanel Window(GameObject root, MonoBehaviour ctrl, string method)
	{
		UIPanel w = Add<UIPanel>(root, method);
		// The button is created before the label, so it is child 0, which is the child ClickButton
		// clicks.
		Button(EngineHost.NewPrefab("Button", w.transform), ctrl, method);
		// &value is the placeholder the finish window is expected to fill with the win, as in "You
		// won 3".
		Add<UILabel>(w.gameObject, "Label").text = "You won &value";
		return w;
	}

	static UILabel Label(UIPanel window)
	{
		// The true argument includes inactive children, because the finish window is hidden until
		// the game ends.
		return window.GetComponentInChildren<UILabel>(true);
	}

	// A player's click reaches an object only while its collider is on.
	static void Click(Component c)
	{
		Collider col = c.GetComponent<Collider>();
		// Fails the test instead of delivering the click when the collider is disabled; an object
		// with no collider always takes the click.
		Assert.True(col == null || col.enabled, c.name + " takes no clicks");
		c.SendMessage("OnClick");
	}

	static void ClickButton(UIPanel window)
	{
		Click(window.transform.GetChild(0));
	}

	static void RunUntil(System.Func<bool> done)
	{
		// Each wait fails the test after 30 seconds of frames instead of hanging.
		Assert.True(EngineHost.RunUntil(done, 30f));
	}

	// Boots with a first spin whose outcome starts the bonus game with options (plain spins after
	// it), opens the slot with the prefab of game as its bonus game, spins, and returns the live game.
	T Play<T>(T game, string options) where T : Component
	{
		// Reel values for an ordinary spin; the bonus outcome below puts an 8 on the diagonal of
		// the first three reels instead.
		string plain = "{\"reels\": {\"values\": [[1, 4, 2], [5, 2, 6], [3, 6, 1], [2, 1, 5], [6, 3, 4]]}}";
		string bonus = "{\"reels\": {\"values\": [[8, 1, 3], [2, 8, 5], [4, 6, 8], [1, 5, 2], [3, 2, 6]]}, "
			+ "\"commands\": [{\"name\": \"StartBonusGame\", \"options\": " + options + "}]}";
		// Game 1's outcome list holds the bonus spin first and one plain spin after it, so any
		// spin after the bonus game is plain.
		Boot(("outcomes.json", "{\"1\": [" + bonus + ", " + plain + "]}"));
		scene = SlotScene.Register("red_slot", 1);
		// The prefab is passed, not a live instance; Play finds the live copy by type afterwards.
		scene.bonus_game = game.gameObject;
		scene.bonus_anim = EngineHost.NewPrefab("BonusAnim");
		Assert.True(scene.Open());
		SlotScene.Tap(scene.spin);
		// The animation clone must appear and be gone again before the bonus game counts as
		// started, which the Assert.Null below checks.
		RunUntil(() => GameObject.Find("BonusAnim(Clone)") != null);
		RunUntil(() => Object.FindObjectOfType<T>() != null);
		Assert.Null(GameObject.Find("BonusAnim(Clone)"));
		// One more frame lets the new bonus game run once before the test reads its state.
		EngineHost.Step();
		return Object.FindObjectOfType<T>();
	}

	// The reloaded state holds the free spins won; they start when the dialog is gone, and the
	// queue runs them on.
	static void AssertFreeSpinsRun(int won)
	{
		// The free-spin count is checked as soon as it equals won, before any free spin has
		// started.
		RunUntil(() => SlotGame.current.free_spins == won);
		Assert.Equal(0, SlotGame.current.current_free_spin);
		// Reaching the second free spin with no taps shows the queue goes on by itself; by then
		// two are used, which leaves won - 2.
		RunUntil(() => SlotGame.current.current_free_spin == 2);
		Assert.Equal(won - 2, SlotGame.current.free_spins);
	}

	[Fact]
	public void CleopatraRaceWinsThePickedRunnersFreeSpins()
	{
		GameObject prefab = EngineHost.NewPrefab("CleopatraBonus");
		prefab.AddComponent<UIPanel>();
		CleopatraBonusGameController c = prefab.AddComponent<CleopatraBonusGameController>();
		c.startWindow = Window(prefab, c, "StartRace");
		c.finishWindow = Window(prefab, c, "FinishRace");
		c.winLabel = Label(c.finishWindow);
		c.chestOpenedSprite = new Sprite();
		c.mummys = new List<Transform>();
		c.chests = new List<SpriteRenderer>();
		c.winLabels = new List<UILabel>();
		for (int i = 0; i < 5; i++)
		{
			GameObject m = EngineHost.NewPrefab("Mummy" + i, prefab.transform);
			m.AddComponent<SpriteRenderer>();
			m.AddComponent<Animator>();
			Button(m, c, "OnMummyClick", m.transform);
			c.mummys.Add(m.transform);
			c.chests.Add(Add<SpriteRenderer>(prefab, "Chest" + i));
			c.winLabels.Add(Add<UILabel>(prefab, "Win" + i));
		}

		// The options array gives each of the five runners its value; the runner picked below,
		// index 2, holds 3, which becomes the win.
		CleopatraBonusGameController game = Play(c, "{\"array\": [1, 2, 3, 4, 5]}");
		Assert.Equal("3", game.winLabels[2].text);
		Assert.Equal("idle", game.mummys[0].GetComponent<Animator>().lastPlayedState);
		ClickButton(game.startWindow);
		Click(game.mummys[2]);
		// Once a runner is picked, the other runners stop taking clicks.
		Assert.False(game.mummys[4].collider.enabled);
		EngineHost.RunFor(3.3f);
		// After the countdown the fastest lane (value 5, 0.8 s) is home, the slowest still runs.
		Assert.Equal(900f, game.mummys[4].localPosition.x);
		// The lane that has finished shows the opened chest while the slower lanes are still
		// walking.
		Assert.Same(game.chestOpenedSprite, game.chests[4].sprite);
		Assert.Equal("zombie_walk", game.mummys[0].GetComponent<Animator>().lastPlayedState);
		RunUntil(() => game.finishWindow.gameObject.activeSelf);
		// At the finish every runner is back to idle and every chest, including the first one, is
		// open.
		Assert.Equal("idle", game.mummys[0].GetComponent<Animator>().lastPlayedState);
		Assert.Same(game.chestOpenedSprite, game.chests[0].sprite);
		// The picked runner's win label turns green.
		Assert.Equal(Color.green, game.winLabels[2].color);
		Assert.Equal("You won 3", game.winLabel.text);
		ClickButton(game.finishWindow);
		AssertFreeSpinsRun(3);
	}

	[Fact]
	public void ElvisPaysByTheMissesBeforeTheWinner()
	{
		GameObject prefab = EngineHost.NewPrefab("ElvisBonus");
		ElvisBonusGameController c = prefab.AddComponent<ElvisBonusGameController>();
		c.StartWindow = Window(prefab, c, "StartGame");
		c.FinishWindow = Window(prefab, c, "FinishGame");
		c.LabelResult = Label(c.FinishWindow);
		for (int i = 0; i < 3; i++)
		{
			GameObject e = EngineHost.NewPrefab("Elvis" + i, prefab.transform);
			e.AddComponent<UI2DSprite>();
			Add<UI2DSprite>(e, "CurtainLeft");
			Add<UI2DSprite>(e, "CurtainRight");
			Button(e, c, "OnSelectElvis", e);
			c.elvises.Add(e.transform);
			c.elvis_sprites.Add(new Sprite());
		}

		// array sets each Elvis's sprite one-based, so Elvis 2 with value 1 shows
		// elvis_sprites[0]. win_items pays by the number of misses, so one miss before the winner
		// pays win_items[1], which is 5.
		ElvisBonusGameController game = Play(c, "{\"array\": [2, 3, 1], \"win_items\": [8, 5, 3]}");
		Assert.Same(game.elvis_sprites[0], game.elvises[2].GetComponent<UI2DSprite>().sprite2D);
		ClickButton(game.StartWindow);
		Click(game.elvises[0]);
		// A miss leaves the other Elvises clickable; after the next pick finds the winner, they
		// are locked.
		Assert.True(game.elvises[1].collider.enabled);
		Click(game.elvises[2]);
		Assert.False(game.elvises[1].collider.enabled);
		RunUntil(() => game.FinishWindow.gameObject.activeSelf);
		// Child 0 is CurtainLeft; its x scale shrunk to 0.2 is the opened curtain the test
		// expects.
		Assert.Equal(0.2f, game.elvises[0].GetChild(0).localScale.x, 3);
		Assert.Equal("You won 5", game.LabelResult.text);
		ClickButton(game.FinishWindow);
		AssertFreeSpinsRun(5);
	}

	[Fact]
	public void RedHatBasketPaysItsCoinsAndGivesControlBack()
	{
		GameObject prefab = EngineHost.NewPrefab("RedHatBonus");
		prefab.AddComponent<UIPanel>();
		RedHatBousGame c = prefab.AddComponent<RedHatBousGame>();
		c.startWindow = Window(prefab, c, "StartGame");
		c.finishWindow = Window(prefab, c, "FinishGame");
		c.winLabel = Label(c.finishWindow);
		c.baskets = new RedHatBasketController[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject b = EngineHost.NewPrefab("Basket" + i, prefab.transform);
			b.AddComponent<UITexture>();
			RedHatBasketController basket = c.baskets[i] = b.AddComponent<RedHatBasketController>();
			basket._collider = Button(b, basket, "OnBasketClick");
			basket.wraptexture = Add<UITexture>(b, "Wrap");
			basket.prizetexture = Add<UITexture>(b, "Prize");
		}

		// The prize money1 pays coins instead of free spins, and picking basket 3 reveals 40.
		RedHatBousGame game = Play(c, "{\"array\": [10, 20, 30, 40, 50], \"prize\": \"money1\"}");
		// Baskets take no clicks until the start window's button is pressed.
		Assert.False(game.baskets[3]._collider.enabled);
		ClickButton(game.startWindow);
		Click(game.baskets[3]);
		Assert.False(game.baskets[0]._collider.enabled);
		RunUntil(() => game.finishWindow.gameObject.activeSelf);
		// The picked basket's wrap fades to alpha 0, which uncovers its prize label.
		Assert.Equal(0f, game.baskets[3].wraptexture.alpha);
		UILabel picked = game.baskets[3].GetComponentInChildren<UILabel>();
		Assert.Equal("40", picked.text);
		Assert.Equal(Color.green, picked.color);
		// Unpicked baskets are revealed too, each showing its own array value.
		Assert.Equal("10", game.baskets[0].GetComponentInChildren<UILabel>().text);
		Assert.Equal("You won 40", game.winLabel.text);
		float money = Player.current.money1;
		ClickButton(game.finishWindow);
		RunUntil(() => game == null);
		// The 40 is paid as a multiple of the bet, and it is credited by the time the game object
		// is destroyed.
		money += 40 * SlotGame.current.bet;
		Assert.Equal(money, Player.current.money1);
		// No free spins: the player spins again, which costs the stake.
		SlotScene.Tap(scene.spin);
		// A paid spin takes bet times lines, which shows that no free spins were granted.
		RunUntil(() => Player.current.money1 == money - SlotGame.current.bet * SlotGame.current.lines);
	}

	[Fact]
	public void SnowDiggersDigAndThePickedOnePays()
	{
		GameObject prefab = EngineHost.NewPrefab("SnowBonus");
		SnowBonusGameController c = prefab.AddComponent<SnowBonusGameController>();
		prefab.AddComponent<BoxCollider>();
		c.StartWindow = Window(prefab, c, "OnStartDigGame");
		c.FinishWindow = Window(prefab, c, "FinishBonusGame");
		c.labelWin = Label(c.FinishWindow);
		// The atlas holds the dwarf frame names, so the digging animation has sprite names to
		// cycle through.
		UIAtlas atlas = EngineHost.NewPrefab("SnowAtlas").AddComponent<UIAtlas>();
		atlas.spriteNames.AddRange(new[] { "mg_dwarf_01", "mg_dwarf_02", "mg_dwarf_03" });
		for (int i = 0; i < 4; i++)
		{
			GameObject lane = EngineHost.NewPrefab("Digger" + i, prefab.transform);
			SnowDiggerController d = lane.AddComponent<SnowDiggerController>();
			d._collider = lane.AddComponent<BoxCollider>();
			d.diggerSprite = Add<UISprite>(lane, "Dwarf");
			d.diggerSprite.atlas = atlas;
			d.holeSprite = Add<UISprite>(lane, "Hole");
			d.crystalSprite = Add<UISprite>(lane, "Crystal");
			c.diggers.Add(d);
		}

		// win_items gives the four lanes 1, 2, 4 and 8; lane 2, which is picked below, holds 4.
		SnowBonusGameController game = Play(c, "{\"win_items\": [1, 2, 4, 8]}");
		SnowDiggerController[] lanes = game.diggers.ToArray();
		ClickButton(game.StartWindow);
		Click(lanes[2]);
		// Picking one digger locks the others.
		Assert.False(lanes[0]._collider.enabled);
		EngineHost.RunFor(1f);
		// Digger 0 (1 spin) takes 4 s and still digs, its frames running; digger 3 (8) is done.
		Assert.NotEqual("mg_dwarf_01", lanes[0].diggerSprite.spriteName);
		Assert.True(lanes[0].holeSprite.width > 178);
		Assert.Equal(960f, lanes[3].diggerSprite.transform.localPosition.x);
		Assert.Equal("8", lanes[3].crystalSprite.GetComponentInChildren<UILabel>().text);
		RunUntil(() => game.FinishWindow.gameObject.activeSelf);
		Assert.Equal("mg_dwarf_01", lanes[0].diggerSprite.spriteName);
		// At the finish the frame animation component is removed and the dwarf is back on its
		// first frame.
		Assert.Null(lanes[0].diggerSprite.GetComponent<UISpriteAnimation>());
		Assert.Equal(1190, lanes[0].holeSprite.width);
		Assert.Equal("You won 4", game.labelWin.text);
		ClickButton(game.FinishWindow);
		AssertFreeSpinsRun(4);
	}

	[Fact]
	public void SpaceShotRevealsTheHitAsteroidsFreeSpins()
	{
		GameObject prefab = EngineHost.NewPrefab("SpaceBonus");
		SpaceBonusGameController c = prefab.AddComponent<SpaceBonusGameController>();
		c.StartWindow = Window(prefab, c, "OnClickStartGame");
		c.FinishWindow = Window(prefab, c, "OnClickFinishBonusGame");
		c.labelWin = Label(c.FinishWindow);
		c.spaceShip = EngineHost.NewPrefab("Ship", prefab.transform);
		c.shot = EngineHost.NewPrefab("Shot", c.spaceShip.transform);
		c.asteroids = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject a = c.asteroids[i] = EngineHost.NewPrefab("Asteroid" + i, prefab.transform);
			// 300 * i - 300 places the three asteroids at x -300, 0 and 300, all at height 400.
			a.transform.localPosition = new Vector3(300 * i - 300, 400, 0);
			// The 150 x 150 size gives the hit asteroid a width to lose; the test expects 0
			// afterwards.
			a.AddComponent<UISprite>().SetDimensions(150, 150);
			Button(a, c, "OnAsteroidClick", a);
		}

		// array holds each asteroid's free spins; the asteroid hit below, index 1, gives 6.
		SpaceBonusGameController game = Play(c, "{\"array\": [3, 6, 9]}");
		ClickButton(game.StartWindow);
		Click(game.asteroids[1].transform);
		// One shot only: a second asteroid click changes nothing.
		Click(game.asteroids[0].transform);
		RunUntil(() => game.FinishWindow.gameObject.activeSelf);
		// The shot is destroyed after the hit, and == null uses Unity's comparison for destroyed
		// objects.
		Assert.True(game.shot == null);
		Assert.Equal(0, game.asteroids[1].GetComponent<UISprite>().width);
		UILabel hit = game.asteroids[1].GetComponentInChildren<UILabel>();
		Assert.Equal("6", hit.text);
		Assert.Equal(Color.green, hit.color);
		// Missed asteroids are revealed too, each with its own value.
		Assert.Equal("9", game.asteroids[2].GetComponentInChildren<UILabel>().text);
		Assert.Equal("You won 6", game.labelWin.text);
		ClickButton(game.FinishWindow);
		AssertFreeSpinsRun(6);
	}
}
