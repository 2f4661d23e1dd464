/*
 * Drives the lobby's bonus meter and the daily wheel scene through a running server. Each test
 * registers scene builders that create the components and wire their fields, boots into the lobby,
 * then clicks buttons and advances the engine clock. It then checks timer text, segment alphas,
 * button visibility and the player's money. BootLobby has to register both scenes before Boot
 * loads the lobby, and the builders keep the created components in fields that the assertions read
 * afterwards. Money figures start from 10000 coins: each collect adds the configured bonus amount,
 * and a wheel win adds its prize.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 11: the lobby's bonus meter (bonus/info, bonus/collect) and the daily wheel scene.
/// </summary>
public class DailyBonusTests : GameTest
{
	UIDailyBonusControl meter;
	UIButtonLobbyCollectBonus collectBonus;
	UILabel money;
	DailyBonusScreen screen;
	UIDailyBonusSpinButton spin;
	UIDailyBonusCollectButton collect;

	/// <summary>
	/// Creates an empty named object under the given component's transform, so the built hierarchy
	/// nests the way a scene's does.
	/// </summary>
	static Transform Node(Component parent, string name)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent.transform;
		return t;
	}

	/// <summary>
	/// Adds a component of type T to a fresh child node and returns that component.
	/// </summary>
	static T Child<T>(Component parent, string name) where T : Component
	{
		return Node(parent, name).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Sends a press followed by a release, the pair these buttons treat as one click.
	/// </summary>
	static void Click(Component button)
	{
		button.SendMessage("OnPress", true);
		button.SendMessage("OnPress", false);
	}

	/// <summary>The lobby's meter (five segments, timer, coin emitter), collect button and money HUD.</summary>
	void BuildLobby()
	{
		GameObject go = new GameObject("DailyBonus");
		// The object stays inactive while its fields are set, so the meter's startup code runs
		// only when SetActive(true) wakes it, by which time the segments, timer label and emitter
		// are already assigned.
		go.SetActive(false);
		meter = go.AddComponent<UIDailyBonusControl>();
		meter.bonusSegments = Enumerable.Range(0, 5).Select(i => Child<SpriteRenderer>(meter, "segment" + i)).ToArray();
		meter.labelTimer = Child<UILabel>(meter, "timer");
		meter.emitter = Child<ParticleEmitter>(meter, "coins");
		go.SetActive(true);
		// The collect button is made a child of the meter object.
		collectBonus = Child<UIButtonLobbyCollectBonus>(meter, "collect");
		GameObject hud = new GameObject("Money");
		hud.SetActive(false);
		UIHudMoneyControl control = hud.AddComponent<UIHudMoneyControl>();
		money = control.labelMoney = Child<UILabel>(control, "label");
		hud.SetActive(true);
	}

	/// <summary>The wheel scene: ten prize labels on the wheel, 24 flares, spin button, win window.</summary>
	void BuildWheel()
	{
		screen = new GameObject("DailyBonusScreen").AddComponent<DailyBonusScreen>();
		screen.wheelTransform = Node(screen, "wheel");
		screen.labelPrizes = Enumerable.Range(0, 10).Select(i => Child<UILabel>(screen.wheelTransform, "prize" + i)).ToArray();
		screen.flareController = Child<UIFlareController>(screen, "flares");
		screen.flareController.flares = Enumerable.Range(0, 24).Select(i => Child<SpriteRenderer>(screen.flareController, "flare" + i)).ToArray();
		screen.winWindow = Node(screen, "win");
		screen.labelWin = Child<UILabel>(screen.winWindow, "amount");
		spin = Child<UIDailyBonusSpinButton>(screen, "spin");
		spin.bonusScreen = screen;
		collect = Child<UIDailyBonusCollectButton>(screen.winWindow, "collect");
		collect.bonusScreen = screen;
	}

	void BootLobby(params (string file, string text)[] data)
	{
		EngineHost.RegisterScene("lobby", BuildLobby);
		EngineHost.RegisterScene("daily_bonus_wheel", BuildWheel);
		Boot(data);
		// bonus/info answered: the timer label shows only while a timer runs
		Assert.True(EngineHost.RunUntil(() => meter.labelTimer.gameObject.activeSelf == (TimerDailyBonus.current != null) && meter.labelTimer.text != ""));
	}

	[Fact]
	public void LobbyMeterLightsCollectedSegmentsAndCountsDownWhileTheCollectButtonHides()
	{
		// 3725 seconds is 1 h 2 min 5 s between collects.
		StartServer(("settings.json", "{\"bonus_interval_seconds\": 3725}"));
		// no token is the device "default": its player collected one bonus in an earlier session
		PlayerPrefs.SetString("device_id", "default");
		WWW seed = new WWW(domain + "/api/v1/bonus/collect", new WWWForm());
		Assert.True(EngineHost.RunUntil(() => seed.isDone) && seed.text.Contains("\"collected_times\":1"));
		BootLobby();
		EngineHost.RunFor(65f);
		// After 65 seconds, 3725 − 65 = 3660 s remain, shown as 01:01:00. The pattern also accepts
		// a second either way (01:01:0x or 01:00:5x) to allow for frame timing.
		Assert.Matches(@"^01:0(1:0\d|0:5\d)$", meter.labelTimer.text);
		Assert.Equal(1f, meter.bonusSegments[0].color.a);
		Assert.Equal(0f, meter.bonusSegments[1].color.a);
		// While the timer runs, the collect button is neither drawn nor clickable.
		Assert.False(collectBonus.renderer.enabled || collectBonus.collider.enabled);

		// 3665 more seconds bring the total to 3730, past the 3725-second interval, so the timer
		// has ended and the button is back.
		EngineHost.RunFor(3665f, 1f);
		Assert.True(collectBonus.renderer.enabled && collectBonus.collider.enabled);
		Assert.False(meter.labelTimer.gameObject.activeSelf);
	}

	[Fact]
	public void CollectAddsCoinsStartsTheNextTimerAndOnAFullMeterLoadsTheWheel()
	{
		// A 0.3-second interval and a two-segment meter let the second collect fill the meter;
		// each collect pays 250.
		BootLobby(("settings.json", "{\"bonus_interval_seconds\": 0.3, \"bonus_segments\": 2, \"bonus_amount\": 250}"));
		Click(collectBonus);
		Assert.True(EngineHost.RunUntil(() => TimerDailyBonus.current != null));
		EngineHost.RunFor(0.7f);
		Assert.Equal("00:00:01", meter.labelTimer.text);
		Assert.False(collectBonus.renderer.enabled);
		// 10000 starting coins plus the 250 bonus.
		Assert.Equal("$ 10250", money.text);
		Assert.Equal(1f, meter.bonusSegments[0].color.a);

		// the second collect fills the meter: the segments fade and the wheel loads
		Assert.True(EngineHost.RunUntil(() => collectBonus.renderer.enabled));
		Thread.Sleep(300); // the server counts its interval in real time
		Click(collectBonus);
		Assert.True(EngineHost.RunUntil(() => TimerDailyBonus.current != null));
		Assert.True(EngineHost.RunUntil(() => meter.bonusSegments[0].color.a < 1f));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "daily_bonus_wheel"));
		// Two collects: 10000 + 250 + 250.
		Assert.Equal(10500f, Player.current.money1);
		Assert.Equal(10, DailyBonusScreen.prizes.Count);
		// With the server's default wheel data, the drawn prize has a count of 1000.
		Assert.Equal(1000, DailyBonusScreen.prizes[DailyBonusScreen.win_id].count);
	}

	[Fact]
	public void WheelShowsThePrizesSpinsToTheWinAndCollectReturnsToTheLobby()
	{
		// A zero interval and a single segment make the first collect fill the meter; wheel.json
		// replaces the wheel with two prizes.
		BootLobby(("settings.json", "{\"bonus_interval_seconds\": 0, \"bonus_segments\": 1, \"bonus_amount\": 250}"),
			("wheel.json", "{\"values\": [{\"id\": 2, \"type\": \"money1\", \"amount\": 2500}, {\"id\": 1, \"type\": \"money2\", \"amount\": 5}]}"));
		Click(collectBonus);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "daily_bonus_wheel"));
		EngineHost.RunFor(0.5f);
		// Labels follow prize id order, so id 1's 5 comes before id 2's 2500, and a slot with no
		// prize stays empty.
		Assert.Equal(new[] { "5", "2500", "" }, screen.labelPrizes.Take(3).Select(l => l.text));
		Assert.Contains(screen.flareController.flares, f => f.color.a < 1f);

		Click(spin);
		Assert.True(EngineHost.RunUntil(() => screen.labelWin.text != ""));
		Assert.Equal("2500", screen.labelWin.text);
		// The wheel comes to rest at 324 degrees for this win.
		Assert.Equal(324f, screen.wheelTransform.localEulerAngles.z, 1);
		EngineHost.RunFor(1f);
		// One second after the win, the win window has slid to y = −266.
		Assert.Equal(-266f, screen.winWindow.localPosition.y, 1);
		Assert.All(screen.flareController.flares, f => Assert.Equal(UITweener.Style.PingPong, f.GetComponent<TweenAlphaSprite>().style));

		Click(collect);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "lobby"));
		// 10000 + 250 from the collect + 2500 from the wheel.
		Assert.Equal(12750f, Player.current.money1);
	}
}
