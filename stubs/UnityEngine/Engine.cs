// Stand-in for the Unity engine's player loop. No Unity code runs here: this file holds the
// host API (EngineHost) and the plain machinery behind it (Engine): script messages found by
// reflection, the frame loop, coroutines, destruction, Instantiate's copy, and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>How a host (tests, the example) drives the engine stand-in.</summary>
	public static class EngineHost
	{
		internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static readonly List<string> s_SceneOrder = new List<string>();
		static string s_DataPath;

		/// <summary>Every URL passed to Application.OpenURL.</summary>
		public static List<string> OpenedUrls { get; } = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }
		/// <summary>Every Debug.Log* message, in order (also printed to standard output).</summary>
		public static List<string> Log { get; } = new List<string>();
		/// <summary>Host name -> base URL that WWW sends requests for that host to.</summary>
		public static Dictionary<string, string> HostMap { get; set; } = HostMapFromEnvironment();

		/// <summary>Holds streamingAssets/, cache/ and the PlayerPrefs file: env UNITY_DATA_DIR, else a temp folder per process.</summary>
		public static string DataPath
		{
			get
			{
				if (s_DataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
					s_DataPath = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env)
						: Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
					Directory.CreateDirectory(s_DataPath);
				}
				return s_DataPath;
			}
			set
			{
				s_DataPath = Path.GetFullPath(value);
				Directory.CreateDirectory(s_DataPath);
				PlayerPrefs.Unload();
			}
		}

		static Dictionary<string, string> HostMapFromEnvironment()
		{
			Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string env = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
			if (!string.IsNullOrEmpty(env))
				foreach (string pair in env.Split(';'))
				{
					int i = pair.IndexOf('=');
					if (i > 0) map[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
				}
			return map;
		}

		/// <summary>Destroys every object at once and clears all engine state (time, resources, scenes, prefs, log...).</summary>
		public static void Reset()
		{
			Engine.ResetAll();
			s_Resources.Clear();
			s_Scenes.Clear();
			s_SceneOrder.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			HostMap = HostMapFromEnvironment();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.s_LoadedLevelName = "";
			PlayerPrefs.DeleteAllAndFile();
			// A fresh device: no downloaded games or cached pictures either.
			string cache = Path.Combine(DataPath, "cache");
			if (Directory.Exists(cache)) Directory.Delete(cache, true);
			WWW.ResetAll();
			lock (Log) Log.Clear();
		}

		/// <summary>One frame: WWW wait, time, Start, Update, coroutines, LateUpdate, scene loads, destroys.</summary>
		public static void Step(float dt = 1f / 30f) { Engine.Step(dt); }

		public static void RunFor(float seconds, float dt = 1f / 30f)
		{
			double elapsed = 0;
			while (elapsed < seconds - 1e-6)
			{
				Step(dt);
				elapsed += dt;
			}
		}

		/// <summary>Steps until condition is true (checked before each frame); false on timeout.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = 1f / 30f)
		{
			double elapsed = 0;
			while (true)
			{
				if (condition()) return true;
				if (elapsed >= maxSeconds - 1e-6) return false;
				Step(dt);
				elapsed += dt;
			}
		}

		/// <summary>An asset GameObject (a prefab): no messages run on it. With a live parent the new object is live.</summary>
		public static GameObject NewPrefab(string name, Transform parent = null)
		{
			bool asset = (object)parent == null || parent.gameObject.m_IsAsset;
			GameObject g = new GameObject(name, asset);
			if (asset) Engine.s_Assets.Add(g);
			if ((object)parent != null)
			{
				g.m_Transform.m_Parent = parent;
				parent.m_Children.Add(g.m_Transform);
				if (!asset) Engine.RefreshSubtree(g);
			}
			return g;
		}

		/// <summary>What Resources.Load(path) returns.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			s_Resources[path] = asset;
			Engine.s_Assets.Add(asset);
		}

		/// <summary>Application.LoadLevelAsync(name) runs build after clearing the old scene.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!s_Scenes.ContainsKey(name)) s_SceneOrder.Add(name);
			s_Scenes[name] = build;
		}

		/// <summary>Input.GetKeyUp(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.s_Pending.Add(key); }

		/// <summary>Rewrites scheme and host of a URL whose host is in HostMap.</summary>
		internal static string MapUrl(string url)
		{
			if (url == null) return "";
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) return url;
			string baseUrl;
			if (!HostMap.TryGetValue(u.Authority, out baseUrl) && !HostMap.TryGetValue(u.Host, out baseUrl)) return url;
			int start = url.IndexOf("://", StringComparison.Ordinal) + 3;
			int i = url.IndexOfAny(new char[] { '/', '?', '#' }, start);
			string rest = i < 0 ? "" : url.Substring(i);
			return baseUrl.TrimEnd('/') + rest;
		}
	}

	internal static class Engine
	{
		internal static readonly List<Object> s_Assets = new List<Object>();
		static readonly List<GameObject> s_Live = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_MethodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> s_NoArgCache = new Dictionary<(Type, string), MethodInfo>();
		static bool s_InStep;
		static readonly Assembly s_EngineAssembly = typeof(Engine).Assembly;

		// ---------------- registration ----------------

		internal static void RegisterLive(GameObject g) { s_Live.Add(g); }

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> r = new List<GameObject>(s_Live.Count);
			foreach (GameObject g in s_Live)
				if (!g.m_Destroyed && !g.m_IsAsset) r.Add(g);
			return r;
		}

		static bool IsLive(GameObject g) { return g != null && !g.m_Destroyed && !g.m_IsAsset; }

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> r = new List<GameObject>();
			AddSubtree(root.m_Transform, r);
			return r;
		}
		static void AddSubtree(Transform t, List<GameObject> r)
		{
			r.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children.ToArray()) AddSubtree(c, r);
		}

		internal static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		internal static void CollectInChildren(GameObject g, Type type, bool includeInactive, List<Component> r, bool firstOnly)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			Visit(g.m_Transform, type, includeInactive, r, firstOnly);
		}
		static void Visit(Transform t, Type type, bool includeInactive, List<Component> r, bool firstOnly)
		{
			GameObject g = t.m_GameObject;
			if (g.m_Destroyed || (!includeInactive && !g.m_ActiveSelf)) return;
			foreach (Component c in g.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					r.Add(c);
					if (firstOnly) return;
				}
			foreach (Transform c in t.m_Children)
			{
				Visit(c, type, includeInactive, r, firstOnly);
				if (firstOnly && r.Count > 0) return;
			}
		}

		internal static Object[] FindObjectsOfType(Type type, bool firstOnly)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in s_Live)
			{
				if (g.m_Destroyed || g.m_IsAsset || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) r.Add(g);
				foreach (Component c in g.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
				if (firstOnly && r.Count > 0) break;
			}
			return r.ToArray();
		}

		// ---------------- components and lifecycle ----------------

		internal static Component AddComponent(GameObject go, Type t)
		{
			if ((object)go == null || go.m_Destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
			{
				Debug.LogError("AddComponent: " + (t == null ? "null" : t.Name) + " is not a component type that can be added");
				return null;
			}
			if (t == typeof(Transform)) return null;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_IsAsset)
			{
				s_Behaviours.Add(mb);
				Refresh(mb);
			}
			return c;
		}

		/// <summary>Brings a script's Awake / OnEnable / OnDisable up to date with its object's state.</summary>
		internal static void Refresh(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || mb.m_Destroyed) return;
			GameObject go = mb.m_GameObject;
			if (!IsLive(go)) return;
			bool active = go.activeInHierarchy && !go.m_Destroying;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
				if (mb.m_Destroyed || go.m_Destroyed) return;
				active = go.activeInHierarchy && !go.m_Destroying;
			}
			bool want = active && mb.enabled && mb.m_Awoken;
			if (want && !mb.m_OnEnabled)
			{
				mb.m_OnEnabled = true;
				Send(mb, "OnEnable");
			}
			else if (!want && mb.m_OnEnabled)
			{
				mb.m_OnEnabled = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void RefreshSubtree(GameObject root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in Subtree(root))
				foreach (Component c in g.m_Components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in list) Refresh(mb);
		}

		/// <summary>A live object put under an asset becomes part of that asset.</summary>
		internal static void OnParentChanged(GameObject g)
		{
			Transform p = g.m_Transform.m_Parent;
			if ((object)p != null && p.m_GameObject.m_IsAsset && !g.m_IsAsset)
				foreach (GameObject x in Subtree(g)) x.m_IsAsset = true;
			RefreshSubtree(g);
		}

		// ---------------- messages ----------------

		static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] r;
			if (s_MethodCache.TryGetValue(key, out r)) return r;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != s_EngineAssembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			r = list.ToArray();
			s_MethodCache[key] = r;
			return r;
		}

		/// <summary>The most derived method of that name that takes the argument (or nothing).</summary>
		static MethodInfo FindMethod(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo cached;
			if (!hasArg && s_NoArgCache.TryGetValue((type, name), out cached)) return cached;
			MethodInfo found = Resolve(type, name, arg, hasArg);
			if (!hasArg) s_NoArgCache[(type, name)] = found;
			return found;
		}

		static MethodInfo Resolve(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Methods(type, name);
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (!hasArg && ps.Length == 0) return m;
				if (hasArg && ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					if (arg == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(arg)) return m;
				}
			}
			foreach (MethodInfo m in ms)
			{
				int n = m.GetParameters().Length;
				if (hasArg && n == 0) return m;
				if (!hasArg && n == 1) return m;
			}
			return null;
		}

		static object Call(MonoBehaviour target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		/// <summary>Calls a message; an exception is logged (as Unity does) and the frame goes on.</summary>
		internal static bool Send(MonoBehaviour mb, string name) { return Send(mb, name, null, false); }
		internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg, hasArg);
			if (m == null) return false;
			try
			{
				IEnumerator e = Call(mb, m, arg) as IEnumerator;
				if (e != null && !mb.m_Destroyed) StartCoroutine(mb, e, null);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			return true;
		}

		/// <summary>Calls a method by name on one script and returns its result (used by StartCoroutine(string)).</summary>
		internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, bool rethrow)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg, hasArg);
			if (m == null)
			{
				Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist");
				return null;
			}
			try
			{
				return Call(mb, m, arg);
			}
			catch (Exception ex)
			{
				if (rethrow) throw;
				Debug.LogException(ex);
				return null;
			}
		}

		/// <summary>
		/// In this stub, every live script on the object receives the message even when its
		/// GameObject is inactive. Unity does not send messages to inactive objects.
		/// </summary>
		internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if ((object)go == null || go.m_Destroyed) return false;
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				if (Send(mb, name, value, hasValue)) found = true;
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return found;
		}

		// ---------------- coroutines ----------------

		const int WaitFrame = 0, WaitTime = 1, WaitWww = 2, WaitAsync = 3, WaitCoroutine = 4;

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Name = name;
			co.m_Root = routine;
			co.m_Stack.Add(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.m_Finished) return;
				if (co.m_Stack.Count == 0)
				{
					co.m_Finished = true;
					return;
				}
				IEnumerator top = co.m_Stack[co.m_Stack.Count - 1];
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					co.m_Finished = true;
					return;
				}
				if (co.m_Finished) return;
				if (!moved)
				{
					co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
					continue;
				}
				object y = top.Current;
				co.m_YieldFrame = Time.frameCount;
				co.m_WaitObj = y;
				if (y is IEnumerator)
				{
					co.m_Stack.Add((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
				{
					co.m_WaitKind = WaitTime;
					co.m_Until = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WWW) co.m_WaitKind = WaitWww;
				else if (y is AsyncOperation) co.m_WaitKind = WaitAsync;
				else if (y is Coroutine) co.m_WaitKind = WaitCoroutine;
				else co.m_WaitKind = WaitFrame;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			// A coroutine waiting for another one resumes in the frame where that one ends.
			if (co.m_WaitKind == WaitCoroutine) return ((Coroutine)co.m_WaitObj).m_Finished;
			if (Time.frameCount <= co.m_YieldFrame) return false;
			switch (co.m_WaitKind)
			{
				case WaitTime: return Time.s_Time + 1e-5 >= co.m_Until;
				case WaitWww: return ((WWW)co.m_WaitObj).isDone;
				case WaitAsync: return ((AsyncOperation)co.m_WaitObj).isDone;
				default: return true;
			}
		}

		static void RunCoroutines()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool any = false;
				foreach (Coroutine co in s_Coroutines.ToArray())
				{
					if (co.m_Finished) continue;
					MonoBehaviour owner = co.m_Owner;
					if (owner.m_Destroyed || owner.m_GameObject.m_Destroyed)
					{
						co.m_Finished = true;
						continue;
					}
					// Paused while the object is inactive (or an asset).
					if (owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy) continue;
					// In this stub, a coroutine whose object is inactive only waits and carries on
					// once the object is active again. Unity stops the coroutines of a
					// MonoBehaviour when its GameObject is deactivated.
					if (Ready(co))
					{
						any = true;
						Advance(co);
					}
				}
				s_Coroutines.RemoveAll(c => c.m_Finished);
				if (!any) return;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner && !co.m_Finished && match(co)) co.m_Finished = true;
		}

		// ---------------- destruction ----------------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, t <= 0f ? double.NegativeInfinity : Time.s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.m_Destroyed = true;
		}

		static IEnumerable<MonoBehaviour> Scripts(GameObject g)
		{
			foreach (Component c in g.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) yield return (MonoBehaviour)c;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed || go.m_Destroying) return;
			List<GameObject> all = Subtree(go);
			foreach (GameObject g in all) g.m_Destroying = true;
			foreach (GameObject g in all)
				foreach (MonoBehaviour mb in Scripts(g))
					if (mb.m_OnEnabled)
					{
						mb.m_OnEnabled = false;
						Send(mb, "OnDisable");
					}
			foreach (GameObject g in all)
				foreach (MonoBehaviour mb in Scripts(g))
					if (mb.m_Awoken) Send(mb, "OnDestroy");
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
				}
				g.m_Destroyed = true;
			}
			Transform p = go.m_Transform.m_Parent;
			if ((object)p != null) p.m_Children.Remove(go.m_Transform);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.m_OnEnabled)
				{
					mb.m_OnEnabled = false;
					Send(mb, "OnDisable");
				}
				if (mb.m_Destroyed) return;
				if (mb.m_Awoken) Send(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
			}
			c.m_Destroyed = true;
			if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < s_PendingDestroy.Count; i++)
					if (s_PendingDestroy[i].Value <= Time.s_Time + 1e-5)
					{
						due.Add(s_PendingDestroy[i].Key);
						s_PendingDestroy.RemoveAt(i--);
					}
				if (due.Count == 0) return;
				foreach (Object o in due) DestroyNow(o);
			}
		}

		// ---------------- scenes ----------------

		internal static AsyncOperation LoadLevel(string name)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		static void ProcessLoads()
		{
			while (s_PendingLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				// In this stub, an unregistered scene name still tears down the current scene,
				// runs no build and passes level 0 to OnLevelWasLoaded. Unity logs an error and
				// keeps the current scene when the level is not in the build settings.
				foreach (GameObject g in LiveObjects())
					if (!g.m_Destroyed && (object)g.m_Transform.m_Parent == null && !g.m_DontDestroyOnLoad)
						DestroyGameObject(g);
				int level = EngineHost.s_SceneOrder.IndexOf(load.Key);
				if (level < 0) level = 0;
				Application.s_LoadedLevelName = load.Key;
				Action build;
				if (EngineHost.s_Scenes.TryGetValue(load.Key, out build) && build != null)
				{
					try { build(); }
					catch (Exception ex) { Debug.LogException(ex); }
				}
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (!mb.m_Destroyed && IsLive(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy)
						Send(mb, "OnLevelWasLoaded", level, true);
				load.Value.m_Done = true;
			}
		}

		// ---------------- the frame ----------------

		internal static void Step(float dt)
		{
			if (s_InStep) throw new InvalidOperationException("EngineHost.Step was called from inside a frame");
			s_InStep = true;
			try
			{
				WWW.CompleteInFlight(15000);
				Time.Advance(dt);
				Input.BeginFrame();
				RunStarts();
				RunMessage("Update");
				RunCoroutines();
				RunMessage("LateUpdate");
				ProcessLoads();
				ProcessDestroys();
				s_Live.RemoveAll(g => g.m_Destroyed || g.m_IsAsset);
				s_Behaviours.RemoveAll(b => b.m_Destroyed || b.m_GameObject.m_Destroyed);
				Input.EndFrame();
			}
			finally
			{
				s_InStep = false;
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 50; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_OnEnabled || mb.m_Destroyed || !IsLive(mb.m_GameObject)) continue;
					mb.m_Started = true;
					any = true;
					Send(mb, "Start");
				}
				if (!any) return;
			}
		}

		static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || !mb.m_OnEnabled || mb.m_Destroyed || !IsLive(mb.m_GameObject)) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, null, false);
				if (m == null || m.GetParameters().Length != 0) continue;
				try
				{
					m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}

		internal static void ResetAll()
		{
			foreach (GameObject g in LiveObjects())
				if ((object)g.m_Transform.m_Parent == null || g.m_Transform.m_Parent.m_GameObject.m_Destroyed)
				{
					try { DestroyGameObject(g); }
					catch (Exception ex) { Debug.LogException(ex); }
				}
			foreach (GameObject g in s_Live) g.m_Destroyed = true;
			foreach (MonoBehaviour mb in s_Behaviours) mb.m_Destroyed = true;
			foreach (Object o in s_Assets)
			{
				if ((object)o == null) continue;
				GameObject g = o as GameObject;
				if ((object)g != null)
					foreach (GameObject x in Subtree(g))
					{
						x.m_Destroyed = true;
						foreach (Component c in x.m_Components) c.m_Destroyed = true;
					}
				else o.m_Destroyed = true;
			}
			s_Live.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_PendingLoads.Clear();
			s_Assets.Clear();
			s_InStep = false;
		}

		// ---------------- Instantiate ----------------

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if ((object)srcRoot == null && original is Component) srcRoot = ((Component)original).m_GameObject;
			if ((object)srcRoot == null)
			{
				Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
				copy.m_InstanceID = Object.NewInstanceID();
				copy.m_Destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> src = Subtree(srcRoot);
			List<GameObject> dst = new List<GameObject>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			foreach (GameObject sg in src)
			{
				GameObject ng = new GameObject(sg.name, true);
				ng.layer = sg.layer;
				ng.tag = sg.tag;
				ng.isStatic = sg.isStatic;
				ng.m_ActiveSelf = sg.m_ActiveSelf;
				map[sg] = ng;
				map[sg.m_Transform] = ng.m_Transform;
				pairs.Add(new KeyValuePair<Component, Component>(sg.m_Transform, ng.m_Transform));
				if (sg != srcRoot)
				{
					Transform np = ((GameObject)map[sg.m_Transform.m_Parent.m_GameObject]).m_Transform;
					ng.m_Transform.m_Parent = np;
					np.m_Children.Add(ng.m_Transform);
				}
				foreach (Component sc in sg.m_Components)
				{
					if (sc is Transform || sc.m_Destroyed) continue;
					Component nc = (Component)Activator.CreateInstance(sc.GetType(), true);
					nc.m_GameObject = ng;
					ng.m_Components.Add(nc);
					map[sc] = nc;
					pairs.Add(new KeyValuePair<Component, Component>(sc, nc));
				}
				dst.Add(ng);
			}
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

			GameObject root = dst[0];
			root.name = srcRoot.name + "(Clone)";
			Transform rt = root.m_Transform;
			if (place)
			{
				rt.localPosition = position;
				rt.localRotation = rotation;
			}
			else
			{
				rt.localPosition = srcRoot.m_Transform.position;
				rt.localRotation = srcRoot.m_Transform.rotation;
			}

			foreach (GameObject ng in dst)
			{
				ng.m_IsAsset = false;
				RegisterLive(ng);
				foreach (Component c in ng.m_Components)
					if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
			}
			foreach (GameObject ng in dst)
				foreach (Component c in ng.m_Components.ToArray())
					if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			return (Object)map[original];
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Unity's serialization rules: engine components keep all their state; scripts copy public
		/// and [SerializeField] fields of serializable types, deep-copying [Serializable] classes,
		/// arrays and lists; references into the copied hierarchy point at the copies.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					if (!engine && !IsSerializable(f.FieldType)) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.Assembly == s_EngineAssembly) return t.IsValueType;
			return IsUserSerializable(t);
		}

		static bool IsUserSerializable(Type t)
		{
			if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == typeof(object).Assembly) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.Assembly == s_EngineAssembly && t.IsValueType)) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object x in src) r.Add(CloneValue(x, map, depth));
				return r;
			}
			if (IsUserSerializable(t))
			{
				if (depth > 7) return null;
				object r = t.IsValueType ? Activator.CreateInstance(t)
					: (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
				for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
						if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType)) continue;
						f.SetValue(r, CloneValue(f.GetValue(v), map, depth + 1));
					}
				return r;
			}
			return v;
		}
	}
}
