/*
 * Drives the slot scene that SlotScene builds, inside a booted game whose server answers spins
 * with scripted outcomes. Outcomes packs outcome strings into the outcomes.json data file, With
 * adds keys such as commands or win flags to one, and Open boots the game, registers game 1 as
 * red_slot and waits until its state is read. Each test taps HUD buttons, advances engine time and
 * checks labels, symbol ids and lit symbols. Reels and AssertShown read the expected rows from the
 * same string the server was given, so a reply and its check cannot drift apart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 8: the slot machine's config, bets and lines, spin and stop, and wins.</summary>
public class SlotTests : GameTest
{
	// Outcomes of the server stand-in (outcomes.json), with ' for ".
	const string NoWin = "{'reels': {'values': [[1, 4, 2], [5, 2, 6], [3, 6, 1], [2, 1, 5], [6, 3, 4]]}}";
	const string TwoLines = "{'reels': {'values': [[4, 3, 5], [4, 3, 1], [4, 3, 2], [4, 1, 6], [5, 2, 1]]}, 'win': {'list': ["
		+ "{'line': 1, 'win': 5, 'symbol': 3, 'pos': [[1], [1], [1], [], []], 'multiplier': 1},"
		+ "{'line': 2, 'win': 20, 'symbol': 4, 'pos': [[0], [0], [0], [0], []], 'multiplier': 1}]}}";

	static (string, string) Outcomes(params string[] list)
	{
		// Turns every ' into " so the constants need no escaping. Outcomes(NoWin, TwoLines) gives
		// {"1": [NoWin, TwoLines]}, and the tests that pass two outcomes expect successive spins
		// to get them in that order.
		return ("outcomes.json", ("{'1': [" + string.Join(",", list) + "]}").Replace('\'', '"'));
	}

	SlotScene Open(params (string, string)[] data)
	{
		Boot(data);
		SlotScene s = SlotScene.Register("red_slot", 1);
		Assert.True(s.Open());
		return s;
	}

	static string With(string outcome, string more)
	{
		// Drops the closing brace and appends more inside it, so With("{'a': 1}", "'b': 2") gives
		// "{'a': 1, 'b': 2}". The outcome must end with } and hold at least one key, or the result
		// is not valid JSON.
		return outcome.Substring(0, outcome.Length - 1) + ", " + more + "}";
	}

	static int[][] Reels(string outcome)
	{
		// Each inner array is one reel with its top row first, which is the order Shown returns.
		return new JSON(outcome.Replace('\'', '"')).ToJSON("reels").ToArray<int[]>("values");
	}

	static void AssertShown(SlotScene s, int[][] values, params int[] reels)
	{
		foreach (int r in reels)
			Assert.Equal(values[r], s.Shown(r));
	}

	[Fact]
	public void SlotSceneShowsTheStripsFromTheirStartPositionsAndTheSavedBetAndLines()
	{
		SlotScene s = Open(Outcomes(NoWin));
		// config_1 (strip of n, start p): SlotGame reverses the strip, so rows show strip[n-4-p .. n-2-p].
		int[][] shown = { new[] { 6, 2, 5 }, new[] { 4, 1, 5 }, new[] { 2, 1, 5 }, new[] { 3, 5, 1 }, new[] { 1, 3, 6 } };
		AssertShown(s, shown, 0, 1, 2, 3, 4);
		Assert.Equal(new[] { "20/20", "20/20", "0.5", "0.5", "10", "10", "$ 10000" },
			new[] { s.linesText.text, s.linesLabel.text, s.betText.text, s.betLabel.text, s.maxBetText.text, s.totalBetLabel.text, s.moneyLabel.text });
	}

	[Fact]
	public void LinesBetAndMaxBetStepThroughTheServersStepsAndWrap()
	{
		SlotScene s = Open(Outcomes(NoWin));
		SlotScene.Tap(s.lines);
		Assert.Equal("1/20", s.linesLabel.text);
		SlotScene.Tap(s.lines);
		Assert.Equal("5/20", s.linesText.text);
		// Six taps take the bet from 0.5 to 50, so the total is 5 lines × 50 = 250. A seventh tap
		// wraps back to 0.5.
		for (int i = 0; i < 6; i++)
			SlotScene.Tap(s.bet);
		Assert.Equal("50", s.betText.text);
		Assert.Equal("250", s.totalBetLabel.text);
		SlotScene.Tap(s.bet);
		Assert.Equal("0.5", s.betLabel.text);
		SlotScene.Tap(s.maxBet);
		Assert.Equal(new[] { "50", "20/20", "1000" }, new[] { s.betText.text, s.linesText.text, s.maxBetText.text });
	}

	[Fact]
	public void SpinLandsOnTheReplyAfterTheSpinDurationThenShowsTheWinAndLoopsItsLines()
	{
		SlotScene s = Open(Outcomes(TwoLines));
		float y = s.reels[4].symbols[0].transform.localPosition.y, start = Time.time;
		SlotScene.Tap(s.spin);
		Assert.False(s.bet.collider.enabled || s.lines.collider.enabled || s.maxBet.collider.enabled);
		EngineHost.RunFor(0.7f);
		Assert.NotEqual(y, s.reels[4].symbols[0].transform.localPosition.y);
		// The stake leaves the balance when the result arrives; the reels stop 1.5 s later (spinDuration).
		Assert.True(EngineHost.RunUntil(() => s.moneyLabel.text == "$ 9990"));
		Assert.True(EngineHost.RunUntil(() => s.winLabel.text != ""));
		// More than 1.7 s from the tap shows the reels did not land before the spin duration ran
		// out.
		Assert.True(Time.time - start > 1.7f);
		AssertShown(s, Reels(TwoLines), 0, 1, 2, 3, 4);
		// (5 + 20) x bet 0.5 won: 10000 - 10 + 12.5.
		Assert.True(EngineHost.RunUntil(() => s.winLabel.text == "12.5" && s.moneyLabel.text == "$ 10002.5", 2f));
		Assert.True(EngineHost.RunUntil(() => s.Idle));
		// Line 1 (middle row), then line 2 (top row), then line 1 again.
		for (int i = 0; i < 3; i++)
			Assert.True(EngineHost.RunUntil(() => s.Active(0, 1 - i % 2) && !s.Active(0, i % 2), 5f));
	}

	[Fact]
	public void StopButtonLandsTheReelsAtOnce()
	{
		SlotScene s = Open(Outcomes(NoWin));
		SlotScene.Tap(s.spin);
		// The spin button is disabled on the tap and turns normal once the spin can be stopped, so
		// the second tap is the stop.
		Assert.Equal(EButtonState.disabled, s.spin.GetButtonState());
		Assert.True(EngineHost.RunUntil(() => s.spin.GetButtonState() == EButtonState.normal));
		float start = Time.time;
		SlotScene.Tap(s.spin);
		Assert.True(EngineHost.RunUntil(() => s.winLabel.text == "0"));
		Assert.True(Time.time - start < 1f);
		AssertShown(s, Reels(NoWin), 0, 1, 2, 3, 4);
		Assert.True(EngineHost.RunUntil(() => s.Idle));
	}

	[Fact]
	public void ASpinWithoutReelsOrAFailedSpinStopsTheReelsWhereTheyAre()
	{
		// For an outcome with no reels the stake is still taken (10000 − 10 = 9990), and the reels
		// still come to rest.
		SlotScene s = Open(Outcomes("{}"));
		SlotScene.Tap(s.spin);
		EngineHost.RunFor(0.5f);
		Assert.True(EngineHost.RunUntil(() => s.Idle));
		Assert.Equal("$ 9990", s.moneyLabel.text);

		// The server out of reach: nothing is staked and the reels stop all the same.
		GameServer.current.domain = "http://127.0.0.1:1";
		SlotScene.Tap(s.spin);
		EngineHost.RunFor(0.5f);
		Assert.True(EngineHost.RunUntil(() => s.Idle));
		Assert.Equal("$ 9990", s.moneyLabel.text);
	}

	[Fact]
	public void TooLittleMoneyOpensThePaymentsWindowInsteadOfSpinning()
	{
		// Start money 5 is below the total bet of 10 (20 lines × 0.5).
		SlotScene s = Open(Outcomes(NoWin), ("settings.json", "{\"start_money1\": 5}"));
		EngineHost.RegisterResource("prefabs/PaymentsWindow", EngineHost.NewPrefab("PaymentsWindow"));
		float y = s.reels[0].symbols[0].transform.localPosition.y;
		SlotScene.Tap(s.spin);
		EngineHost.RunFor(1f);
		Assert.NotNull(s.root.transform.Find("PaymentsWindow(Clone)"));
		Assert.Equal(y, s.reels[0].symbols[0].transform.localPosition.y);
		Assert.True(s.Idle);
		Assert.Equal("$ 5", s.moneyLabel.text);
	}

	[Fact]
	public void BigAndMegaWinWindowsHoldTheQueueUntilClosed()
	{
		Boot(Outcomes(With(TwoLines, "'big_win': true"), With(TwoLines, "'mega_win': true")));
		SlotScene s = SlotScene.Register("red_slot", 1);
		foreach (string name in new[] { "BigWin", "MegaWin" })
		{
			GameObject window = EngineHost.NewPrefab(name);
			// Each window is set on the scene before Open so that Build hands it to SlotGame.
			window.AddComponent<BigMegaWinWindow>().scaleObject = EngineHost.NewPrefab("Scale", window.transform).transform;
			if (name == "BigWin")
				s.big_win = window;
			else
				s.mega_win = window;
		}
		Assert.True(s.Open());
		foreach (string name in new[] { "BigWin(Clone)", "MegaWin(Clone)" })
		{
			SlotScene.Tap(s.spin);
			Assert.True(EngineHost.RunUntil(() => s.slot.GetComponentInChildren<BigMegaWinWindow>() != null));
			BigMegaWinWindow w = s.slot.GetComponentInChildren<BigMegaWinWindow>();
			Assert.Equal(name, w.name);
			// The sum is the TwoLines win: (5 + 20) × 0.5 = 12.5.
			Assert.Equal(12.5f, w.sum);
			EngineHost.RunFor(5f);
			// Five seconds on, the bet button is still locked because the open window holds the
			// win queue.
			Assert.False(s.bet.collider.enabled);
			w.SendMessage("OnCloseClick");
			Assert.True(EngineHost.RunUntil(() => s.Idle, 2f));
			Assert.True(w == null);
		}
	}

	[Fact]
	public void AnticipationHoldsTheReelsAfterTwoScattersAndLightsThem()
	{
		const string scatters = "{'reels': {'values': [[9, 1, 2], [3, 9, 4], [1, 2, 3], [4, 5, 6], [2, 3, 4]]}}";
		SlotScene s = Open(Outcomes(scatters));
		SlotScene.Tap(s.spin);
		// Two 9s on reels 0-1: those light as their reels land, reels 2-4 turn 1.5 s longer.
		Assert.True(EngineHost.RunUntil(() => s.Active(0, 0)));
		// Timing starts once reel 0 has landed, so the 1.5 s check measures the extra turn of the
		// later reels.
		float start = Time.time;
		Assert.True(EngineHost.RunUntil(() => s.Active(1, 1)));
		Assert.True(EngineHost.RunUntil(() => s.winLabel.text == "0"));
		Assert.True(Time.time - start > 1.5f);
		Assert.False(s.Active(0, 0) || s.Active(1, 1));
		AssertShown(s, Reels(scatters), 0, 1, 2, 3, 4);

		// Lit again before its light ends, a symbol keeps one copy of its active prefab.
		UISymbol symbol = s.At(0, 0);
		symbol.symbol.ActivePrefab = EngineHost.NewPrefab("Glow");
		symbol.SetActive(5f, Color.white);
		symbol.SetActive(5f, Color.white);
		// Assert.Single also sees the symbol's own transform and its other children, but only the
		// copy's name starts with Glow.
		Assert.Single(symbol.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Glow"));
	}

	[Fact]
	public void LockedReelsKeepTheirSymbolsThroughTheNextSpin()
	{
		string locking = With(TwoLines, "'commands': [{'name': 'LockReel', 'options': {'ids': [0, 4]}}]");
		SlotScene s = Open(Outcomes(locking, NoWin));
		SlotScene.Tap(s.spin);
		Assert.True(EngineHost.RunUntil(() => s.Idle));
		// The lock lights row 0 of the locked reels; the next spin turns only reels 1-3.
		Assert.True(s.Active(0, 0));
		SlotScene.Tap(s.spin);
		EngineHost.RunFor(0.5f);
		Assert.True(EngineHost.RunUntil(() => s.Idle));
		// Reels 0 and 4 still show 4, 3, 5 and 5, 2, 1 from TwoLines.
		AssertShown(s, Reels(locking), 0, 4);
		AssertShown(s, Reels(NoWin), 1, 2, 3);
	}

	[Fact]
	public void ShiftReelMovesTheReelDownOrUpByTheSentSymbols()
	{
		Boot(Outcomes(With(NoWin, "'commands': [{'name': 'ShiftReel', 'options': {'id': 1, 'symbols_id': [7, 8], 'direction': 1}},"
			+ "{'name': 'ShiftReel', 'options': {'id': 3, 'symbols_id': [7], 'direction': -1}},"
			+ "{'name': 'ShiftReel', 'options': {'id': 2, 'symbols_id': [8], 'direction': -1}}]")));
		SlotScene s = SlotScene.Register("red_slot", 1);
		// Reel 2 turns upwards: its rows -1 to 2 lie from the bottom up, a symbol passing 660 jumps to -220.
		s.onBuild = scene =>
		{
			scene.reels[2].delta = new Vector2(0, -220);
			scene.reels[2].start_pos = new Vector3(0, -220, 0);
			scene.reels[2].finish_pos = new Vector3(0, 660, 0);
		};
		Assert.True(s.Open());
		SlotScene.Tap(s.spin);
		EngineHost.RunFor(0.5f);
		Assert.True(EngineHost.RunUntil(() => s.Idle));
		// Down: the sent symbols come in at the top; up (-1): at the bottom.
		Assert.Equal(new[] { 7, 8, 5 }, s.Shown(1));
		Assert.Equal(new[] { 1, 5, 7 }, s.Shown(3));
		AssertShown(s, Reels(NoWin), 0, 4);
		EngineHost.RunFor(2f);
		// Only the count is checked: three symbols resting between 0 and 440 means the reversed
		// reel settled on row positions.
		Assert.Equal(3, s.Shown(2).Length);
	}
}
