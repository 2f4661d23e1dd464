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
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		PS3 = 9,
		XBOX360 = 10,
		Android = 11,
		LinuxPlayer = 13,
		FlashPlayer = 15,
		WebGLPlayer = 17,
		MetroPlayerX86 = 18,
		MetroPlayerX64 = 19,
		MetroPlayerARM = 20,
		WP8Player = 21,
		BlackBerryPlayer = 22,
		TizenPlayer = 23
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		Quote = 39,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Underscore = 95,
		BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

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
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		internal static void Reset()
		{
			width = 1280; height = 720; fullScreen = true;
			sleepTimeout = SleepTimeout.SystemSetting;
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
