// Stand-in for the Android device behind Unity's AndroidJavaClass and AndroidJavaObject: the Java
// classes that the game calls are answered here. The phone's locale comes from LANG (default en_US);
// the user refuses the permissions named in BUBBLE_REFUSE (comma-separated) and grants the others.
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
			{ "com.obveza.runtimepermissions.RuntimePermissions", RequestPermissions },
		};

		/// <summary>The permissions the user refuses when asked.</summary>
		public static readonly HashSet<string> refusedPermissions = new HashSet<string>(
			(Environment.GetEnvironmentVariable("BUBBLE_REFUSE") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		static readonly HashSet<string> granted = new HashSet<string>();

		/// <summary>
		/// requestPermissions(useDialog, objectName, title, message, button, permissions): asks the user
		/// for those not granted yet, then answers the named object through its callback methods.
		/// </summary>
		static object RequestPermissions(string method, object[] args)
		{
			string target = (string)args[1];
			string[] asked = (string[])args[5];
			GameObject receiver = GameObject.Find(target);
			if (asked.Length == 0) { receiver.SendMessage("OnNoPermissionsRoot"); return null; }
			if (Array.TrueForAll(asked, granted.Contains)) { receiver.SendMessage("OnAlreadyPermissionsRoot"); return null; }
			List<string> results = new List<string>();
			foreach (string p in asked)
			{
				bool yes = !refusedPermissions.Contains(p) && !refusedPermissions.Contains(p.Replace("android.permission.", string.Empty));
				if (yes) granted.Add(p);
				results.Add(p + "," + (yes ? 0 : -1));
			}
			receiver.SendMessage("OnRequestPermissionsResultRoot", string.Join(";", results));
			return null;
		}

		internal static void ResetPermissions() { granted.Clear(); }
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
