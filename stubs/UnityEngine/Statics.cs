// Stand-in for Unity's static services: Time, Random, Input (fed by the host), Application, Screen, SystemInfo,
// PlayerPrefs (a file in the data folder) and Debug (lines appended to Debug.logFilePath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, unscaled;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float time => (float)t;
		public static float unscaledTime => (float)unscaled;
		/// <summary>
		/// realtimeSinceStartup is the sum of the frame deltas handed to Advance rather than a wall
		/// clock as in Unity, so it stands still between frames.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaled;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			t += deltaTime;
			unscaled += dt;
			frameCount++;
		}

	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min == max ? min : rng.Next(max + 1, min + 1);
		/// <summary>
		/// max is never returned here, because NextDouble stays below 1, whereas Unity's float
		/// Range can return max itself.
		/// </summary>
		public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static bool held, pressedNow, releasedNow;
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;

		public static void PressKey(KeyCode key)
		{
			down.Add(key);
		}

		public static void SetPointer(bool pressed, Vector3 screenPosition)
		{
			mousePosition = screenPosition;
			if (pressed && !held)
			{
				pressedNow = true;
			}
			else if (!pressed && held)
			{
				releasedNow = true;
			}
			held = pressed;
		}

		internal static void EndFrame()
		{
			down.Clear();
			pressedNow = releasedNow = false;
		}

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && pressedNow;
		public static bool GetMouseButtonUp(int button) => button == 0 && releasedNow;
		/// <summary>
		/// Only button 0 is tracked: buttons 1 and 2 always give false here, whereas Unity reports
		/// them.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && (held || pressedNow);
	}

	public static class Application
	{
		static string dataPath_;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string bundleIdentifier = "com.Company.ProductName";
		public static string version = "1.0";
		public static bool isEditor = false;
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

		public static string persistentDataPath
		{
			get { return dataPath_ ?? (dataPath_ = Path.Combine(Directory.GetCurrentDirectory(), "userdata")); }
			set { dataPath_ = value; }
		}

		/// <summary>
		/// OpenURL, ExternalCall and Quit only write a log line, whereas Unity opens the address,
		/// calls the page function or closes the player.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void ExternalCall(string functionName, params object[] args) => Debug.Log("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		public static void Quit() => Debug.Log("Application.Quit");
	}

	public static class Screen
	{
		public static int width = 768;
		public static int height = 1024;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(file))
				{
					string id = File.ReadAllText(file).Trim();
					if (id.Length > 0)
					{
						return id;
					}
				}
				string made = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(file, made);
				return made;
			}
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != Application.persistentDataPath)
				{
					loadedFrom = Application.persistentDataPath;
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] p = line.Split('\t');
							if (p.Length != 3)
							{
								continue;
							}
							string key = Unescape(p[1]), v = Unescape(p[2]);
							prefs[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
						}
					}
				}
				return prefs;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, b.ToString());
		}

		static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static void DeleteAll() => Prefs.Clear();
	}

	public static class Debug
	{
		static string path;
		static StreamWriter writer;

		public static string logFilePath
		{
			get { return path; }
			set
			{
				writer?.Dispose();
				writer = null;
				path = value;
			}
		}

		static void Write(string kind, object message, Object context)
		{
			// With no logFilePath every message is dropped, whereas Unity always writes it to its
			// console or player log.
			if (path == null)
			{
				return;
			}
			if (writer == null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
			}
			string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
			writer.WriteLine(kind + text + (Object.IsNull(context) ? "" : " [" + context.name + "]"));
		}

		public static void Log(object message) => Write("", message, null);
		public static void Log(object message, Object context) => Write("", message, context);
		public static void LogWarning(object message) => Write("Warning: ", message, null);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message, context);
		public static void LogError(object message) => Write("Error: ", message, null);
		public static void LogError(object message, Object context) => Write("Error: ", message, context);
		public static void LogException(Exception exception) => Write("Exception: ", exception, null);
		public static void LogException(Exception exception, Object context) => Write("Exception: ", exception, context);
	}
}
