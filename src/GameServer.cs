using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Talks to the game server: posts form fields to domain + "/api/v1/" + path and calls back on the
/// main thread with the parsed reply. A reply with an "error" field, a reply that is not a JSON
/// object or a failed request is no success. Once token is set (from the player/init reply) it is
/// sent with every request so the server knows the player.
/// </summary>
public class GameServer : MonoBehaviour
{
	public static GameServer current;

	/// <summary>
	/// Base URL without a trailing slash, e.g. "http://127.0.0.1:5055".
	/// </summary>
	public string domain = string.Empty;

	/// <summary>
	/// Session token of the player, sent as the form field "token" when set.
	/// </summary>
	public string token = string.Empty;

	void Awake()
	{
		current = this;
		// Requests and their coroutines outlive scene loads.
		DontDestroyOnLoad(gameObject);
	}

	public void Request(string path, string method, Action<RequestData> callback)
	{
		Request(path, method, null, callback);
	}

	/// <summary>
	/// Parameter values are sent as invariant text (a bet of 0.5 goes as "0.5"); every call posts
	/// a form, whatever the method says.
	/// </summary>
	public void Request(string path, string method, Dictionary<string, object> parameters, Action<RequestData> callback)
	{
		StartCoroutine(SendRequest(path, method, parameters, callback));
	}

	IEnumerator SendRequest(string path, string method, Dictionary<string, object> parameters, Action<RequestData> callback)
	{
		WWWForm form = new WWWForm();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, object> pair in parameters)
			{
				form.AddField(pair.Key, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
		}
		// "token" names the player's session on the server.
		if (!string.IsNullOrEmpty(token))
		{
			form.AddField("token", token);
		}

		WWW www = new WWW(domain + "/api/v1/" + path, form);
		yield return www;

		RequestData data = ParseReply(www.error, www.error == null ? www.text : null);
		if (!data.isSuccess)
		{
			Debug.LogWarning("GameServer " + path + ": " + data.error);
		}
		www.Dispose();

		if (callback != null)
		{
			callback(data);
		}
	}

	static RequestData ParseReply(string wwwError, string text)
	{
		if (wwwError != null)
		{
			return new RequestData(false, null, wwwError);
		}
		JSON json;
		if (!JSON.TryParse(text, out json))
		{
			return new RequestData(false, null, "reply is not a JSON object: " + text);
		}
		if (json.fields.ContainsKey("error"))
		{
			string error = json.ToString("error");
			return new RequestData(false, json, string.IsNullOrEmpty(error) ? "error" : error);
		}
		return new RequestData(true, json, null);
	}
}
