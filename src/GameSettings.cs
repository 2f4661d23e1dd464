using UnityEngine;

/// <summary>
/// Settings set on the Game object in the inspector; update_url is the store page of the client.
/// </summary>
[System.Serializable]
public class GameSettings
{
	public string update_url = string.Empty;
}
