// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle. No Unity code runs here:
// WWW does real HTTP (HttpClient) and file reads on a background task; EngineHost.Step waits
// for requests in flight before a frame and publishes their results, so a WWW completes on
// the next frame. URLs whose host is in EngineHost.HostMap are sent to the mapped base URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		static readonly List<WWW> s_InFlight = new List<WWW>();

		Task m_Task;
		bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string target = EngineHost.MapUrl(url);
			m_Task = Task.Run(() => Fetch(target, postData, headers));
			lock (s_InFlight) s_InFlight.Add(this);
		}

		/// <summary>Downloads (no cache here).</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						string ct = "application/x-www-form-urlencoded";
						if (headers != null && headers.ContainsKey("Content-Type")) ct = headers["Content-Type"];
						req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
					}
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
							if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
					{
						byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						m_Bytes = body;
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				else
				{
					string path = url;
					if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					else m_Error = "Couldn't open file " + path;
				}
			}
			catch (Exception ex)
			{
				Exception e = ex;
				while (e.InnerException != null && string.IsNullOrEmpty(e.Message)) e = e.InnerException;
				m_Error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
				if (ex is TaskCanceledException) m_Error = "Request timeout";
			}
		}

		/// <summary>Waits (bounded) for requests in flight and marks the finished ones done.</summary>
		internal static void CompleteInFlight(int maxMilliseconds)
		{
			WWW[] list;
			lock (s_InFlight) list = s_InFlight.ToArray();
			if (list.Length == 0) return;
			List<Task> tasks = new List<Task>();
			foreach (WWW w in list) tasks.Add(w.m_Task);
			try { Task.WaitAll(tasks.ToArray(), maxMilliseconds); } catch (AggregateException) { }
			foreach (WWW w in list)
				if (w.m_Task.IsCompleted)
				{
					if (w.m_Error == null && w.m_Task.IsFaulted) w.m_Error = w.m_Task.Exception.GetBaseException().Message;
					w.m_Done = true;
					lock (s_InFlight) s_InFlight.Remove(w);
				}
		}

		internal static void ResetAll()
		{
			lock (s_InFlight) s_InFlight.Clear();
		}

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		/// <summary>Null on success (and while in flight); a message on failure or a non-2xx status.</summary>
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_Done || m_Bytes == null) return "";
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		/// <summary>A Texture2D made from the bytes (PNG/JPEG size read; 8x8 when not an image).</summary>
		public Texture2D texture
		{
			get
			{
				if (!m_Done) return null;
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		/// <summary>An AssetBundle holding the bytes; null on error or while in flight.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null || m_Bytes == null) return null;
				if (m_Bundle == null) m_Bundle = new AssetBundle(m_Bytes);
				return m_Bundle;
			}
		}

		public void Dispose() { }
	}

	/// <summary>Form fields posted as application/x-www-form-urlencoded.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	/// <summary>Holds the downloaded bytes. Load(name) finds a resource registered under that name (or ending in /name).</summary>
	public sealed class AssetBundle : Object
	{
		public byte[] bytes { get; private set; }

		public AssetBundle(byte[] bytes) { this.bytes = bytes; }

		public Object Load(string name, Type type)
		{
			Object o = Resources.Load(name, type);
			if (o != null) return o;
			foreach (KeyValuePair<string, Object> p in EngineHost.s_Resources)
				if ((p.Key.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase)) && p.Value && type.IsInstanceOfType(p.Value)) return p.Value;
			return null;
		}
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
