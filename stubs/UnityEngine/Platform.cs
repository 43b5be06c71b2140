// Stand-in for the Unity engine's platform services: Time, Input, Application, Debug, PlayerPrefs,
// Resources, Screen, Network, WWW and the Android bridge. Plain in-process versions that the host steps
// and reads; no device, no store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Frame time is fixed at 0.02 and ignores timeScale; in Unity it varies per frame and is
		/// scaled by timeScale.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float maximumDeltaTime { get { return 0.3333333f; } }
		public static float timeScale = 1f;
		public static float time { get; internal set; }
		/// <summary>
		/// Gives game time; Unity's is real time since start, unaffected by timeScale.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get { return Engine.frame; } }
	}

	public enum KeyCode { None, Escape, Space, Slash }

	/// <summary>Keys the host queues are down for the next frame only.</summary>
	public static class Input
	{
		static readonly List<KeyCode> queued = new List<KeyCode>();
		static readonly List<KeyCode> down = new List<KeyCode>();
		public static void PressKey(KeyCode key) { queued.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void BeginFrame() { down.AddRange(queued); queued.Clear(); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { queued.Clear(); down.Clear(); }
	}

	public enum SystemLanguage { Chinese, English, Japanese, Korean, Thai }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;
		public static SystemLanguage systemLanguage { get; set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>Set by Quit; the host stops when it is.</summary>
		public static bool quitRequested { get; private set; }
		public static readonly List<string> openedURLs = new List<string>();

		internal static void Reset()
		{
			logCallback = null; quitRequested = false; openedURLs.Clear();
			systemLanguage = SystemLanguage.English; loadedLevelName = null;
		}
		public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }
		public static void OpenURL(string url) { openedURLs.Add(url); Console.WriteLine("OpenURL " + url); }
		public static void Quit() { quitRequested = true; Console.WriteLine("Quit"); }
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
	}

	public static class Debug
	{
		static bool inCallback;
		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void LogError(object message) { Write(message, LogType.Error, ""); }
		public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace ?? ""); }

		/// <summary>
		/// Only errors and exceptions are printed; Log messages reach the callback alone, while
		/// Unity writes every message to its log.
		/// </summary>
		static void Write(object message, LogType type, string stack)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Error || type == LogType.Exception) Console.Error.WriteLine(type + ": " + text + "\n" + stack);
			Application.LogCallback cb = Application.logCallback;
			if (cb == null || inCallback) return;
			inCallback = true;
			try { cb(text, stack, type); } finally { inCallback = false; }
		}
	}

	/// <summary>One file; its path comes from PLAYERPREFS_PATH (default PlayerPrefs.txt in the working folder).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(Path))
					foreach (string line in File.ReadAllLines(Path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
					}
				return values;
			}
		}

		internal static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		/// <summary>
		/// Each change is written to the file at once; Unity holds changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value.Replace("\n", "\\n"));
			File.WriteAllLines(Path, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>A text file from the output's Resources folder, else a prefab the host registered.</summary>
		public static Object Load(string path)
		{
			string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path));
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*"))
					return new TextAsset { name = System.IO.Path.GetFileName(path), text = File.ReadAllText(file) };
			return Engine.FindPrefab(path);
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static void UnloadUnusedAssets() { }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class Network
	{
		/// <summary>
		/// Game time, not network time as in Unity.
		/// </summary>
		public static double time { get { return Time.time; } }
	}

	/// <summary>Posts with HttpClient and waits for the answer (3 s at most), so a run is repeatable;
	/// keeps url and body. Every request of the run is in Posts.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
		public static readonly List<WWW> Posts = new List<WWW>();
		public readonly string url;
		public readonly byte[] postData;
		public string error;
		public string text = "";
		readonly Task task;

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			this.postData = postData;
			Posts.Add(this);
			task = Send();
			task.Wait();
		}

		async Task Send()
		{
			try
			{
				HttpResponseMessage response = await client.PostAsync(url, new ByteArrayContent(postData));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode).ToString();
			}
			catch (Exception e) { error = e.Message; }
		}

		public bool isDone { get { return task.IsCompleted; } }
	}

	/// <summary>The Android bridge: counts each static call by "Class.Method"; the host plays the Java side.</summary>
	public class AndroidJavaClass
	{
		public static readonly Dictionary<string, int> Calls = new Dictionary<string, int>();
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		/// <summary>
		/// Arguments are ignored and no Java code runs.
		/// </summary>
		public void CallStatic(string methodName, params object[] args)
		{
			string key = className + "." + methodName;
			int n;
			Calls.TryGetValue(key, out n);
			Calls[key] = n + 1;
		}
	}
}
