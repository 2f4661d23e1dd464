using UnityEngine;
using System.IO;

/// <summary>
/// Downloaded game bundles and lobby icons in files under Application.temporaryCachePath. PlayerPrefs
/// "gameUrl_{id}" and "iconUrl_{id}" keep the URL each was saved from, so GameItemInfo and
/// UILobbyGameItem can tell when the server has a newer one.
/// </summary>
public static class ResourcesTools
{
	/// <summary>
	/// The file that GameItemInfo.cacheUrl points at.
	/// </summary>
	private static string GetGamePath(GameItemInfo gameInfo)
	{
		return Application.temporaryCachePath + "/" + gameInfo.sceneName + ".u3d";
	}

	private static string GetIconPath(GameItemInfo gameInfo)
	{
		return Application.temporaryCachePath + "/icon_" + gameInfo.game_id + ".png";
	}

	public static bool isGameCached(GameItemInfo gameInfo)
	{
		return File.Exists(GetGamePath(gameInfo));
	}

	public static void SaveGame(GameItemInfo gameInfo, byte[] bytes)
	{
		Directory.CreateDirectory(Application.temporaryCachePath);
		File.WriteAllBytes(GetGamePath(gameInfo), bytes);
		PlayerPrefs.SetString("gameUrl_" + gameInfo.game_id, gameInfo.bundleUrl);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The lobby tiles rebuild themselves from the cache state on the event raised here.
	/// </summary>
	public static void DeleteGame(GameItemInfo gameInfo)
	{
		if (isGameCached(gameInfo))
			File.Delete(GetGamePath(gameInfo));
		PlayerPrefs.DeleteKey("gameUrl_" + gameInfo.game_id);
		PlayerPrefs.Save();

		EventAggregator.CallEvent(ESlotEvent.SlotEventReinitLobbyGameItem);
	}

	public static bool isGameIconCached(GameItemInfo gameInfo)
	{
		return File.Exists(GetIconPath(gameInfo));
	}

	/// <summary>
	/// Returns null when the icon is not cached.
	/// </summary>
	public static Texture2D LoadGameIcon(GameItemInfo gameInfo)
	{
		if (!isGameIconCached(gameInfo))
			return null;

		Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		texture.LoadImage(File.ReadAllBytes(GetIconPath(gameInfo)));
		return texture;
	}

	public static void SaveGameIcon(GameItemInfo gameInfo, Texture2D texture)
	{
		Directory.CreateDirectory(Application.temporaryCachePath);
		File.WriteAllBytes(GetIconPath(gameInfo), texture.EncodeToPNG());
		PlayerPrefs.SetString("iconUrl_" + gameInfo.game_id, gameInfo.iconUrl);
		PlayerPrefs.Save();
	}

	public static void DeleteGameIcon(GameItemInfo gameInfo)
	{
		if (isGameIconCached(gameInfo))
			File.Delete(GetIconPath(gameInfo));
		PlayerPrefs.DeleteKey("iconUrl_" + gameInfo.game_id);
		PlayerPrefs.Save();
	}
}
