/*
 * Lobby tile for one game. Start fetches the tile's GameItemInfo by game_id, and Init picks the
 * badge, the level label and the tint from the lock, coming-soon, download and update flags, while
 * LoadImage fills in the icon from the cache or the server. NGUI press and drag messages turn a
 * short tap into launching the game and a long press into the remove dialog. The download badge
 * starts a download with a progress bar and redraws the tile when it ends. The static loadProcess
 * flag, shared by all tiles, blocks launches while any download runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider))]
public class UILobbyGameItem : MonoBehaviour 
{
	public int game_id;
	public SpriteRenderer m_statusSpriteRenderer;
	public SpriteRenderer m_sprite;

	public Sprite lock_by_Level_Sprite;
	public Sprite need_download_Sprite;
	public Sprite coming_soon_Sprite;

	public UILabel labelLevel;
	public UILabel labelUpdate;

	public GameObject downloadProgress;
	public GameObject downloadProgressInstance;
	public GameObject removeWindow;
	public GameObject updateWindow;

	internal GameItemInfo gameInfo;

	public bool imageIsloaded = false;

	private float pressedTime;
	private Vector2 deltadrag = Vector2.zero;

	public static bool loadProcess = false;

	private void Awake()
	{
		m_sprite = GetComponent<SpriteRenderer>();

		EventAggregator.AddListener (ESlotEvent.SlotEventReinitLobbyGameItem, ReinitItem);
		EventAggregator.AddListener (ESlotEvent.SlotEventPlayerReinited, ReinitItem);
	}

	private void Start()
	{
		// The tile's game comes from the games list of player/init; a game not in it removes the tile.
		Init(Player.GetGame(game_id));
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener (ESlotEvent.SlotEventReinitLobbyGameItem, ReinitItem);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventPlayerReinited, ReinitItem);
	}

	// Инициализация игровой кнопки в лобби
	public void Init(GameItemInfo gameInfo)
	{
		this.gameInfo = gameInfo;

		if ( gameInfo == null )
		{
			Destroy( this.gameObject );
			return;
		}

		game_id = gameInfo.game_id;

		// The icon loads alongside the status setup below, and each reinit event runs Init, and so
		// this coroutine, again.
		StartCoroutine(LoadImage());
	
		// Tint and update label are reset first because Init reruns on the same tile after reinit
		// events.
		m_sprite.color = new Color(1f, 1f, 1f);
		labelUpdate.enabled = false;

		if (gameInfo.isUnlocked) 
		{
			labelLevel.enabled = false;

			// доступна ли игра - если не кэширована - доступна для загрузки (need_Download)
			if (!gameInfo.needToLoad && !gameInfo.needToUpdate || gameInfo.isBuildIn)
			{
				// && binds tighter than ||, so this branch takes every built-in game and any other
				// game with neither a download nor an update pending.
				m_statusSpriteRenderer.sprite = null;
				m_statusSpriteRenderer.collider.enabled = false;
			}
			else
			{
				m_statusSpriteRenderer.sprite = need_download_Sprite;
				m_statusSpriteRenderer.collider.enabled = true;
				if (gameInfo.needToUpdate)
					labelUpdate.enabled = true;
			}
		} 
		else 
		{
			if (gameInfo.coming_soon)
			{
				m_statusSpriteRenderer.sprite = coming_soon_Sprite;
				m_statusSpriteRenderer.transform.localPosition = new Vector3(0, -100, 0);
				m_statusSpriteRenderer.GetComponent<UIButton>().enabled = false;
				labelLevel.enabled = false;
				m_statusSpriteRenderer.collider.enabled = false;
				m_sprite.color = new Color(0.7f, 0.7f, 0.7f);
			}
			else // lock_by_Level
			{
				m_statusSpriteRenderer.sprite = lock_by_Level_Sprite;
				labelLevel.text = gameInfo.minLevel.ToString();
				labelLevel.enabled = true;
				m_statusSpriteRenderer.collider.enabled = false;
				// Level-locked tiles are dimmed more than coming-soon ones (0.4 against 0.7) and
				// show the required level.
				m_sprite.color = new Color(0.4f, 0.4f, 0.4f);
			}
		}
	}

	void ReinitItem(EventMessage mes)
	{
		// Reinit reparses the stored JSON, picking up a new player level or cache state, before
		// the tile is redrawn.
		if (gameInfo != null)
		{
			gameInfo.Reinit();
			Init(gameInfo);
		}
	}

	// Загрузка иконки игры
	private IEnumerator LoadImage()
	{
		// Icon URL stored under iconUrl_<id>; if it differs from the current one, '?0' suffix
		// included, the cached icon is deleted so that the new version downloads.
		string old_url = PlayerPrefs.GetString("iconUrl_" + gameInfo.game_id, string.Empty);
		if (old_url != gameInfo.iconUrl)
			ResourcesTools.DeleteGameIcon(gameInfo);

		if (ResourcesTools.isGameIconCached(gameInfo))
		{
			Texture2D textr = ResourcesTools.LoadGameIcon(gameInfo);
			Sprite spr = Sprite.Create(textr, new Rect (0, 0, textr.width, textr.height), Vector2.one * 0.5f, 1);
			m_sprite.sprite = spr;

			imageIsloaded = true;
			yield break;
		}

		string url = GameServer.current.domain + gameInfo.iconUrl.Split('?')[0];
		WWW www = new WWW (url);
		yield return www;
		
		if (www.error == null)
		{
			// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
			Texture2D textr = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			textr.LoadImage(www.bytes);
			textr.Apply();
			Sprite spr = Sprite.Create(textr, new Rect (0, 0, textr.width, textr.height), Vector2.one * 0.5f, 1);
			
			m_sprite.sprite = spr;

			ResourcesTools.SaveGameIcon(gameInfo, textr);
		}
		else
		{
			Debug.LogWarning("ERROR DOWNLOAD = " + url + "   " + www.error + "   " + GameServer.current.domain);
		}

		// Set even after a failed download, so it marks that loading finished, not that an icon is
		// shown.
		imageIsloaded = true;
		www.Dispose();
	}

	private void OnPress(bool pressed)
	{
		if (pressed) 
		{
			pressedTime = Time.time;
			deltadrag = Vector2.zero;
		}
		else 
		{
			// A release after dragging more than 30 units does nothing. Held 0.3 s it counts as a
			// tap; held 0.8 s it is a long press, which offers removal only for unlocked,
			// downloaded, non-built-in games.
			if (deltadrag.magnitude > 30)
				return;
				
			if (Time.time - pressedTime > 0.5f)
			{
				if (gameInfo.isUnlocked && !gameInfo.needToLoad && !gameInfo.isBuildIn)
					RemoveDialog();
			}
			else 
			{
				OnItemClick();
			}

			pressedTime = 0;
		}
	}

	void OnDrag(Vector2 delta)
	{
		deltadrag += delta;
	}
	// открывает игру
	private void OnItemClick()
	{
		if (loadProcess)
			return;
		
		// A tap launches only unlocked games that are built-in or have nothing to download or
		// update.
		if (!gameInfo.isUnlocked || (gameInfo.needToLoad || gameInfo.needToUpdate) && !gameInfo.isBuildIn)
			return;

		Transition.Set(true);
		Resources.UnloadUnusedAssets();
		Game.LoadGame(gameInfo, gameInfo.isBuildIn);
	}

	// Диалоговое окно для удаления игры
	private void RemoveDialog()
	{
		GameObject removeWindowInstance = Instantiate(removeWindow) as GameObject;
		removeWindowInstance.transform.parent = UICamera.current.transform;
		removeWindowInstance.transform.localScale = Vector3.one;
		removeWindowInstance.transform.localPosition = Vector3.zero;

		UIRemoveGameDialog removeDialog = removeWindowInstance.GetComponent<UIRemoveGameDialog>();
		removeDialog.Init(gameInfo);
	}

	// Диалоговое окно для скачивания игры
	public void OnDownLoadClick()
	{
		if (gameInfo.needToLoad || gameInfo.needToUpdate)
		{
			// A game needing a newer client opens the update window instead of downloading.
			if (gameInfo.clientVersion > Game.current.client_version)
			{
				DownloadClient();
				return;
			}

			// Set before the download starts, so other tiles ignore taps until OnDownLoadFinish
			// clears it.
			loadProcess = true;
			m_statusSpriteRenderer.sprite = null;
			m_statusSpriteRenderer.collider.enabled = false;
			labelUpdate.enabled = false;
			downloadProgressInstance = (GameObject)Instantiate(downloadProgress);
			downloadProgressInstance.transform.parent = transform;
			downloadProgressInstance.transform.localScale = Vector3.one;
			downloadProgressInstance.transform.localPosition = new Vector3(-100, -130, 0);

			UIDownloadProgress d = downloadProgressInstance.GetComponent<UIDownloadProgress>();
			gameInfo.loadDelegate = d.SetDownloadProgress;

			Game.DownloadGame(gameInfo, OnDownLoadFinish);
			// The bar also polls gameInfo.loader itself, and Update below pushes the same value
			// every frame.
			d.Init(gameInfo);
		}
	}
	void Update()
	{
		if (downloadProgressInstance != null && gameInfo.loader != null)
		{
			UIDownloadProgress d = downloadProgressInstance.GetComponent<UIDownloadProgress>();
			d.SetDownloadProgress(gameInfo.loader.progress);
		}
	}
	public void OnDownLoadFinish()
	{
		// Reinit recomputes needToLoad and needToUpdate, so the badge matches the new cache state.
		ReinitItem(null);
		
		if (downloadProgressInstance != null)
		 	Destroy(downloadProgressInstance);
			
		loadProcess = false;
	}

	// Диалоговое окно для обновления игры
	public void DownloadClient()
	{
		GameObject updWin = (GameObject)Instantiate(updateWindow);
		
		updWin.transform.parent = UICamera.currentCamera.transform;
		updWin.transform.localPosition = Vector3.zero;
		updWin.transform.localScale = Vector3.one;
	}
}
