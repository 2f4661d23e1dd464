/*
 * Builds the lobby's view of one game from a server JSON entry: lock state, asset URLs, local
 * cache path, and whether a download or update is pending. The JSON is kept so Reinit can rerun
 * the same parsing after the player's level or the cache changes. Parsing reads Player.current and
 * GameServer.current, so both must exist first.
 */
using UnityEngine;
using System.IO;

public class GameItemInfo
{
	public int game_id;

	public string game_name = string.Empty;
	public string sceneName = string.Empty;
	public string iconUrl = string.Empty;
	public int    iconVersion;
	public string bundleUrl = string.Empty;
	public int bundleVersion;
	public string url = string.Empty;
	public int minLevel = 1;
	public int gameVersion = 1;
	public int clientVersion = 1;
	public bool isUnlocked;
	public bool needToLoad = true;
	public bool needToUpdate;
	public bool isBuildIn;
	public bool promoted;
	public bool coming_soon;

	public System.Action<float> loadDelegate;
	public WWW loader;

	// paths
	public string loadUrl = string.Empty;
	public string cacheUrl = string.Empty;

	public string loadImgUrl = string.Empty;
	private JSON _json;

	public Texture2D gameIcon;
	public string fbImgUrl = string.Empty;

	public GameItemInfo() {}

	public GameItemInfo(JSON json)
	{
		_json = json;
		Init(_json);
	}

	private void Init(JSON json) 
	{
		game_id = json.ToInt("id");
		game_name = json.ToString("name");
		// A '?0' suffix is always appended, so Split('?')[1] below has an element: 'a.u3d?7'
		// becomes 'a.u3d?7?0' and yields version 7, while 'a.u3d' yields 0.
		bundleUrl = json.ToString("bundle_url") + "?0";
		iconUrl = json.ToString("icon_url") + "?0";

		if (!string.IsNullOrEmpty(iconUrl))
			int.TryParse(iconUrl.Split('?')[1], out iconVersion);

		if (!string.IsNullOrEmpty(bundleUrl))
			int.TryParse(bundleUrl.Split('?')[1], out bundleVersion);
		
		isBuildIn = json.ToBoolean("built_in");
		promoted = json.ToBoolean("promoted");
		minLevel = json.ToInt("min_level");
		clientVersion = json.ToInt("min_client_version");
		// Unlocked once the player's level reaches min_level; coming_soon below can still force it
		// locked.
		isUnlocked = Player.current.level >= minLevel;

		if (json.fields.ContainsKey("coming_soon"))
		{
			coming_soon = json.ToBoolean("coming_soon");
			if (coming_soon)
				isUnlocked = false;
		}


		if (!string.IsNullOrEmpty(bundleUrl))
		sceneName = Path.GetFileNameWithoutExtension(bundleUrl.Split('?')[0]); // must be on bundle_url = sceneName.bundle_url 

		// Bundle URL stored under gameUrl_<id>; a non-empty value that differs from the current
		// bundleUrl, suffix included, marks an update.
		string prev_loaded_url = PlayerPrefs.GetString("gameUrl_" + game_id, string.Empty);

		if (isBuildIn)
			cacheUrl = (Application.isEditor? "file://": string.Empty) + Application.streamingAssetsPath + "/" + sceneName + ".u3d";
		else
		{
			switch (Application.platform)
			{
			case RuntimePlatform.WindowsEditor : 
				cacheUrl = Application.temporaryCachePath + "/" + sceneName + ".u3d";
				break;		

			case RuntimePlatform.Android :
				cacheUrl = "file://" + Application.temporaryCachePath + "/" + sceneName + ".u3d";
				break;
			}
		}
		// Download URLs drop the version query and take the server domain as prefix.
		loadUrl = GameServer.current.domain + bundleUrl.Split('?')[0];
		loadImgUrl = GameServer.current.domain + iconUrl.Split('?')[0];

		if (json.fields.ContainsKey("fb_image_url"))
			fbImgUrl = GameServer.current.domain + json.ToString("fb_image_url").Split('?')[0];

		needToLoad = !ResourcesTools.isGameCached(this);
		if (!string.IsNullOrEmpty(prev_loaded_url) && prev_loaded_url != bundleUrl)
			needToUpdate = true;
	}

	public void RemoveGameFromCache()
	{
		ResourcesTools.DeleteGame(this);
	}

	public void Reinit()
	{
		Init(_json);

		needToLoad = !ResourcesTools.isGameCached(this);
		string prev_loaded_url = PlayerPrefs.GetString("gameUrl_" + game_id, string.Empty);
		// Assigning directly lets needToUpdate clear once the stored URL matches, whereas Init
		// only ever sets it to true.
		needToUpdate = !string.IsNullOrEmpty(prev_loaded_url) && prev_loaded_url != bundleUrl;
	}
}
