// Stand-in for the game's REST server: WWW hands it every request in-process. Each endpoint that the
// game calls answers from what the stand-in has been sent and from seed.json beside it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
	public static class Server
	{
		static readonly Dictionary<string, Func<Dictionary<string, string>, object>> routes =
			new Dictionary<string, Func<Dictionary<string, string>, object>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Every request seen, as "path" with its form, for the player's log and the tests.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> requests = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public static void Handle(string url, Dictionary<string, string> form, out string body, out string error)
		{
			string[] parts = new Uri(url).AbsolutePath.Trim('/').Split('/');
			string path = string.Join("/", parts.Skip(Math.Max(0, parts.Length - 2)));
			requests.Add(new KeyValuePair<string, Dictionary<string, string>>(path, new Dictionary<string, string>(form)));
			Func<Dictionary<string, string>, object> handler;
			if (!routes.TryGetValue(path, out handler)) { body = string.Empty; error = "404 Not Found"; return; }
			body = JsonConvert.SerializeObject(handler(form));
			error = null;
		}
	}
}
