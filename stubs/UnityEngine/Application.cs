// Stand-in for the Unity engine's static services: Application, Resources, PlayerPrefs, Time,
// Input, Screen, Debug, and the enums they use. No Unity code runs here: the
// platform is Android, time is virtual, input comes from EngineHost.PressKey.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		Android = 11
	}

	public enum DeviceOrientation
	{
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		/// <summary>
		/// Fixed to Android in this stub, unlike Unity, which reports the platform the player
		/// actually runs on; isEditor is likewise always false.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		static string Folder(string sub)
		{
			string p = Path.Combine(EngineHost.DataPath, sub);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string streamingAssetsPath { get { return Folder("streamingAssets"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }

		/// <summary>Recorded in EngineHost.OpenedUrls.</summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
		/// <summary>Sets EngineHost.QuitRequested.</summary>
		public static void Quit() { EngineHost.QuitRequested = true; }

		/// <summary>The load runs at the end of the current frame (of the next one outside a frame).</summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadLevel(levelName); }
	}

	public static class Resources
	{
		/// <summary>What EngineHost.RegisterResource registered under path, or null.</summary>
		public static Object Load(string path)
		{
			Object o;
			return path != null && EngineHost.s_Resources.TryGetValue(path, out o) && o ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		/// <summary>
		/// Returns an operation that is already done and unloads nothing, unlike Unity, which frees
		/// unreferenced assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = true;
			return op;
		}
	}

	/// <summary>Kept in memory and written to DataPath/playerprefs.json on every change.</summary>
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		static readonly Dictionary<string, float> s_Floats = new Dictionary<string, float>();
		static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();
		static bool s_Loaded;

		static string FilePath { get { return Path.Combine(EngineHost.DataPath, "playerprefs.json"); } }

		static void EnsureLoaded()
		{
			if (s_Loaded) return;
			s_Loaded = true;
			s_Ints.Clear(); s_Floats.Clear(); s_Strings.Clear();
			try
			{
				if (!File.Exists(FilePath)) return;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
				{
					JsonElement e;
					if (doc.RootElement.TryGetProperty("ints", out e))
						foreach (JsonProperty p in e.EnumerateObject()) s_Ints[p.Name] = p.Value.GetInt32();
					if (doc.RootElement.TryGetProperty("floats", out e))
						foreach (JsonProperty p in e.EnumerateObject()) s_Floats[p.Name] = p.Value.GetSingle();
					if (doc.RootElement.TryGetProperty("strings", out e))
						foreach (JsonProperty p in e.EnumerateObject()) s_Strings[p.Name] = p.Value.GetString();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("PlayerPrefs: could not read " + FilePath + ": " + ex.Message);
			}
		}

		static void Persist()
		{
			try
			{
				var all = new Dictionary<string, object> { { "ints", s_Ints }, { "floats", s_Floats }, { "strings", s_Strings } };
				File.WriteAllText(FilePath, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
			}
			catch (Exception ex)
			{
				Console.WriteLine("PlayerPrefs: could not write " + FilePath + ": " + ex.Message);
			}
		}

		static void Remove(string key)
		{
			s_Ints.Remove(key); s_Floats.Remove(key); s_Strings.Remove(key);
		}

		/// <summary>
		/// Each Set and DeleteKey writes the file at once in this stub, whereas Unity keeps changes
		/// in memory until Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { lock (s_Lock) { EnsureLoaded(); Remove(key); s_Ints[key] = value; Persist(); } }
		public static void SetString(string key, string value) { lock (s_Lock) { EnsureLoaded(); Remove(key); s_Strings[key] = value ?? ""; Persist(); } }

		public static int GetInt(string key, int defaultValue) { lock (s_Lock) { EnsureLoaded(); int v; return s_Ints.TryGetValue(key, out v) ? v : defaultValue; } }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { lock (s_Lock) { EnsureLoaded(); string v; return s_Strings.TryGetValue(key, out v) ? v : defaultValue; } }

		public static bool HasKey(string key) { lock (s_Lock) { EnsureLoaded(); return s_Ints.ContainsKey(key) || s_Floats.ContainsKey(key) || s_Strings.ContainsKey(key); } }
		public static void DeleteKey(string key) { lock (s_Lock) { EnsureLoaded(); Remove(key); Persist(); } }
		public static void Save() { lock (s_Lock) { EnsureLoaded(); Persist(); } }

		internal static void Unload() { lock (s_Lock) { s_Loaded = false; } }
		internal static void DeleteAllAndFile()
		{
			lock (s_Lock)
			{
				s_Ints.Clear(); s_Floats.Clear(); s_Strings.Clear();
				s_Loaded = true;
				try { if (File.Exists(FilePath)) File.Delete(FilePath); } catch (IOException) { }
			}
		}
	}

	/// <summary>Virtual time: each EngineHost.Step advances it by the frame's delta.</summary>
	public static class Time
	{
		internal static double s_Time;
		static float s_Delta;
		static int s_Frame;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		/// <summary>
		/// Returns the raw frame delta, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_Delta; } }
		public static int frameCount { get { return s_Frame; } }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			s_Frame++;
			s_Delta = dt * timeScale;
			s_Time += s_Delta;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_Delta = 0f; s_Frame = 0;
			timeScale = 1f;
		}
	}

	/// <summary>No device: keys come from EngineHost.PressKey, no touches, no mouse buttons.</summary>
	public static class Input
	{
		internal static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();

		internal static void BeginFrame()
		{
			s_Current = s_Pending;
			s_Pending = new HashSet<KeyCode>();
		}
		internal static void EndFrame() { s_Current.Clear(); }
		internal static void Reset()
		{
			s_Pending.Clear();
			s_Current.Clear();
		}

		public static bool GetKeyUp(KeyCode key) { return s_Current.Contains(key); }
		/// <summary>
		/// Always LandscapeLeft in this stub, while Unity reads the physical device orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280x720 here, unlike Unity, which reports the current window or display size;
		/// setting orientation, sleepTimeout or the autorotate flags only stores the value, where
		/// Unity acts on the device.
		/// </summary>
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		internal static void Reset()
		{
			width = 1280; height = 720;
			sleepTimeout = 0;
			autorotateToLandscapeLeft = autorotateToLandscapeRight = autorotateToPortrait = autorotateToPortraitUpsideDown = true;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	/// <summary>Every message goes to EngineHost.Log (as given) and to standard output (with its level).</summary>
	public static class Debug
	{
		static void Write(string level, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (EngineHost.Log) EngineHost.Log.Add(text);
			Console.WriteLine(level + text);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Error: ", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
	}
}
