using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player of this device, read from the server by Init and reachable through the static current.
/// It also keeps the games list of the same reply. Changes raise the static actions below, and a new
/// level raises SlotEventLevelUp.
/// </summary>
public class Player
{
	public static Player current;

	public static Action<float, float> OnPlayerMoney1Changed;
	public static Action<float, float> OnPlayerExperienceChanged;
	public static Action<int> OnPlayerLevelChanged;

	/// <summary>
	/// The games of the player/init reply; GetGame looks one up by id.
	/// </summary>
	public static List<GameItemInfo> games = new List<GameItemInfo>();

	public float money1;
	public float money2;
	public int level;
	public float experience_current;
	public float experience_prev;
	public float experience_next;

	/// <summary>
	/// Made once and kept in PlayerPrefs, so the device always asks for the same player.
	/// </summary>
	private static string DeviceId
	{
		get
		{
			string id = PlayerPrefs.GetString("device_id", string.Empty);
			if (id == string.Empty)
			{
				id = Guid.NewGuid().ToString();
				PlayerPrefs.SetString("device_id", id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}

	public static void Init(Action onInited)
	{
		RequestInit(new Dictionary<string, object>(){{"device_id", DeviceId}}, onInited);
	}

	/// <summary>
	/// Init for the web build, where the player is the one of the social network user.
	/// </summary>
	public static void InitWeb(Action onInited)
	{
		RequestInit(new Dictionary<string, object>(){{"device_id", DeviceId}, {"fb_user_id", FB.UserId}}, onInited);
	}

	/// <summary>
	/// A failed request logs and never calls back, so the loading cover stays.
	/// </summary>
	private static void RequestInit(Dictionary<string, object> parameters, Action onInited)
	{
		GameServer.current.Request("player/init", "POST", parameters, delegate(RequestData result)
		{
			if (!result.isSuccess)
			{
				Debug.LogWarning("Player init failed");
				return;
			}

			current = new Player();
			ApplyReply(result.Result);

			// Listeners need the EventAggregator, which Game.Awake made; removing first keeps one
			// subscription when Init runs again.
			EventAggregator.RemoveListener(ESlotEvent.SlotEventReceiveSpinResult, OnReceiveSpinResult);
			EventAggregator.RemoveListener(ESlotEvent.SlotEventWin, OnWin);
			EventAggregator.AddListener(ESlotEvent.SlotEventReceiveSpinResult, OnReceiveSpinResult);
			EventAggregator.AddListener(ESlotEvent.SlotEventWin, OnWin);

			Debug.Log(string.Format("Player inited: money1 = {0}, level = {1}, experience = {2}, games = {3}",
				current.money1, current.level, current.experience_current, games.Count));

			if (onInited != null)
				onInited();
		});
	}

	/// <summary>
	/// Takes the session token, the player and the games list from a reply that carries them.
	/// </summary>
	private static void ApplyReply(JSON json)
	{
		if (json.fields.ContainsKey("token"))
			GameServer.current.token = json.ToString("token");

		if (json.fields.ContainsKey("player"))
			current.Apply(new PlayerState(json.ToJSON("player")), false);

		// Built after the player, because GameItemInfo reads the level.
		if (json.fields.ContainsKey("games"))
		{
			games = new List<GameItemInfo>();
			foreach (JSON game in json.ToArray<JSON>("games"))
				games.Add(new GameItemInfo(game));
		}
	}

	/// <summary>
	/// The game with that id, rebuilt for the current level and cache; null when the list has none.
	/// </summary>
	public static GameItemInfo GetGame(int game_id)
	{
		GameItemInfo gameInfo = games.Find(g => g.game_id == game_id);
		if (gameInfo != null)
			gameInfo.Reinit();
		return gameInfo;
	}

	/// <summary>
	/// Applies a "player" object of any reply.
	/// </summary>
	public static void UpdatePlayer(JSON json)
	{
		if (current != null)
			current.Apply(new PlayerState(json), true);
	}

	/// <summary>
	/// Raises an action for each value that changed; SlotEventLevelUp only for a level gained in play.
	/// </summary>
	private void Apply(PlayerState state, bool levelUp)
	{
		float oldMoney1 = money1;
		float oldExperience = experience_current;
		int oldLevel = level;

		money1 = state.money1;
		if (state.hasMoney2)
			money2 = state.money2;
		level = state.level;
		experience_current = state.experience_current;
		experience_prev = state.experience_prev;
		experience_next = state.experience_next;

		if (money1 != oldMoney1 && OnPlayerMoney1Changed != null)
			OnPlayerMoney1Changed(oldMoney1, money1);

		if (level != oldLevel && OnPlayerLevelChanged != null)
			OnPlayerLevelChanged(level);

		if ((experience_current != oldExperience || level != oldLevel) && OnPlayerExperienceChanged != null)
			OnPlayerExperienceChanged(oldExperience, experience_current);

		if (levelUp && level > oldLevel)
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventLevelUp);
			// Lobby tiles check their level locks again.
			EventAggregator.CallEvent(ESlotEvent.SlotEventReinitLobbyGameItem);
		}
	}

	/// <summary>
	/// The stake leaves the shown balance as soon as the spin result arrives.
	/// </summary>
	private static void OnReceiveSpinResult(EventMessage mes)
	{
		MessageSpinResult result = mes as MessageSpinResult;
		if (current == null || result == null || result.sub_money1 == 0)
			return;

		float oldMoney1 = current.money1;
		current.money1 -= result.sub_money1;
		if (OnPlayerMoney1Changed != null)
			OnPlayerMoney1Changed(oldMoney1, current.money1);
	}

	/// <summary>
	/// The player after the spin, win and experience included, is applied when the win is shown.
	/// </summary>
	private static void OnWin(EventMessage mes)
	{
		MessageSpinResult result = mes as MessageSpinResult;
		if (current != null && result != null && result.playerState != null)
			current.Apply(result.playerState, true);
	}

	/// <summary>
	/// Takes the player of the facebook/attach reply.
	/// </summary>
	public void OnFbLogin(RequestData result)
	{
		if (result.isSuccess)
			ApplyReply(result.Result);

		EventAggregator.CallEvent(ESlotEvent.SlotEventPlayerReinited);
	}

	/// <summary>
	/// Goes back to the player of this device.
	/// </summary>
	public void OnFbLogout()
	{
		GameServer.current.Request("player/init", "POST", new Dictionary<string, object>(){{"device_id", DeviceId}}, delegate(RequestData result)
		{
			if (!result.isSuccess)
				return;

			ApplyReply(result.Result);
			EventAggregator.CallEvent(ESlotEvent.SlotEventPlayerReinited);
		});
	}
}
