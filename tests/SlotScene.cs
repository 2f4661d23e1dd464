using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A slot scene as the scene file holds it: UICamera root, SlotGame (symbols 1-9, five UIReels of four
/// UISymbols), spin/bet/lines/max-bet buttons, lines/bet/total/win/money labels, UIWinSumAnimation.
/// var s = SlotScene.Register("red_slot", 1); set s.big_win etc. or s.onBuild before the load
/// (Game.LoadBuildInGame, a lobby tile); after it the fields hold the live objects; s.Loaded = state read.
/// </summary>
public class SlotScene
{
	public string sceneName;
	public int gameId;
	public GameObject bonus_game, bonus_anim, big_win, mega_win, pay_table;
	/// <summary>Runs at the end of the build, before the scene's objects wake (add more objects here).</summary>
	public Action<SlotScene> onBuild;

	public GameObject root;
	public SlotGame slot;
	public UIReel[] reels;
	public UISpinButton spin;
	public UIBetButton bet;
	public UILinesButton lines;
	public UIMaxBetButton maxBet;
	public UILabel betText, linesText, maxBetText, linesLabel, betLabel, totalBetLabel, winLabel, moneyLabel;
	public UIWinSumAnimation winSum;

	public static SlotScene Register(string sceneName, int gameId)
	{
		SlotScene s = new SlotScene { sceneName = sceneName, gameId = gameId };
		EngineHost.RegisterScene(sceneName, s.Build);
		return s;
	}

	/// <summary>True once the game's state has been read (the lines label is filled).</summary>
	public bool Loaded
	{
		get { return linesLabel != null && linesLabel.text.Length > 0; }
	}

	/// <summary>Loads the scene the way the lobby's play button does and runs until the state is read.</summary>
	public bool Open(float maxSeconds = 30f)
	{
		Game.LoadBuildInGame(sceneName);
		return EngineHost.RunUntil(() => Loaded, maxSeconds);
	}

	void Build()
	{
		root = new GameObject("UI Root");
		root.SetActive(false);
		root.AddComponent<UICamera>();

		slot = Child(root, "SlotGame").AddComponent<SlotGame>();
		slot.game_id = gameId;
		for (int id = 1; id <= 9; id++)
			slot.symbolsInfo.Add(new SymbolInfo { id = id });
		slot.bonus_game = bonus_game;
		slot.bonus_anim = bonus_anim;
		slot.big_win = big_win;
		slot.mega_win = mega_win;
		slot.pay_table = pay_table;

		reels = new UIReel[5];
		for (int r = 0; r < reels.Length; r++)
		{
			UIReel reel = Child(slot.gameObject, "Reel" + r).AddComponent<UIReel>();
			reel.id = r;
			reel.transform.localPosition = new Vector3((r - 2) * 220, -220, 0);
			// Four symbols 220 apart: rows 2,1,0 visible at 0,220,440 and row -1 above them; a symbol
			// passing finish_pos jumps up to start_pos.
			reel.start_pos = new Vector3(0, 660, 0);
			reel.finish_pos = new Vector3(0, -220, 0);
			reel.symbols = new UISymbol[reel.count + 1];
			for (int i = 0; i < reel.symbols.Length; i++)
			{
				reel.symbols[i] = Child(reel.gameObject, "Symbol" + i).AddComponent<UISymbol>();
				reel.symbols[i].transform.localPosition = new Vector3(0, 220 * i, 0);
			}
			reels[r] = reel;
		}
		slot.reels = reels;

		GameObject hud = Child(root, "HUD");
		spin = Child(hud, "SpinButton").AddComponent<UISpinButton>();
		spin.normalSprite = spin.spinNorm = new Sprite { name = "spin" };
		spin.stopNorm = new Sprite { name = "stop" };
		bet = Child(hud, "BetButton").AddComponent<UIBetButton>();
		bet.labelBet = betText = Label(bet.gameObject, "Label");
		lines = Child(hud, "LinesButton").AddComponent<UILinesButton>();
		lines.labelLines = linesText = Label(lines.gameObject, "Label");
		maxBet = Child(hud, "MaxBetButton").AddComponent<UIMaxBetButton>();
		maxBet.labelTotalBet = maxBetText = Label(maxBet.gameObject, "Label");
		linesLabel = Label(hud, "LinesLabel");
		linesLabel.gameObject.AddComponent<UILinesLabel>().labelLines = linesLabel;
		betLabel = Label(hud, "BetLabel");
		betLabel.gameObject.AddComponent<UIBetLabel>().labelBet = betLabel;
		totalBetLabel = Label(hud, "TotalBetLabel");
		totalBetLabel.gameObject.AddComponent<UITotalBetLabel>().labelTotalBet = totalBetLabel;
		winLabel = Label(hud, "WinLabel");
		winLabel.gameObject.AddComponent<UISlotWinControl>().labelWin = winLabel;
		moneyLabel = Label(hud, "MoneyLabel");
		moneyLabel.gameObject.AddComponent<UIHudMoneyControl>().labelMoney = moneyLabel;
		winSum = Child(root, "WinSum").AddComponent<UIWinSumAnimation>();

		if (onBuild != null)
			onBuild(this);
		root.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}

	/// <summary>The symbol ids a reel shows, top row first (rows at 440, 220, 0 in the reel).</summary>
	public int[] Shown(int reel)
	{
		return reels[reel].symbols.Where(s => Mathf.Round(s.transform.localPosition.y) >= 0 && Mathf.Round(s.transform.localPosition.y) <= 440)
			.OrderByDescending(s => s.transform.localPosition.y).Select(s => s.symbol.id).ToArray();
	}

	/// <summary>The symbol resting on a row of a reel (row 0 at the top), or null.</summary>
	public UISymbol At(int reel, int row)
	{
		return reels[reel].symbols.FirstOrDefault(s => Mathf.Round(s.transform.localPosition.y) == 440 - 220 * row);
	}

	/// <summary>Whether that symbol shows its active look (SlotGame.activeDept).</summary>
	public bool Active(int reel, int row)
	{
		UISymbol s = At(reel, row);
		return s != null && ((SpriteRenderer)s.renderer).sortingOrder == slot.activeDept;
	}

	/// <summary>Buttons unlocked and the spin button showing spin: the spin and its win queue are over.</summary>
	public bool Idle
	{
		get { return bet.collider.enabled && spin.collider.enabled && ((SpriteRenderer)spin.renderer).sprite == spin.spinNorm; }
	}

	/// <summary>A tap: press and release, as NGUI sends them.</summary>
	public static void Tap(Component button)
	{
		button.SendMessage("OnPress", true);
		button.SendMessage("OnPress", false);
	}
}
