// Stand-in for Unity's runtime services: simulated time, logging, the application, PlayerPrefs in
// a file of the data folder, seeded random numbers, screen and device facts, and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public const float frameStep = 1f / 60f;
		static int frames;
		public static float timeScale = 1f;
		/// <summary>
		/// Time here counts frames and ignores timeScale, whereas Unity's Time.time advances by the
		/// scaled frame time.
		/// </summary>
		public static float time { get { return frames * frameStep; } }
		public static float deltaTime { get { return frameStep * timeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get { return frames * frameStep; } }
		public static int frameCount { get { return frames; } }
		internal static void Advance() { frames++; }
		internal static void Reset() { frames = 0; timeScale = 1f; }
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the player prints them, tests may collect them.</summary>
		public static Action<string> sink = Console.WriteLine;
		public static bool quiet;
		public static void Log(object message) { if (!quiet) sink(Convert.ToString(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { sink("ERROR: " + message); }
		public static void LogException(Exception e) { sink("EXCEPTION: " + e); }
	}

	public enum SystemLanguage { English, Japanese, Unknown }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return Host.dataPath; } }
		public static string dataPath { get { return Host.dataPath; } }
		public static string loadedLevelName { get { return Host.loadedScene; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage
		{
			get { return Device.Language == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		/// <summary>Every address the game opens, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();
		public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void LoadLevel(string name) { Host.RequestScene(name); }
		public static void Quit() { Host.Quit(); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Host.dataPath, "playerprefs.json"); } }

		internal static void Reload()
		{
			values = File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
				: new Dictionary<string, object>();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented)); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		/// <summary>
		/// Each set writes the whole file at once, while Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = (long)value; Save(); }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed 0 repeats the same numbers every run, while Unity seeds differently each
		/// run unless InitState is called.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max itself never comes out, while Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class SystemInfo
	{
		/// <summary>A device id kept in the data folder, so each folder is one device.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Host.dataPath, "device-id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N").Substring(0, 16));
				return File.ReadAllText(path).Trim();
			}
		}
		public static string deviceModel { get { return "Stand-in phone"; } }
	}

	public static class Handheld
	{
		/// <summary>
		/// Both do nothing here, while on devices Unity shows or hides a spinner.
		/// </summary>
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string text) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string path) { } }
}
