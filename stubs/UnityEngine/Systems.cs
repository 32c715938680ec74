// Stand-in for Unity 4's Time, Input, Application, Screen, QualitySettings, PlayerPrefs, WWW and
// Debug (UnityEngine). The host sets input between frames; preferences live in a file chosen by
// the UNITY_PLAYERPREFS setting; WWW makes a real HTTP GET through the machine's http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static bool mouseDown;
		public static Vector3 mousePosition;
		public static string inputString = "";

		/// <summary>
		/// Returns the raw value at once. Unity's GetAxis eases keyboard axes toward their target
		/// over several frames, using the axis's sensitivity and gravity settings.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Only the left button (0) can report a press here, whereas Unity also reports the right
		/// and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>Host side: the last level asked for, or null.</summary>
		public static string requestedLevel;
		/// <summary>
		/// Only records the request and logs it, whereas Unity replaces the scene with the level.
		/// </summary>
		public static void LoadLevel(int index) { requestedLevel = "" + index; Debug.Log("LoadLevel " + index); }
		public static void LoadLevel(string name) { requestedLevel = name; Debug.Log("LoadLevel " + name); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 unless the host sets it, whereas Unity reports the real window or
		/// screen size.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				return string.IsNullOrEmpty(p) ? Path.Combine(Path.GetTempPath(), "unity-standin-playerprefs.txt") : p;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, object>();
					if (File.Exists(loadedFrom))
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							string[] f = line.Split('\t');
							if (f.Length != 3) continue;
							string key = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
							if (f[0] == "i") values[key] = int.Parse(v);
							else if (f[0] == "f") values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
							else values[key] = v;
						}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(loadedFrom, lines);
		}

		/// <summary>Host side: forget every preference.</summary>
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public sealed class WWW
	{
		static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
		readonly Task task;
		string body, failure;

		public WWW(string url)
		{
			HttpClient client = Client();
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(url))
					{
						body = await r.Content.ReadAsStringAsync();
						if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
			});
		}

		/// <summary>A client for the proxy that http_proxy names at the time of the request (so a
		/// setting made after start-up counts), or a direct one when none is set; an unreachable
		/// server fails within seconds.</summary>
		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
			lock (clients)
			{
				HttpClient client;
				if (!clients.TryGetValue(proxy, out client))
				{
					SocketsHttpHandler handler = new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(2), UseProxy = proxy != "" };
					if (proxy != "") handler.Proxy = new WebProxy(proxy);
					client = clients[proxy] = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
				}
				return client;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone && body != null ? body : ""; } }

		/// <summary>Form encoding with lower-case hex and '+' for a space, as Unity's.</summary>
		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write("Log", message); }
		public static void LogWarning(object message) { EngineHost.Write("Warning", message); }
		public static void LogError(object message) { EngineHost.Write("Error", message); }
	}
}
