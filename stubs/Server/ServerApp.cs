// Stand-in for the game's server, not the real one: a small ASP.NET minimal API on 127.0.0.1 that
// answers the client's POST /api/v1/{path} form posts with JSON, keeps players and game states in
// memory for the run (fresh on every ServerApp.Start), and serves the files the client downloads.
//
// Session: player/init (device_id [, fb_user_id]) answers "token"; every later request sends it as
// the form field "token". No token means the default player (device "default"); an unknown token is
// an error. Errors are HTTP 200 replies {"error": "..."}.
//
// Data folder (a folder given to Start / on the command line; a file missing there is read from the
// data folder beside the executable). Plain JSON, comments and trailing commas allowed:
//   settings.json      start money, level thresholds, exp per coin staked, level-up reward, daily
//                      bonus interval/amount/segments, big/mega win factors.
//   games.json         {"games": [...]} sent as is in player/init ("id", "name", "bundle_url",
//                      "icon_url", "built_in", "min_level", "min_client_version", "coming_soon", ...).
//   config_{id}.json   games/config "config" of game id: line_increment, bet_increment, reels,
//                      start_positions, spinModes ("normal", "free_spins"), anticipationParameters.
//   outcomes.json      {"<game_id>": [outcome, ...]}: each spin of a player in a game takes the next
//                      outcome of that game, cycling. An outcome:
//                        "reels":    {"values": [[top, middle, bottom] symbol ids, one per reel]}
//                        "win":      {"list": [{"line": 1, "win": 5, "symbol": 3,
//                                     "pos": [[rows on reel 0], [rows on reel 1], ...],
//                                     "multiplier": 1}]}   ("line" left out for scatter wins)
//                        "commands": [{"name": "StartFreeSpins", "options": 10},
//                                     {"name": "StartBonusGame", "options": {"array": [..],
//                                      "win_items": [..], "prize": "free_spins" | "money1"}},
//                                     {"name": "HighlightSymbols", "options": {"pos": [[..]], "symbol_id": 9}},
//                                     {"name": "LockReel", "options": {"ids": [0, 4]}},
//                                     {"name": "ShiftReel", "options": {"id": 2, "symbols_id": [..], "direction": 1}},
//                                     ShowFreeSpinsWin, ShowLevelUpBonus, NewGameAvailable, ShowRateUs,
//                                     ShowPromotionWindow ... passed to the client as written]
//                        "big_win", "mega_win": optional; when left out they follow from the win
//                                     against bet x lines and settings big/mega_win_factor (one
//                                     of the two at most).
//                      A win amount is per coin of bet per line: the server multiplies "win" by the
//                      spin's bet, drops line wins on lines above the lines played, and sends
//                      "total" as the sum. StartFreeSpins adds free spins to the game state;
//                      StartBonusGame keeps its options until games/bonus_choice (choice = index
//                      into "win_items", else "array"; the value is free spins, or with "prize":
//                      "money1" coins per coin of bet per line).
//   prices.json        {"background_url": "/static/...png", "price": [{"packet", "coins",
//                      "price": "4.99", "coins_total"}]}
//   wheel.json         {"values": [{"id", "type": "money1"|"money2", "amount"}]}; ids 1-10, as the
//                      client's wheel has ten slots (id n on label n-1)
//   leaderboard.json   {"score_table": [{"facebook_id", "name", "level"}]} (players linked to a
//                      social id join it, sorted by level)
//   ad.json            {"ad": {"banner_url", "url"}} (no "ad": no banner)
//   friends.json       {"friends": [{"id", "name" [, "picture"]}]} for GET /me/invitable_friends
//
// Rules: a paid spin costs bet x lines (sub_money1), a free spin nothing: it plays the last paid
// bet and lines, counts free_spins down and current_free_spin up, adds its win to free_spins_win,
// and the last one gets ShowFreeSpinsWin. State "mode" is "free_spins" while free spins remain,
// else "normal" (the spinModes names). A paid spin zeroes the run's counters. money1 = money1 -
// stake + win; add_exp = stake x exp_per_coin; passing experience_next raises the level, books the
// level-up reward (collected with bonus/levelup_collect) and adds ShowLevelUpBonus and
// NewGameAvailable (games unlocked by the new level) unless the outcome has them. bonus/collect
// pays bonus_amount every bonus_interval_seconds; after bonus_segments collects the counter goes
// back to 0 and the daily wheel (bonus/daily, bonus/daily_collect) opens, its win cycling through
// wheel.json. GET /static/... serves placeholders: *.png tiny PNGs (name_WxH.png gives that size),
// anything else a few placeholder bytes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

public static class ServerApp
{
	/// <summary>Builds and starts a server on url ("http://127.0.0.1:0" picks a free port: read app.Urls).</summary>
	public static WebApplication Start(string url, string dataDir = null)
	{
		GameStore store = new GameStore(dataDir);
		WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
		builder.WebHost.UseKestrelCore().UseUrls(url);
		builder.Services.AddRoutingCore();
		WebApplication app = builder.Build();
		app.MapMethods("/api/v1/{**path}", new[] { "GET", "POST" }, store.HandleApi);
		app.MapGet("/me/invitable_friends", store.HandleInvitableFriends);
		app.MapGet("/facebook/package", store.HandlePackage);
		app.MapGet("/static/{**path}", store.HandleStatic);
		app.StartAsync().Wait();
		return app;
	}
}

class PlayerData
{
	public int id;
	public string device_id = "";
	public string fb_user_id = "";
	public string name = "";
	public double money1, money2, experience;
	public int level = 1;
	public double levelup_reward;
	public DateTime next_bonus = DateTime.MinValue;
	public int collected_times;
	public int wheel_win_id = -1; // >= 0 while the daily wheel waits to be collected
	public Dictionary<int, GameState> games = new Dictionary<int, GameState>();
}

class GameState
{
	public int free_spins, current_free_spin, new_free_spins, last_lines, cursor;
	public double free_spins_win, last_bet;
	public JsonObject bonus; // options of a StartBonusGame waiting for games/bonus_choice
}

class GameStore
{
	static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

	readonly object sync = new object();
	readonly string dataDir, defaultDir;
	readonly JsonObject settings, prices, wheel, leaderboard, ad, friends, outcomes;
	readonly JsonArray gamesList;
	readonly Dictionary<int, JsonObject> configs = new Dictionary<int, JsonObject>();
	readonly List<PlayerData> players = new List<PlayerData>();
	readonly Dictionary<string, PlayerData> sessions = new Dictionary<string, PlayerData>();
	readonly HashSet<string> payments = new HashSet<string>();
	int wheelCounter;

	public GameStore(string dataDir)
	{
		defaultDir = Path.Combine(Path.GetDirectoryName(typeof(GameStore).Assembly.Location), "data");
		this.dataDir = string.IsNullOrEmpty(dataDir) ? defaultDir : dataDir;
		settings = Load("settings.json");
		gamesList = Load("games.json")["games"] as JsonArray ?? new JsonArray();
		prices = Load("prices.json");
		wheel = Load("wheel.json");
		leaderboard = Load("leaderboard.json");
		ad = Load("ad.json");
		friends = Load("friends.json");
		outcomes = Load("outcomes.json");
		foreach (JsonNode game in gamesList)
		{
			int id = Int(game["id"]);
			JsonObject config = Load("config_" + id + ".json", false);
			if (config != null)
				configs[id] = config;
		}
	}

	JsonObject Load(string name, bool required = true)
	{
		string path = Path.Combine(dataDir, name);
		if (!File.Exists(path))
			path = Path.Combine(defaultDir, name);
		if (!File.Exists(path))
			return required ? new JsonObject() : null;
		return JsonNode.Parse(File.ReadAllText(path), null, ReadOptions) as JsonObject ?? new JsonObject();
	}

	// ---- value helpers ----

	static double Num(JsonNode node, double fallback = 0)
	{
		if (!(node is JsonValue v))
			return fallback;
		switch (v.GetValueKind())
		{
		case JsonValueKind.Number: return double.Parse(v.ToJsonString(), CultureInfo.InvariantCulture);
		case JsonValueKind.True: return 1;
		case JsonValueKind.False: return 0;
		case JsonValueKind.String: return ParseNum(v.GetValue<string>(), fallback);
		}
		return fallback;
	}

	static double ParseNum(string text, double fallback = 0)
	{
		return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : fallback;
	}

	static int Int(JsonNode node, int fallback = 0)
	{
		return (int)Num(node, fallback);
	}

	static string Str(JsonNode node)
	{
		if (node == null) return "";
		return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString();
	}

	static double Money(double value)
	{
		return Math.Round(value, 2);
	}

	double Setting(string key, double fallback)
	{
		return Num(settings[key], fallback);
	}

	static JsonObject Error(string message)
	{
		return new JsonObject { ["error"] = message };
	}

	static string BaseUrl(HttpContext ctx)
	{
		return ctx.Request.Scheme + "://" + ctx.Request.Host;
	}

	static string Absolute(HttpContext ctx, string url)
	{
		return url.StartsWith("/") ? BaseUrl(ctx) + url : url;
	}

	// ---- players ----

	/// <summary>Experience at which level starts: settings "levels", continued linearly past its end.</summary>
	double LevelStart(int level)
	{
		JsonArray levels = settings["levels"] as JsonArray ?? new JsonArray(0, 100);
		int n = levels.Count;
		if (level <= n)
			return Num(levels[Math.Max(level, 1) - 1]);
		double step = n > 1 ? Num(levels[n - 1]) - Num(levels[n - 2]) : 100;
		return Num(levels[n - 1]) + step * (level - n);
	}

	PlayerData NewPlayer(string deviceId)
	{
		PlayerData p = new PlayerData();
		p.id = players.Count + 1;
		p.device_id = deviceId;
		p.name = (settings["player_name"] != null ? Str(settings["player_name"]) : "Player") + " " + p.id;
		p.money1 = Setting("start_money1", 10000);
		p.money2 = Setting("start_money2", 0);
		p.level = (int)Setting("start_level", 1);
		p.experience = LevelStart(p.level);
		players.Add(p);
		return p;
	}

	PlayerData DevicePlayer(string deviceId)
	{
		PlayerData p = players.Find(x => x.device_id == deviceId);
		return p ?? NewPlayer(deviceId);
	}

	JsonObject PlayerJson(PlayerData p)
	{
		double prev = LevelStart(p.level);
		return new JsonObject
		{
			["id"] = p.id,
			["name"] = p.name,
			["fb_user_id"] = p.fb_user_id,
			["money1"] = Money(p.money1),
			["money2"] = Money(p.money2),
			["level"] = p.level,
			["experience"] = p.experience,
			["experience_current"] = p.experience - prev,
			["experience_prev"] = prev,
			["experience_next"] = LevelStart(p.level + 1)
		};
	}

	/// <summary>Adds experience; returns the commands a level-up brings (level-up window, unlocked games).</summary>
	List<JsonObject> AddExperience(PlayerData p, double exp)
	{
		List<JsonObject> commands = new List<JsonObject>();
		int oldLevel = p.level;
		double reward = 0;
		p.experience += exp;
		while (p.experience >= LevelStart(p.level + 1))
		{
			p.level++;
			reward += Setting("levelup_reward_per_level", 100) * p.level;
		}
		if (p.level == oldLevel)
			return commands;
		p.levelup_reward += reward;
		commands.Add(new JsonObject { ["name"] = "ShowLevelUpBonus", ["options"] = new JsonObject { ["level"] = p.level, ["amount"] = reward } });
		foreach (JsonNode game in gamesList)
		{
			int minLevel = Int(game["min_level"]);
			if (minLevel > oldLevel && minLevel <= p.level && !Bool(game["coming_soon"]))
				commands.Add(new JsonObject { ["name"] = "NewGameAvailable", ["options"] = new JsonObject { ["game_id"] = Int(game["id"]) } });
		}
		return commands;
	}

	static bool Bool(JsonNode node)
	{
		return Num(node) != 0 || Str(node) == "true";
	}

	// ---- request dispatch ----

	public async Task HandleApi(HttpContext ctx)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (var q in ctx.Request.Query)
			form[q.Key] = q.Value.ToString();
		if (ctx.Request.HasFormContentType)
		{
			IFormCollection f = await ctx.Request.ReadFormAsync();
			foreach (var pair in f)
				form[pair.Key] = pair.Value.ToString();
		}
		string path = (ctx.Request.RouteValues["path"] as string ?? "").Trim('/');
		JsonObject reply;
		lock (sync)
		{
			try
			{
				reply = Dispatch(ctx, path, form);
			}
			catch (Exception e)
			{
				reply = Error(path + ": " + e.Message);
			}
		}
		ctx.Response.ContentType = "application/json";
		await ctx.Response.WriteAsync(reply.ToJsonString());
	}

	JsonObject Dispatch(HttpContext ctx, string path, Dictionary<string, string> form)
	{
		string Param(string key) => form.TryGetValue(key, out string v) ? v : "";
		int ParamInt(string key, int fallback = 0) => (int)ParseNum(Param(key), fallback);

		if (path == "player/init")
			return PlayerInit(Param("device_id"), Param("fb_user_id"));
		if (path == "facebook/layout_js")
			return new JsonObject { ["layout_js"] = "" };

		PlayerData p;
		string token = Param("token");
		if (token == "")
			p = DevicePlayer("default");
		else if (!sessions.TryGetValue(token, out p))
			return Error("invalid token");

		switch (path)
		{
		case "games/config": return GameConfig(p, ParamInt("game_id"));
		case "games/state": return GameStateReply(p, ParamInt("game_id"));
		case "games/spin": return Spin(p, ParamInt("game_id"), ParseNum(Param("bet")), ParamInt("lines"));
		case "games/bonus_choice": return BonusChoice(p, ParamInt("game_id"), ParamInt("choice", -1));
		case "bonus/info": return BonusInfo(p);
		case "bonus/collect": return BonusCollect(p);
		case "bonus/daily": return DailyWheel(p);
		case "bonus/daily_collect": return DailyCollect(p);
		case "bonus/levelup_collect": return LevelUpCollect(p);
		case "payments/list": return PriceList(ctx);
		case "payments/verify": return Purchase(p, Param("packet") != "" ? Param("packet") : Param("sku"), Param("order_id"));
		case "facebook/attach": return Attach(token, p, Param("fb_user_id"), Param("name"));
		case "facebook/check_payment": return CheckPayment(p, Param("payment_id"), Param("packet"));
		case "score/general": return ScoreTable();
		case "ad/get_banner": return Banner(ctx, Param("os"));
		}
		return Error("unknown path " + path);
	}

	// ---- player and social ----

	JsonObject PlayerInit(string deviceId, string fbUserId)
	{
		if (deviceId == "" && fbUserId == "")
			return Error("device_id required");
		PlayerData p = fbUserId != "" ? players.Find(x => x.fb_user_id == fbUserId) : null;
		if (p == null)
			p = DevicePlayer(deviceId != "" ? deviceId : "fb:" + fbUserId);
		if (fbUserId != "" && p.fb_user_id == "")
			p.fb_user_id = fbUserId;
		string token = Guid.NewGuid().ToString("N");
		sessions[token] = p;
		return new JsonObject { ["token"] = token, ["player"] = PlayerJson(p), ["games"] = gamesList.DeepClone() };
	}

	/// <summary>Links the social id to the session's player, or switches the session to the player already linked to it.</summary>
	JsonObject Attach(string token, PlayerData p, string fbUserId, string name)
	{
		if (fbUserId == "")
			return Error("fb_user_id required");
		PlayerData linked = players.Find(x => x.fb_user_id == fbUserId);
		if (linked == null)
		{
			p.fb_user_id = fbUserId;
			linked = p;
		}
		if (name != "")
			linked.name = name;
		if (token != "")
			sessions[token] = linked;
		return new JsonObject { ["success"] = true, ["player"] = PlayerJson(linked) };
	}

	JsonObject ScoreTable()
	{
		List<(string id, string name, int level)> rows = new List<(string, string, int)>();
		foreach (JsonNode row in leaderboard["score_table"] as JsonArray ?? new JsonArray())
			rows.Add((Str(row["facebook_id"]), Str(row["name"]), Int(row["level"], 1)));
		foreach (PlayerData p in players.Where(x => x.fb_user_id != ""))
		{
			rows.RemoveAll(r => r.id == p.fb_user_id);
			rows.Add((p.fb_user_id, p.name, p.level));
		}
		JsonArray table = new JsonArray();
		int index = 1;
		foreach (var r in rows.OrderByDescending(r => r.level))
			table.Add(new JsonObject { ["index"] = index++, ["facebook_id"] = r.id, ["name"] = r.name, ["level"] = r.level });
		return new JsonObject { ["score_table"] = table };
	}

	JsonObject Banner(HttpContext ctx, string os)
	{
		JsonObject reply = new JsonObject { ["os"] = os };
		if (ad["ad"] is JsonObject a)
		{
			JsonObject copy = (JsonObject)a.DeepClone();
			copy["banner_url"] = Absolute(ctx, Str(a["banner_url"]));
			reply["ad"] = copy;
		}
		return reply;
	}

	// ---- payments ----

	JsonObject FindPack(string packet)
	{
		foreach (JsonNode pack in prices["price"] as JsonArray ?? new JsonArray())
			if (Str(pack["packet"]) == packet)
				return (JsonObject)pack;
		return null;
	}

	JsonObject PriceList(HttpContext ctx)
	{
		JsonObject reply = new JsonObject { ["price"] = (prices["price"] ?? new JsonArray()).DeepClone() };
		if (prices["background_url"] != null)
			reply["background_url"] = Absolute(ctx, Str(prices["background_url"]));
		return reply;
	}

	/// <summary>A store purchase: credits the pack's coins_total once per order id.</summary>
	JsonObject Purchase(PlayerData p, string packet, string orderId)
	{
		JsonObject pack = FindPack(packet);
		if (pack == null)
			return Error("unknown packet " + packet);
		bool duplicate = orderId != "" && !payments.Add("order:" + orderId);
		if (!duplicate)
			p.money1 += Num(pack["coins_total"], Num(pack["coins"]));
		return new JsonObject { ["success"] = true, ["packet"] = packet, ["duplicate"] = duplicate, ["player"] = PlayerJson(p) };
	}

	/// <summary>
	/// A social-network payment: any non-empty payment_id exists; the first check credits the pack
	/// named by "packet", or by the payment id's text after its last '@' when that names a pack.
	/// </summary>
	JsonObject CheckPayment(PlayerData p, string paymentId, string packet)
	{
		if (paymentId == "")
			return new JsonObject { ["payment_exist"] = false, ["player"] = PlayerJson(p) };
		if (packet == "" && paymentId.Contains('@'))
			packet = paymentId.Substring(paymentId.LastIndexOf('@') + 1);
		JsonObject pack = FindPack(packet);
		bool credited = false;
		if (payments.Add("fb:" + paymentId) && pack != null)
		{
			p.money1 += Num(pack["coins_total"], Num(pack["coins"]));
			credited = true;
		}
		return new JsonObject { ["payment_exist"] = true, ["credited"] = credited, ["player"] = PlayerJson(p) };
	}

	// ---- bonuses ----

	JsonObject BonusInfo(PlayerData p)
	{
		int seconds = (int)Math.Ceiling(Math.Max(0, (p.next_bonus - DateTime.UtcNow).TotalSeconds));
		return new JsonObject
		{
			["bonus"] = new JsonObject { ["next_bonus_time"] = seconds, ["collected_times"] = p.collected_times, ["show_daily_bonus"] = p.wheel_win_id >= 0 },
			["player"] = PlayerJson(p)
		};
	}

	JsonObject BonusCollect(PlayerData p)
	{
		if (p.next_bonus > DateTime.UtcNow)
			return Error("bonus not ready");
		p.money1 += Setting("bonus_amount", 100);
		p.collected_times++;
		if (p.collected_times >= (int)Setting("bonus_segments", 5))
		{
			p.collected_times = 0;
			JsonArray values = wheel["values"] as JsonArray ?? new JsonArray();
			if (values.Count > 0)
				p.wheel_win_id = Int(values[wheelCounter++ % values.Count]["id"]);
		}
		p.next_bonus = DateTime.UtcNow.AddSeconds(Setting("bonus_interval_seconds", 600));
		return BonusInfo(p);
	}

	JsonObject DailyWheel(PlayerData p)
	{
		if (p.wheel_win_id < 0)
			return Error("no daily bonus");
		return new JsonObject { ["daily_bonus"] = new JsonObject { ["values"] = (wheel["values"] ?? new JsonArray()).DeepClone(), ["win_id"] = p.wheel_win_id } };
	}

	JsonObject DailyCollect(PlayerData p)
	{
		if (p.wheel_win_id < 0)
			return Error("no daily bonus");
		JsonNode prize = (wheel["values"] as JsonArray ?? new JsonArray()).FirstOrDefault(v => Int(v["id"]) == p.wheel_win_id);
		p.wheel_win_id = -1;
		if (prize != null && Str(prize["type"]) == "money2")
			p.money2 += Num(prize["amount"]);
		else if (prize != null)
			p.money1 += Num(prize["amount"]);
		return new JsonObject { ["prize"] = prize?.DeepClone(), ["player"] = PlayerJson(p) };
	}

	JsonObject LevelUpCollect(PlayerData p)
	{
		if (p.levelup_reward <= 0)
			return Error("no level-up reward");
		double amount = p.levelup_reward;
		p.levelup_reward = 0;
		p.money1 += amount;
		return new JsonObject { ["amount"] = amount, ["player"] = PlayerJson(p) };
	}

	// ---- slot games ----

	JsonNode FindGame(int gameId)
	{
		return gamesList.FirstOrDefault(g => Int(g["id"]) == gameId);
	}

	GameState State(PlayerData p, int gameId, JsonObject config)
	{
		if (!p.games.TryGetValue(gameId, out GameState s))
		{
			s = new GameState();
			s.last_bet = Num((config["bet_increment"] as JsonArray)?.FirstOrDefault(), 1);
			s.last_lines = Int((config["line_increment"] as JsonArray)?.LastOrDefault(), 1);
			p.games[gameId] = s;
		}
		return s;
	}

	static JsonObject StateJson(GameState s)
	{
		return new JsonObject
		{
			["new_free_spins"] = s.new_free_spins,
			["current_free_spin"] = s.current_free_spin,
			["free_spins"] = s.free_spins,
			["free_spins_win"] = Money(s.free_spins_win),
			["last_bet"] = s.last_bet,
			["last_lines"] = s.last_lines,
			["mode"] = s.free_spins > 0 ? "free_spins" : "normal",
			["bonus_pending"] = s.bonus != null
		};
	}

	JsonObject GameConfig(PlayerData p, int gameId)
	{
		if (!configs.TryGetValue(gameId, out JsonObject config))
			return Error("unknown game " + gameId);
		return new JsonObject { ["config"] = config.DeepClone() };
	}

	JsonObject GameStateReply(PlayerData p, int gameId)
	{
		if (!configs.TryGetValue(gameId, out JsonObject config))
			return Error("unknown game " + gameId);
		return new JsonObject { ["state"] = StateJson(State(p, gameId, config)), ["player"] = PlayerJson(p) };
	}

	static void AddFreeSpins(GameState s, int count)
	{
		s.free_spins += count;
		s.new_free_spins = count;
	}

	JsonObject Spin(PlayerData p, int gameId, double bet, int lines)
	{
		JsonNode game = FindGame(gameId);
		if (game == null || !configs.TryGetValue(gameId, out JsonObject config))
			return Error("unknown game " + gameId);
		if (p.level < Int(game["min_level"]) || Bool(game["coming_soon"]))
			return Error("game is locked");
		JsonArray list = outcomes[gameId.ToString()] as JsonArray;
		if (list == null || list.Count == 0)
			return Error("no outcomes for game " + gameId);
		GameState s = State(p, gameId, config);
		int maxLines = Int((config["line_increment"] as JsonArray)?.LastOrDefault(), 1);

		bool freeSpin = s.free_spins > 0;
		double stake = 0;
		if (freeSpin)
		{
			s.free_spins--;
			s.current_free_spin++;
			bet = s.last_bet;
			lines = s.last_lines;
		}
		else
		{
			if (bet <= 0 || lines < 1 || lines > maxLines)
				return Error("bad bet or lines");
			stake = bet * lines;
			if (p.money1 < stake)
				return Error("not enough money");
			p.money1 -= stake;
			s.last_bet = bet;
			s.last_lines = lines;
			s.current_free_spin = 0;
			s.free_spins_win = 0;
		}
		s.new_free_spins = 0;

		JsonObject outcome = (JsonObject)list[s.cursor++ % list.Count];
		JsonObject win = outcome["win"] as JsonObject ?? new JsonObject();
		JsonArray wins = new JsonArray();
		double total = 0;
		foreach (JsonNode w in win["list"] as JsonArray ?? new JsonArray())
		{
			JsonObject copy = (JsonObject)w.DeepClone();
			if (copy["line"] != null && Int(copy["line"]) > lines)
				continue;
			double amount = Money(Num(copy["win"]) * bet);
			copy["win"] = amount;
			total += amount;
			wins.Add(copy);
		}
		total = Money(total);
		p.money1 += total;
		if (freeSpin)
			s.free_spins_win += total;

		JsonArray commands = new JsonArray();
		foreach (JsonNode c in outcome["commands"] as JsonArray ?? new JsonArray())
		{
			JsonObject cmd = (JsonObject)c.DeepClone();
			string name = Str(cmd["name"]);
			if (name == "StartFreeSpins")
				AddFreeSpins(s, Int(cmd["options"]));
			else if (name == "StartBonusGame")
				s.bonus = (cmd["options"] as JsonObject ?? new JsonObject()).DeepClone().AsObject();
			else if (name == "ShowLevelUpBonus")
				p.levelup_reward += Num((cmd["options"] as JsonObject)?["amount"]);
			commands.Add(cmd);
		}
		bool Has(string name) => commands.Any(c => Str(c["name"]) == name);
		if (freeSpin && s.free_spins == 0 && s.bonus == null && !Has("ShowFreeSpinsWin"))
			commands.Add(new JsonObject { ["name"] = "ShowFreeSpinsWin", ["options"] = new JsonObject() });

		int addExp = (int)Math.Ceiling(stake * Setting("exp_per_coin", 1));
		foreach (JsonObject cmd in AddExperience(p, addExp))
		{
			int newGame = Int(cmd["options"]["game_id"]);
			bool listed = Str(cmd["name"]) == "NewGameAvailable"
				? commands.Any(c => Str(c["name"]) == "NewGameAvailable" && Int((c["options"] as JsonObject)?["game_id"]) == newGame)
				: Has(Str(cmd["name"]));
			if (!listed)
				commands.Add(cmd);
		}

		double winStake = bet * lines;
		bool mega = outcome["mega_win"] != null ? Bool(outcome["mega_win"]) : total >= winStake * Setting("mega_win_factor", 25);
		bool big = outcome["big_win"] != null ? Bool(outcome["big_win"]) : !mega && total >= winStake * Setting("big_win_factor", 10);
		return new JsonObject
		{
			["player"] = PlayerJson(p),
			["state"] = StateJson(s),
			["reels"] = (outcome["reels"] ?? new JsonObject { ["values"] = new JsonArray() }).DeepClone(),
			["win"] = new JsonObject { ["total"] = total, ["list"] = wins },
			["commands"] = commands,
			["add_exp"] = addExp,
			["sub_money1"] = Money(stake),
			["big_win"] = big,
			["mega_win"] = mega
		};
	}

	/// <summary>
	/// The bonus game's pick: choice indexes "win_items" (or "array" when there are none). The value
	/// is free spins, or with "prize": "money1" coins per coin of bet per line.
	/// </summary>
	JsonObject BonusChoice(PlayerData p, int gameId, int choice)
	{
		if (!configs.TryGetValue(gameId, out JsonObject config))
			return Error("unknown game " + gameId);
		GameState s = State(p, gameId, config);
		if (s.bonus == null)
			return Error("no bonus game");
		JsonArray values = (s.bonus["win_items"] ?? s.bonus["array"]) as JsonArray ?? new JsonArray();
		if (choice < 0 || choice >= values.Count)
			return Error("bad choice");
		int value = Int(values[choice]);
		string prize = s.bonus["prize"] != null ? Str(s.bonus["prize"]) : "free_spins";
		s.bonus = null;
		double coins = 0;
		if (prize == "money1")
		{
			coins = Money(value * s.last_bet);
			p.money1 += coins;
			if (s.free_spins > 0)
				s.free_spins_win += coins;
		}
		else
		{
			AddFreeSpins(s, value);
		}
		return new JsonObject
		{
			["bonus_win"] = new JsonObject { ["prize"] = prize, ["value"] = value, ["money1"] = coins },
			["state"] = StateJson(s),
			["player"] = PlayerJson(p)
		};
	}

	// ---- files and the social graph path ----

	public async Task HandleInvitableFriends(HttpContext ctx)
	{
		ctx.Response.ContentType = "application/json";
		if (string.IsNullOrEmpty(ctx.Request.Query["access_token"]))
		{
			ctx.Response.StatusCode = 400;
			await ctx.Response.WriteAsync(new JsonObject { ["error"] = new JsonObject { ["message"] = "An active access token must be used", ["code"] = 2500 } }.ToJsonString());
			return;
		}
		int limit = Math.Max(1, (int)ParseNum(ctx.Request.Query["limit"].ToString(), 25));
		int offset = Math.Max(0, (int)ParseNum(ctx.Request.Query["offset"].ToString()));
		string fields = ctx.Request.Query["fields"].ToString();
		JsonArray all = friends["friends"] as JsonArray ?? new JsonArray();
		JsonArray data = new JsonArray();
		for (int i = offset; i < Math.Min(all.Count, offset + limit); i++)
		{
			string id = Str(all[i]["id"]);
			string picture = all[i]["picture"] != null ? Absolute(ctx, Str(all[i]["picture"])) : BaseUrl(ctx) + "/static/friends/" + id + ".png";
			data.Add(new JsonObject { ["id"] = id, ["name"] = Str(all[i]["name"]), ["picture"] = new JsonObject { ["data"] = new JsonObject { ["is_silhouette"] = false, ["url"] = picture } } });
		}
		string Page(int from) => BaseUrl(ctx) + "/me/invitable_friends?fields=" + Uri.EscapeDataString(fields).Replace("%2C", ",") + "&limit=" + limit + "&offset=" + from;
		JsonObject paging = new JsonObject();
		if (offset > 0)
			paging["previous"] = Page(Math.Max(0, offset - limit));
		if (offset + limit < all.Count)
			paging["next"] = Page(offset + limit);
		await ctx.Response.WriteAsync(new JsonObject { ["data"] = data, ["paging"] = paging }.ToJsonString());
	}

	public async Task HandlePackage(HttpContext ctx)
	{
		string packet = ctx.Request.Query["package"].ToString();
		JsonObject pack;
		lock (sync)
			pack = FindPack(packet);
		if (pack == null)
		{
			ctx.Response.StatusCode = 404;
			return;
		}
		string title = System.Net.WebUtility.HtmlEncode(Str(pack["coins_total"]) + " coins");
		ctx.Response.ContentType = "text/html";
		await ctx.Response.WriteAsync("<!DOCTYPE html><html><head>" +
			"<meta property=\"og:type\" content=\"og:product\"/><meta property=\"og:title\" content=\"" + title + "\"/>" +
			"<meta property=\"product:price:amount\" content=\"" + System.Net.WebUtility.HtmlEncode(Str(pack["price"])) + "\"/>" +
			"<meta property=\"product:price:currency\" content=\"USD\"/></head><body>" + title + "</body></html>");
	}

	public async Task HandleStatic(HttpContext ctx)
	{
		string path = ctx.Request.RouteValues["path"] as string ?? "";
		string name = Path.GetFileNameWithoutExtension(path);
		string ext = Path.GetExtension(path).ToLowerInvariant();
		byte[] bytes;
		if (ext == ".png" || ext == ".jpg")
		{
			int w = 4, h = 4;
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(name, @"_(\d{1,4})x(\d{1,4})$");
			if (m.Success)
			{
				w = Math.Max(1, int.Parse(m.Groups[1].Value));
				h = Math.Max(1, int.Parse(m.Groups[2].Value));
			}
			bytes = Png(w, h);
			ctx.Response.ContentType = "image/png";
		}
		else
		{
			bytes = Encoding.UTF8.GetBytes("placeholder " + path);
			ctx.Response.ContentType = "application/octet-stream";
		}
		await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
	}

	/// <summary>A grey RGBA PNG of the given size.</summary>
	static byte[] Png(int width, int height)
	{
		MemoryStream raw = new MemoryStream();
		for (int y = 0; y < height; y++)
		{
			raw.WriteByte(0);
			for (int x = 0; x < width; x++)
				raw.Write(new byte[] { 128, 128, 128, 255 }, 0, 4);
		}
		MemoryStream z = new MemoryStream();
		using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			raw.WriteTo(zs);

		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		byte[] ihdr = new byte[13];
		BigEndian(ihdr, 0, width);
		BigEndian(ihdr, 4, height);
		ihdr[8] = 8; // bit depth
		ihdr[9] = 6; // RGBA
		Chunk(png, "IHDR", ihdr);
		Chunk(png, "IDAT", z.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void BigEndian(byte[] b, int at, int value)
	{
		b[at] = (byte)(value >> 24);
		b[at + 1] = (byte)(value >> 16);
		b[at + 2] = (byte)(value >> 8);
		b[at + 3] = (byte)value;
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] head = new byte[8];
		BigEndian(head, 0, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
		s.Write(head, 0, 8);
		s.Write(data, 0, data.Length);
		uint crc = 0xFFFFFFFF;
		for (int i = 4; i < 8 + data.Length; i++)
		{
			crc ^= i < 8 ? head[i] : data[i - 8];
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
		}
		byte[] tail = new byte[4];
		BigEndian(tail, 0, (int)~crc);
		s.Write(tail, 0, 4);
	}
}
