// Stand-in for the Android device behind Unity's AndroidJavaClass and AndroidJavaObject: the Java
// classes that the game calls are answered here. The phone's locale comes from LANG (default en_US).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Device
	{
		/// <summary>The phone's language and country, as Java's Locale gives them.</summary>
		public static string Language { get { return Parts()[0]; } }
		public static string Country { get { return Parts()[1]; } }

		static string[] Parts()
		{
			string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
			string[] p = lang.Split('.')[0].Split('_');
			return p.Length == 2 && p[0].Length == 2 && p[1].Length == 2 ? new[] { p[0].ToLower(), p[1].ToUpper() } : new[] { "en", "US" };
		}

		/// <summary>Java classes of the device, by name: each answers static calls by method name.</summary>
		internal static readonly Dictionary<string, Func<string, object[], object>> classes = new Dictionary<string, Func<string, object[], object>>
		{
			{ "java.util.Locale", (method, args) => method == "getDefault" ? new AndroidJavaObject(new Dictionary<string, object> { { "getCountry", Country }, { "getLanguage", Language } }) : null },
		};
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly Dictionary<string, object> answers;
		internal AndroidJavaObject(Dictionary<string, object> answers) { this.answers = answers; }
		public T Call<T>(string method, params object[] args) { object v; return answers.TryGetValue(method, out v) ? (T)v : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : IDisposable
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public T CallStatic<T>(string method, params object[] args) { return (T)Invoke(method, args); }
		public void CallStatic(string method, params object[] args) { Invoke(method, args); }
		object Invoke(string method, object[] args)
		{
			Func<string, object[], object> cls;
			if (!Device.classes.TryGetValue(className, out cls)) throw new Exception("java.lang.ClassNotFoundException: " + className);
			return cls(method, args);
		}
		public void Dispose() { }
	}
}
