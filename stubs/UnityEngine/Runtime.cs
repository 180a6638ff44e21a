// Stand-in for UnityEngine's runtime services: Time, Input, Screen, Camera, Application,
// PlayerPrefs, Resources (TextAsset, Sprite, RuntimeAnimatorController, registered prefabs),
// Debug, the Android bridge classes and Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time;
		internal static double _unscaledTime;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		public static float time { get { return (float)_time; } }
		public static float unscaledTime { get { return (float)_unscaledTime; } }

		internal static void Reset()
		{
			_time = 0;
			_unscaledTime = 0;
			deltaTime = 0;
			unscaledDeltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		public static int touchCount { get { return Engine._touches.Count; } }
		public static Touch[] touches { get { return Engine._touches.ToArray(); } }

		/// <summary>
		/// Follows the first touch, as it does on a phone.
		/// </summary>
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) { return Engine._keys.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 800;
	}

	/// <summary>
	/// An orthographic camera: orthographicSize is half the screen height in world units.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		private float unitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Unknown = 43 }

	public static class Application
	{
		/// <summary>
		/// What it really runs on, so the Android branches are never taken here.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "en": return SystemLanguage.English;
				}
				return SystemLanguage.Unknown;
			}
		}

		public static void Quit() { Engine.Quit(); }

		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
	}

	/// <summary>
	/// Kept in memory, written to filePath on Save() and when the program quits. The file's place
	/// is a setting: PLAYERPREFS_FILE in the environment, or filePath set by the host or a test.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> _ints;
		private static string _filePath;

		public static string filePath
		{
			get
			{
				if (_filePath == null)
					_filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
				return _filePath;
			}
			set
			{
				// Another file means other saved data: it is read again on the next access.
				_filePath = value;
				_ints = null;
			}
		}

		private static Dictionary<string, int> ints
		{
			get
			{
				if (_ints == null)
				{
					_ints = new Dictionary<string, int>();
					if (File.Exists(filePath))
					{
						foreach (string line in File.ReadAllLines(filePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) _ints[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
						}
					}
				}
				return _ints;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { ints[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in ints) lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
			string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(filePath, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	/// <summary>
	/// Unity's Resources folder: by default the Resources folder beside the program, where the
	/// game's src/Resources is copied; prefabs the host registered come first.
	/// </summary>
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object registered = Engine.FindResource(path);
			if (registered != null) return registered;
			Object asset;
			if (_loaded.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(root, path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".xml")) asset = new TextAsset(File.ReadAllText(file + ".xml"));
			else if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllText(file + ".txt"));
			else if (File.Exists(file + ".png")) asset = new Sprite(name);
			else if (File.Exists(file + ".controller")) asset = RuntimeAnimatorController.Parse(File.ReadAllText(file + ".controller"));
			else return null;
			asset.name = name;
			_loaded[path] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static void UnloadAsset(Object asset)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(_loaded))
				if (ReferenceEquals(pair.Value, asset)) _loaded.Remove(pair.Key);
		}

		public static void UnloadUnusedAssets() { _loaded.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception); }
	}

	/// <summary>
	/// The Android bridge: there is no Java activity on this machine, so a call only prints what
	/// was asked and answers the default value. The game calls it only on Android.
	/// </summary>
	public class AndroidJavaObject
	{
		protected readonly string _className;

		public AndroidJavaObject(string className) { _className = className; }

		public void Call(string methodName, params object[] args) { Console.WriteLine("[android] " + _className + "." + methodName); }
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
		public T GetStatic<T>(string fieldName) { Call(fieldName); return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>
	/// Unity's Social API: everything goes to the active platform (the games service once it is
	/// activated; before that a local one that never signs in).
	/// </summary>
	public static class Social
	{
		private static ISocialPlatform _active;

		public static ISocialPlatform Active
		{
			get { return _active ?? (_active = new LocalPlatform()); }
			set { _active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		private class LocalPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }
			public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
			public void ShowAchievementsUI() { Console.WriteLine("[social] not signed in"); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
}
