using UnityEngine;
using System.IO;

/// <summary>
/// Texture cache in files under Application.temporaryCachePath; a key (a file name or a full URL) is
/// escaped into a safe file name.
/// </summary>
public static class CacheManager
{
	private static string GetPath(string key)
	{
		return Path.Combine(Application.temporaryCachePath, System.Uri.EscapeDataString(key));
	}

	public static bool isCached(string key)
	{
		return File.Exists(GetPath(key));
	}

	/// <summary>
	/// Returns null when nothing is cached under the key.
	/// </summary>
	public static Texture2D LoadTexture(string key)
	{
		if (!isCached(key))
			return null;

		Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		texture.LoadImage(File.ReadAllBytes(GetPath(key)));
		return texture;
	}

	/// <summary>
	/// Stored as PNG whatever the key's extension says.
	/// </summary>
	public static void SaveTexture(Texture2D texture, string key)
	{
		if (texture == null)
			return;

		Directory.CreateDirectory(Application.temporaryCachePath);
		File.WriteAllBytes(GetPath(key), texture.EncodeToPNG());
	}
}
