// Stand-in for the Unity engine's runtime services: Time, Input (fed by the host), Screen,
// Application (scenes, Quit, OpenURL), PlayerPrefs (kept in a file the host names), Resources
// (files under the Resources folder beside the program), Debug, quality and system settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float _deltaTime = Engine.FrameTime;
		internal static float _time;
		internal static float _unscaled;
		internal static int _frameCount;

		public static float timeScale = 1f;

		public static float deltaTime { get { return _deltaTime; } }
		public static float time { get { return _time; } }
		public static float realtimeSinceStartup { get { return _unscaled; } }
	}

	public enum KeyCode
	{
		Backspace,
		Return,
		Escape,
		Menu,
		RightArrow,
		LeftArrow,
		R,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> _held = new HashSet<KeyCode>();
		static HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static HashSet<KeyCode> _pressNext = new HashSet<KeyCode>();
		static HashSet<KeyCode> _releaseAfter = new HashSet<KeyCode>();
		internal static List<Touch> _touches = new List<Touch>();
		internal static List<Touch> _touchesOnce;

		internal static void Press(KeyCode key, bool hold)
		{
			_pressNext.Add(key);
			if (!hold)
				_releaseAfter.Add(key);
		}

		internal static void Release(KeyCode key)
		{
			_held.Remove(key);
		}

		internal static void BeginFrame()
		{
			_down.Clear();
			foreach (KeyCode k in _pressNext)
			{
				if (!_held.Contains(k))
					_down.Add(k);
				_held.Add(k);
			}
			_pressNext.Clear();
		}

		internal static void EndFrame()
		{
			foreach (KeyCode k in _releaseAfter)
				_held.Remove(k);
			_releaseAfter.Clear();
			_touchesOnce = null;
		}

		static List<Touch> Touches { get { return _touchesOnce ?? _touches; } }

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static int touchCount { get { return Touches.Count; } }
		public static Touch GetTouch(int index) { return Touches[index]; }
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		static int _width = 1024;
		static int _height = 768;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool fullScreen;

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = _width;
				r.height = _height;
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool full)
		{
			_width = width;
			_height = height;
			fullScreen = full;
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
		English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
		Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
		Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown,
	}

	public static class Application
	{
		internal static string _loadedLevelName = string.Empty;

		public static string loadedLevelName { get { return _loadedLevelName; } }

		// The game runs as the Android build.
		public static bool isEditor { get { return false; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string english = CultureInfo.CurrentUICulture.Parent.EnglishName;
				if (english == "Invariant Language (Invariant Country)" || english == string.Empty)
					english = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				SystemLanguage lang;
				if (Enum.TryParse(english.Split(' ')[0], out lang))
					return lang;
				return SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name);
		}

		/// <summary>
		/// Loads as LoadLevel does and returns nothing, unlike Unity, which returns an
		/// AsyncOperation to poll.
		/// </summary>
		public static void LoadLevelAsync(string name)
		{
			Engine.RequestLoad(name);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quit = true;
		}

		/// <summary>
		/// Only logs the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values = new Dictionary<string, object>();
		internal static string _file;

		internal static void Open(string file)
		{
			_file = file;
			_values.Clear();
			if (file == null || !File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string value = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "int")
					_values[parts[1]] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "float")
					_values[parts[1]] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					_values[parts[1]] = value;
			}
		}

		static void Save()
		{
			if (_file == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in _values)
			{
				string type = pair.Value is int ? "int" : (pair.Value is float ? "float" : "string");
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + pair.Key + "\t" + Uri.EscapeDataString(value));
			}
			File.WriteAllLines(_file, lines);
		}

		public static bool HasKey(string key) { return _values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			_values.Remove(key);
			Save();
		}

		/// <summary>
		/// Rewrites the whole file on every set or delete, whereas Unity keeps changes in memory
		/// until PlayerPrefs.Save or quitting.
		/// </summary>
		static void Set(string key, object value)
		{
			_values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return _values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return _values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
	}

	public class TextAsset : Object
	{
		byte[] _bytes;

		public TextAsset(string name, byte[] bytes)
		{
			_name = name;
			_bytes = bytes;
		}

		public byte[] bytes { get { return _bytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
	}

	public static class Resources
	{
		/// <summary>
		/// Only TextAsset is found: any other type gives null, unlike Unity, which loads every
		/// asset type.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir))
				return null;
			string file = Path.GetFileName(path);
			foreach (string f in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(f) == file && typeof(TextAsset).IsAssignableFrom(type))
					return new TextAsset(file, File.ReadAllBytes(f));
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public enum QualityLevel
	{
		Simple,
		Beautiful,
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed name, where Unity reports the real graphics device.
		/// </summary>
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	public static class Gizmos
	{
		// Editor only: nothing is drawn.
		public static Matrix4x4 matrix;
		public static Color color;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}
}
