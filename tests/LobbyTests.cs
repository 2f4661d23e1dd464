/*
 * Exercises the lobby's game tiles against a running server. The builder creates a tile for each
 * game id 1 to 6, with a status badge that also acts as the download button. The constructor
 * supplies the progress bar, remove dialog and client update dialog prefabs that the tiles
 * instantiate. Tests boot into the lobby, wait for tile icons, then tap, drag, long-press or click
 * badges. They check sprites, labels, colors, saved bundle URLs and the loaded scene. Tiles are
 * rebuilt on every lobby load, which replaces the references in tiles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's game tiles against the server's default games list: 1 built in, 2 to download,
/// 3 locked until level 5, 4 coming soon, 5 needing a newer client; game 6 is not in the list.
/// </summary>
public class LobbyTests : GameTest
{
	/// <summary>
	/// Separate sprites so that Assert.Same can tell which badge a tile is showing.
	/// </summary>
	Sprite lockSprite = NewSprite(), downloadSprite = NewSprite(), soonSprite = NewSprite();
	GameObject progressPrefab, removePrefab, updatePrefab;
	/// <summary>
	/// Seven entries so that a game id indexes the array directly; index 0 is never set.
	/// </summary>
	UILobbyGameItem[] tiles = new UILobbyGameItem[7];

	public LobbyTests()
	{
		progressPrefab = EngineHost.NewPrefab("DownloadProgress");
		progressPrefab.AddComponent<UIDownloadProgress>().progressLineSprite = EngineHost.NewPrefab("Line", progressPrefab.transform).AddComponent<SpriteRenderer>();
		removePrefab = Dialog<UIRemoveGameDialog>("RemoveGameDialog", "OnRemoveClick");
		removePrefab.GetComponent<UIRemoveGameDialog>().labelHeader = EngineHost.NewPrefab("Header", removePrefab.transform).AddComponent<UILabel>();
		updatePrefab = Dialog<UIDialogDownloadClient>("DownloadClientDialog", "OnDownloadClick");
		EngineHost.RegisterScene("lobby", BuildLobby);
		EngineHost.RegisterScene("red_slot", () => new GameObject("RedSlot"));
		EngineHost.RegisterScene("cleopatra_slot", () => new GameObject("Cleopatra"));
	}

	static Sprite NewSprite()
	{
		return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.one * 0.5f, 1);
	}

	/// <summary>A dialog prefab whose child "Button" calls click on it.</summary>
	static GameObject Dialog<T>(string name, string click) where T : MonoBehaviour
	{
		GameObject dialog = EngineHost.NewPrefab(name);
		T d = dialog.AddComponent<T>();
		// The button is a prefab child, so each instantiated dialog carries its own wired button,
		// which the tests reach as child 0.
		EngineHost.NewPrefab("Button", dialog.transform).AddComponent<UIButton>().onClick.Add(new EventDelegate(d, click));
		return dialog;
	}

	/// <summary>The lobby: its UI camera and screen, and a tile for games 1 to 6 whose status badge is the download button.</summary>
	void BuildLobby()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UICamera>();
		new GameObject("Lobby").AddComponent<LobbyScreen>();
		for (int id = 1; id <= 6; id++)
		{
			// Game 6 is absent from the server list; the tile test expects this tile to be
			// destroyed.
			UILobbyGameItem item = Child(root, "Game" + id).AddComponent<UILobbyGameItem>();
			item.game_id = id;
			GameObject status = Child(item.gameObject, "Status");
			item.m_statusSpriteRenderer = status.AddComponent<SpriteRenderer>();
			status.AddComponent<BoxCollider>();
			// Clicking the badge calls the tile's OnDownLoadClick.
			status.AddComponent<UIButton>().onClick.Add(new EventDelegate(item, "OnDownLoadClick"));
			item.labelLevel = Child(item.gameObject, "Level").AddComponent<UILabel>();
			item.labelUpdate = Child(item.gameObject, "Update").AddComponent<UILabel>();
			item.lock_by_Level_Sprite = lockSprite;
			item.need_download_Sprite = downloadSprite;
			item.coming_soon_Sprite = soonSprite;
			item.downloadProgress = progressPrefab;
			item.removeWindow = removePrefab;
			item.updateWindow = updatePrefab;
			// Overwritten on every lobby load, so the array always holds the newest tiles.
			tiles[id] = item;
		}
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	bool IconsLoaded()
	{
		// Skips null entries: index 0 and any destroyed tile, since Unity's overloaded comparison
		// reports destroyed objects as null.
		return tiles.Where(t => t != null).All(t => t.imageIsloaded);
	}

	/// <summary>
	/// Holds the tile for the given seconds with a horizontal drag, releases it, then runs 0.2 s
	/// for the result; these tests use 0.1 s for a tap and 0.6 s for a long press.
	/// </summary>
	void Press(int id, float seconds, float drag = 0)
	{
		tiles[id].SendMessage("OnPress", true);
		tiles[id].SendMessage("OnDrag", new Vector2(drag, 0));
		EngineHost.RunFor(seconds);
		tiles[id].SendMessage("OnPress", false);
		EngineHost.RunFor(0.2f);
	}

	void Open(int id, string scene)
	{
		Press(id, 0.1f);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == scene, 5f));
	}

	void BackToLobby()
	{
		EngineHost.PressKey(KeyCode.Escape);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "lobby", 5f));
		EngineHost.Step();
	}

	void Download(int id)
	{
		tiles[id].m_statusSpriteRenderer.SendMessage("OnClick");
		// Waits until no tile reports a download in progress.
		Assert.True(EngineHost.RunUntil(() => !UILobbyGameItem.loadProcess, 10f));
	}

	[Fact]
	public void TilesShowTheirGamesStateAndCacheTheIcons()
	{
		// A saved URL that differs from the list's marks game 2 as having an update.
		PlayerPrefs.SetString("gameUrl_2", "/static/bundles/cleopatra_slot_old.u3d?0");
		Boot();
		Assert.True(EngineHost.RunUntil(IconsLoaded, 10f));

		// Uses Unity equality rather than Assert.Null, because the destroyed tile is still a
		// non-null reference.
		Assert.True(tiles[6] == null);
		Assert.Null(tiles[1].m_statusSpriteRenderer.sprite);
		Assert.False(tiles[1].m_statusSpriteRenderer.collider.enabled);
		Assert.Same(downloadSprite, tiles[2].m_statusSpriteRenderer.sprite);
		Assert.True(tiles[2].labelUpdate.enabled);
		Assert.Same(lockSprite, tiles[3].m_statusSpriteRenderer.sprite);
		Assert.Equal("5", tiles[3].labelLevel.text);
		Assert.True(tiles[3].labelLevel.enabled);
		// Locked tiles are dimmed to 0.4 grey and coming-soon tiles to 0.7.
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f), tiles[3].m_sprite.color);
		Assert.Same(soonSprite, tiles[4].m_statusSpriteRenderer.sprite);
		Assert.Equal(new Color(0.7f, 0.7f, 0.7f), tiles[4].m_sprite.color);
		Assert.Same(downloadSprite, tiles[5].m_statusSpriteRenderer.sprite);
		Assert.True(tiles[5].m_statusSpriteRenderer.collider.enabled);
		Assert.False(tiles[5].labelUpdate.enabled);
		Assert.Equal(256, tiles[1].m_sprite.sprite.texture.width);

		// With the server out of reach, the icons come from the cache.
		GameServer.current.domain = "http://127.0.0.1:1";
		UILobbyGameItem first = tiles[1];
		Game.LoadLobby();
		// A reload creates new tile objects, so waiting for a different tiles[1] skips the old
		// ones.
		Assert.True(EngineHost.RunUntil(() => tiles[1] != first && IconsLoaded(), 10f));
		Assert.Equal(256, tiles[1].m_sprite.sprite.texture.width);
	}

	[Fact]
	public void ATapOnAReadyTileOpensItsGame()
	{
		Boot();
		EngineHost.Step();
		game.m_Debug = true;
		// A tap on a locked tile and a tap with a 40-unit drag both leave the lobby loaded.
		Press(3, 0.1f);
		Press(1, 0.1f, 40);
		Assert.Equal("lobby", Application.loadedLevelName);

		Open(1, "red_slot");
		// Game 1 has no bundle file: the download fails, the scene loads by name and the load ends cleanly.
		Assert.Contains(EngineHost.Log, l => l.Contains("LoadScene ERROR"));
		Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
		BackToLobby();
		Download(2);
		EngineHost.Log.Clear();
		Open(2, "cleopatra_slot");
		// The downloaded bundle is read from the temporary cache.
		Assert.Contains(EngineHost.Log, l => l.Contains("file://" + Application.temporaryCachePath + "/cleopatra_slot.u3d"));
		Assert.DoesNotContain(EngineHost.Log, l => l.Contains("LoadScene ERROR"));
	}

	[Fact]
	public void TheDownloadButtonDownloadsTheGameAndTheTileTurnsReady()
	{
		Boot();
		EngineHost.Step();
		tiles[2].m_statusSpriteRenderer.SendMessage("OnClick");
		Assert.True(UILobbyGameItem.loadProcess);
		// The progress instance is placed under the tile.
		Transform bar = tiles[2].downloadProgressInstance.GetComponent<UIDownloadProgress>().progressLineSprite.transform;
		Assert.Same(tiles[2].transform, bar.parent.parent);
		Assert.True(EngineHost.RunUntil(() => bar.localScale.x == 50f, 10f));
		Assert.True(EngineHost.RunUntil(() => !UILobbyGameItem.loadProcess, 10f));

		// After the download, the saved URL matches the list's, so the update mark clears.
		Assert.Equal("/static/bundles/cleopatra_slot.u3d?0", PlayerPrefs.GetString("gameUrl_2"));
		Assert.False(Player.GetGame(2).needToLoad);
		Assert.Null(tiles[2].m_statusSpriteRenderer.sprite);
		Assert.False(tiles[2].m_statusSpriteRenderer.collider.enabled);
		EngineHost.Step();
		// The progress instance is gone one frame later.
		Assert.True(tiles[2].downloadProgressInstance == null);
	}

	[Fact]
	public void AGameNeedingANewerClientOffersTheClientUpdate()
	{
		Boot();
		EngineHost.Step();
		// Game 5 needs a newer client, so no download starts and the update dialog opens instead;
		// its button opens the game settings' update_url.
		tiles[5].m_statusSpriteRenderer.SendMessage("OnClick");
		Assert.False(UILobbyGameItem.loadProcess);
		UIDialogDownloadClient dialog = Object.FindObjectOfType<UIDialogDownloadClient>();
		dialog.transform.GetChild(0).SendMessage("OnClick");
		Assert.Equal(new[] { "http://store.example/slot" }, EngineHost.OpenedUrls);
		EngineHost.Step();
		Assert.True(dialog == null);
		Assert.True(Player.GetGame(5).needToLoad);
	}

	[Fact]
	public void ALongPressOnADownloadedGameOffersToRemoveIt()
	{
		Boot();
		EngineHost.Step();
		Download(2);
		// A long press on game 1, which is built in, offers nothing.
		Press(1, 0.6f);
		Assert.Null(Object.FindObjectOfType<UIRemoveGameDialog>());

		Press(2, 0.6f);
		Assert.Equal("lobby", Application.loadedLevelName);
		UIRemoveGameDialog dialog = Object.FindObjectOfType<UIRemoveGameDialog>();
		// The header names the game after a CR LF break.
		Assert.Equal("REMOVE\r\nCleopatra?", dialog.labelHeader.text);
		dialog.transform.GetChild(0).SendMessage("OnClick");
		Assert.True(Player.GetGame(2).needToLoad);
		// Removing clears the saved URL and brings back the download badge.
		Assert.Equal("", PlayerPrefs.GetString("gameUrl_2", ""));
		Assert.Same(downloadSprite, tiles[2].m_statusSpriteRenderer.sprite);
		EngineHost.Step();
		Assert.True(dialog == null);
	}

	[Fact]
	public void ALevelUpOrAReinitedPlayerRechecksTheLocks()
	{
		Boot();
		EngineHost.Step();
		// A level gained in a game unlocks the tile when the lobby is back.
		Open(1, "red_slot");
		// Level 5 meets game 3's lock requirement, which is checked once the lobby returns.
		Player.UpdatePlayer(new JSON("{\"money1\": 10000, \"level\": 5}"));
		BackToLobby();
		Assert.Same(downloadSprite, tiles[3].m_statusSpriteRenderer.sprite);
		Assert.False(tiles[3].labelLevel.enabled);
		Assert.Equal(Color.white, tiles[3].m_sprite.color);

		// The device's player on the server is still at level 1.
		Player.current.OnFbLogout();
		// After OnFbLogout the tile relocks, matching the device's level-1 player; the next
		// level-5 update unlocks it at once, with no lobby reload.
		Assert.True(EngineHost.RunUntil(() => tiles[3].m_statusSpriteRenderer.sprite == lockSprite, 5f));
		Player.UpdatePlayer(new JSON("{\"money1\": 10000, \"level\": 5}"));
		Assert.Same(downloadSprite, tiles[3].m_statusSpriteRenderer.sprite);
	}
}
