// Stand-in for the social network's Unity SDK (FB, FB.Canvas, FBResult, Facebook.HttpMethod).
// A plain, in-process sign-in service: Login signs in the local user of user.json (beside this
// assembly), API and AppRequest answer at once from this class's own state, Canvas.Pay answers
// unpaid unless a test's own call sets FB.Canvas.TestPaid. Calls made while signed out answer
// with an Error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
}

/// <summary>The answer of a call: Text (JSON), or Error; Texture for a picture.</summary>
public class FBResult
{
	public FBResult(string text, string error = null, Texture2D texture = null)
	{
		Text = text;
		Error = error;
		Texture = texture;
	}

	public string Error { get; private set; }
	public string Text { get; private set; }
	public Texture2D Texture { get; private set; }
}

public sealed class FB
{
	private FB() { }

	private static JsonObject userData;
	private static bool loggedIn;
	private static int lastId = 1000;
	private static readonly Dictionary<string, int> postedScores = new Dictionary<string, int>();

	/// <summary>App requests sent (POST me/apprequests and AppRequest): their fields and "id".</summary>
	public static readonly List<Dictionary<string, string>> AppRequests = new List<Dictionary<string, string>>();
	/// <summary>Feed posts (POST me/feed): their fields and "id".</summary>
	public static readonly List<Dictionary<string, string>> FeedPosts = new List<Dictionary<string, string>>();

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return loggedIn; } }
	public static string AppId { get { return Str(Data, "app_id"); } }
	public static string UserId { get { return loggedIn ? Str(Data, "id") : ""; } }
	public static string AccessToken { get { return loggedIn ? Str(Data, "access_token") : ""; } }

	/// <summary>Signs out and forgets scores, requests, posts, payments and test switches.</summary>
	public static void Reset()
	{
		loggedIn = false;
		IsInitialized = false;
		postedScores.Clear();
		AppRequests.Clear();
		FeedPosts.Clear();
		Canvas.TestPaid = false;
		Canvas.Payments.Clear();
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		// Init succeeds at once and calls onInitComplete before returning. onHideUnity and
		// authResponse are ignored, so onHideUnity is never called, whereas the SDK calls it when
		// its own overlay hides or shows the game.
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		// Login signs in at once with no dialog, so the reply always reports success and grants
		// exactly the scope asked for. The SDK shows a login dialog, and the user may cancel it or
		// grant fewer permissions.
		loggedIn = true;
		JsonObject reply = loggedIn
			? new JsonObject { ["is_logged_in"] = true, ["user_id"] = UserId, ["access_token"] = AccessToken, ["granted_scopes"] = scope }
			: new JsonObject { ["is_logged_in"] = false, ["cancelled"] = true };
		Answer(callback, new FBResult(reply.ToJsonString()));
	}

	public static void Logout()
	{
		loggedIn = false;
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Answer(callback, Graph(query, method, formData ?? new Dictionary<string, string>()));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm form)
	{
		API(query, method, callback, ReadForm(form));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (!loggedIn) { Answer(callback, Fail("not signed in")); return; }
		// Without recipients the user is taken to pick every friend the filters leave.
		IEnumerable<string> ids = to ?? Friends().Select(f => Str(f, "id")).Where(id => excludeIds == null || !excludeIds.Contains(id));
		if (maxRecipients.HasValue) ids = ids.Take(maxRecipients.Value);
		var fields = new Dictionary<string, string> { ["message"] = message, ["to"] = string.Join(",", ids), ["data"] = data, ["title"] = title };
		Answer(callback, new FBResult(Request(fields).ToJsonString()));
	}

	public sealed class Canvas
	{
		private Canvas() { }

		/// <summary>Test switch: payments complete. Never set by default.</summary>
		public static bool TestPaid = false;
		/// <summary>Payments asked: product, request_id, status, payment_id.</summary>
		public static readonly List<Dictionary<string, string>> Payments = new List<Dictionary<string, string>>();

		public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
			int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
			FacebookDelegate callback = null)
		{
			if (!loggedIn) { Answer(callback, Fail("not signed in")); return; }
			var record = new Dictionary<string, string> { ["product"] = product, ["request_id"] = requestId ?? "" };
			Payments.Add(record);
			JsonObject reply;
			if (TestPaid)
			{
				// Unique across runs; keeps the request id's "@pack" ending, which names the pack.
				string pack = requestId != null && requestId.Contains("@") ? requestId.Substring(requestId.LastIndexOf('@')) : "";
				record["payment_id"] = Guid.NewGuid().ToString("N") + pack;
				record["status"] = "completed";
				reply = new JsonObject { ["payment_id"] = record["payment_id"], ["quantity"] = quantity.ToString(),
					["request_id"] = requestId, ["status"] = "completed" };
			}
			else
			{
				record["status"] = "cancelled";
				reply = new JsonObject { ["request_id"] = requestId, ["error_code"] = 1383010, ["error_message"] = "User canceled the order." };
			}
			Answer(callback, new FBResult(reply.ToJsonString()));
		}
	}

	// ---- graph ----

	private static FBResult Graph(string query, HttpMethod method, Dictionary<string, string> form)
	{
		if (!loggedIn) return Fail("not signed in");
		string path = query, args = "";
		int q = query.IndexOf('?');
		if (q >= 0) { path = query.Substring(0, q); args = query.Substring(q + 1); }
		Dictionary<string, string> arg = ParseUrlEncoded(args);
		string[] parts = path.Trim('/').Split('/');
		string id = parts[0] == "me" ? UserId : parts[0];
		string edge = parts.Length > 1 ? parts[1] : "";

		if (method == HttpMethod.GET && edge == "")
		{
			JsonObject person = Person(id);
			if (person == null) return Fail("unknown object " + id);
			return new FBResult(new JsonObject { ["id"] = id, ["name"] = Str(person, "name"), ["picture"] = PictureData(id) }.ToJsonString());
		}
		if (method == HttpMethod.GET && edge == "picture")
		{
			string redirect;
			if (arg.TryGetValue("redirect", out redirect) && redirect == "false")
				return new FBResult(PictureData(id).ToJsonString());
			// Without redirect=false the picture comes back as a blank 50x50 Texture2D, not the
			// user's actual image as through the SDK.
			return new FBResult("", null, new Texture2D(50, 50));
		}
		if (method == HttpMethod.GET && edge == "scores" && id == AppId)
			return new FBResult(new JsonObject { ["data"] = Scores() }.ToJsonString());
		if (method == HttpMethod.POST && edge == "scores")
		{
			int score;
			string value;
			if (id != UserId) return Fail("a score can be posted for the signed-in user only");
			if (!form.TryGetValue("score", out value) || !int.TryParse(value, out score)) return Fail("score missing");
			postedScores[id] = score;
			return new FBResult("{\"success\":true}");
		}
		if (method == HttpMethod.POST && edge == "apprequests" && id == UserId)
			return new FBResult(Request(new Dictionary<string, string>(form)).ToJsonString());
		if (method == HttpMethod.POST && edge == "feed" && id == UserId)
		{
			var post = new Dictionary<string, string>(form);
			post["id"] = UserId + "_" + NextId();
			FeedPosts.Add(post);
			return new FBResult(new JsonObject { ["id"] = post["id"] }.ToJsonString());
		}
		// Any other path or method combination gets an error result here, where the SDK would send
		// the query on to the Graph API.
		return Fail("unsupported call: " + method + " " + query);
	}

	private static JsonObject Request(Dictionary<string, string> fields)
	{
		fields["id"] = NextId();
		AppRequests.Add(fields);
		string to;
		fields.TryGetValue("to", out to);
		var ids = (to ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => (JsonNode)s.Trim());
		return new JsonObject { ["request"] = fields["id"], ["to"] = new JsonArray(ids.ToArray()) };
	}

	/// <summary>The signed-in user's posted score and the friends' scores, highest first.</summary>
	private static JsonArray Scores()
	{
		var entries = new List<KeyValuePair<int, JsonObject>>();
		foreach (JsonObject friend in Friends().Where(f => f["score"] != null))
			entries.Add(new KeyValuePair<int, JsonObject>((int)friend["score"], friend));
		if (postedScores.ContainsKey(UserId))
			entries.Add(new KeyValuePair<int, JsonObject>(postedScores[UserId], Data));
		var items = entries.OrderByDescending(e => e.Key).Select(e => (JsonNode)new JsonObject
		{
			["score"] = e.Key,
			["user"] = new JsonObject { ["name"] = Str(e.Value, "name"), ["id"] = Str(e.Value, "id") },
		});
		return new JsonArray(items.ToArray());
	}

	/// <summary>A picture URL on the graph host; the engine's host map sends it to the server stand-in, which serves /static/*.png.</summary>
	private static JsonObject PictureData(string id)
	{
		return new JsonObject { ["data"] = new JsonObject { ["url"] = "https://graph.facebook.com/static/pictures/" + id + ".png", ["is_silhouette"] = false } };
	}

	private static JsonObject Person(string id)
	{
		if (id == UserId) return Data;
		return Friends().FirstOrDefault(f => Str(f, "id") == id);
	}

	private static IEnumerable<JsonObject> Friends()
	{
		JsonArray friends = Data["friends"] as JsonArray;
		return friends == null ? Enumerable.Empty<JsonObject>() : friends.OfType<JsonObject>();
	}

	// ---- helpers ----

	private static JsonObject Data
	{
		get
		{
			if (userData == null)
			{
				string[] dirs = { Path.GetDirectoryName(typeof(FB).Assembly.Location), AppContext.BaseDirectory };
				string file = dirs.Where(d => !string.IsNullOrEmpty(d)).Select(d => Path.Combine(d, "user.json")).FirstOrDefault(File.Exists);
				if (file == null) throw new FileNotFoundException("user.json is missing beside the Facebook stand-in");
				userData = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			}
			return userData;
		}
	}

	private static string Str(JsonObject obj, string key)
	{
		JsonNode node = obj[key];
		return node == null ? "" : node.ToString();
	}

	private static string NextId()
	{
		lastId++;
		return lastId.ToString();
	}

	private static FBResult Fail(string message)
	{
		string text = new JsonObject { ["error"] = new JsonObject { ["message"] = message, ["type"] = "OAuthException" } }.ToJsonString();
		return new FBResult(text, message);
	}

	private static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null) callback(result);
	}

	/// <summary>The fields of a form, read from its x-www-form-urlencoded body.</summary>
	private static Dictionary<string, string> ReadForm(WWWForm form)
	{
		if (form == null || form.data == null) return new Dictionary<string, string>();
		return ParseUrlEncoded(Encoding.UTF8.GetString(form.data));
	}

	private static Dictionary<string, string> ParseUrlEncoded(string text)
	{
		var fields = new Dictionary<string, string>();
		foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return fields;
	}
}
