// Stand-in for the Unity engine: prefs, log, application, resources and an immediate-mode GUI that draws nothing.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Kept in memory, and in a file when the host names one: loaded at start, written on each change.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// A key stored under another type reads as missing here, since its stored value has to
		/// start with the asked type's prefix.
		/// </summary>
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		internal static void Load(string file)
		{
			path = file;
			values = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		static string Get(string key, string type)
		{
			string value;
			return values.TryGetValue(key, out value) && value.StartsWith(type) ? value.Substring(2) : null;
		}

		static void Set(string key, string value)
		{
			values[key] = value;
			if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
		}

		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to point at the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	public enum SystemLanguage { English, French, Spanish, German }

	public static class Application
	{
		/// <summary>
		/// This stub is always false, even where Unity would report the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		public static SystemLanguage systemLanguage
		{
			get {
				// Unity knows many more languages; here anything but French, Spanish or German
				// reads as English.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
					case "fr": return SystemLanguage.French;
					case "es": return SystemLanguage.Spanish;
					case "de": return SystemLanguage.German;
					default: return SystemLanguage.English;
				}
			}
		}

		public static void LoadLevel(int index) { Engine.levelToLoad = index; }
		/// <summary>
		/// Only logs the address here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("open url: " + url); }

		public static void Quit()
		{
			Debug.Log("quit");
			Engine.quit = true;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string folder = Path.GetDirectoryName(Path.Combine(System.AppContext.BaseDirectory, "Resources", path));
			if (!Directory.Exists(folder)) return null;
			string[] files = Directory.GetFiles(folder, Path.GetFileName(path) + ".*");
			// This stub always gives a TextAsset from the first file next to the binary; Unity
			// gives the asset's own type.
			return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText(files[0]) };
		}
	}

	public class GUISkin : Object { }
	public class GUIStyle
	{
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}
	public class GUILayoutOption { }

	public static class GUI
	{
		public static GUISkin skin;
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) { }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Label(string text) { }
		public static void Label(string text, GUIStyle style) { }
		/// <summary>
		/// Gives the value back unchanged, while Unity's slider gives the dragged value.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}
}
