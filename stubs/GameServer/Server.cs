// Stand-in for the game's REST server: WWW hands it every request in-process, whatever the host.
// It keeps per device what it is sent (in a state file shared by the devices' data folders) and
// answers from that and from seed.json beside it (the current event, rewards, presents, ad flags).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Server
	{
		/// <summary>The server's clock; tests may move it.</summary>
		public static Func<DateTime> clock = () => DateTime.Now;

		/// <summary>Every request seen, as path and form, newest last.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> requests = new List<KeyValuePair<string, Dictionary<string, string>>>();

		static readonly Dictionary<string, Func<Dictionary<string, string>, JObject, object>> routes =
			new Dictionary<string, Func<Dictionary<string, string>, JObject, object>>(StringComparer.OrdinalIgnoreCase)
		{
			{ "user/updateUserStatus", UpdateUserStatus },
			{ "battle/insertUserScore", InsertUserScore },
			{ "battle/loadRankingList", LoadRankingList },
			{ "battle/loadStarRankingList", LoadStarRankingList },
			{ "history/insertUserLogin", Record },
			{ "history/insertUserAction", Record },
			{ "history/insertUserPurchase", Record },
			{ "history/insertUserItems", Record },
			{ "user/loadAdStatus", (f, s) => new { adStatusList = Seed["ads"] } },
			{ "user/checkUtil", CheckUtil },
			{ "user/requestPresentList", (f, s) => new { present_list = Presents(s, f, false) } },
			{ "user/requestPresentHistory", (f, s) => new { present_list = Presents(s, f, true) } },
			{ "user/requestPresentItem", RequestPresentItem },
			{ "battle/loadDateTime", LoadDateTime },
			{ "battle/LoadCurrentEvent", (f, s) => new { EventInfoBean = CurrentEvent() } },
			{ "battle/LoadEventRewards", (f, s) => new { EventRewardBeanList = Seed["event"]["rewards"] } },
			{ "battle/LoadEventUserRank", LoadEventUserRank },
			{ "battle/insertEventUserScore", InsertEventUserScore },
		};

		/// <summary>The folder of the state file: BUBBLE_SERVER, or game-server beside the device's data folder.</summary>
		public static string Folder
		{
			get { return Environment.GetEnvironmentVariable("BUBBLE_SERVER") ?? Path.Combine(Path.GetDirectoryName(UnityEngine.Host.dataPath.TrimEnd('/', '\\')), "game-server"); }
		}

		static JObject seed;
		static JObject Seed
		{
			get { return seed ?? (seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "seed.json")))); }
		}

		public static void Handle(string url, Dictionary<string, string> form, out string body, out string error)
		{
			string[] parts = new Uri(url).AbsolutePath.Trim('/').Split('/');
			string path = string.Join("/", parts.Skip(Math.Max(0, parts.Length - 2)));
			requests.Add(new KeyValuePair<string, Dictionary<string, string>>(path, new Dictionary<string, string>(form)));
			Func<Dictionary<string, string>, JObject, object> handler;
			body = string.Empty;
			if (!routes.TryGetValue(path, out handler)) { error = "404 Not Found"; return; }
			string file = Path.Combine(Folder, "state.json");
			Directory.CreateDirectory(Folder);
			JObject state = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
			object answer = handler(form, state);
			File.WriteAllText(file, state.ToString());
			if (answer == null) { error = "400 Bad Request"; return; }
			body = JsonConvert.SerializeObject(answer);
			error = null;
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string v;
			return form.TryGetValue(name, out v) ? v : string.Empty;
		}

		static int Number(Dictionary<string, string> form, string name)
		{
			int n;
			return int.TryParse(Field(form, name), out n) ? n : 0;
		}

		static JObject Table(JObject state, string name)
		{
			return (JObject)(state[name] ?? (state[name] = new JObject()));
		}

		static JArray List(JObject state, string name)
		{
			return (JArray)(state[name] ?? (state[name] = new JArray()));
		}

		/// <summary>The device's record, made on first contact with the seed's presents.</summary>
		static JObject User(JObject state, Dictionary<string, string> form)
		{
			string device = Field(form, "device_id");
			JObject users = Table(state, "users");
			JObject user = (JObject)users[device];
			if (user != null) return user;
			int id = (int)(state["nextUserId"] ?? 1);
			state["nextUserId"] = id + 1;
			user = new JObject { ["userId"] = id, ["userName"] = "Player", ["countryCode"] = string.Empty, ["stars"] = 0 };
			JArray presents = new JArray();
			foreach (JObject p in Seed["presents"])
			{
				JObject copy = (JObject)p.DeepClone();
				copy["id"] = (int)(state["nextPresentId"] ?? 1);
				state["nextPresentId"] = (int)copy["id"] + 1;
				copy["userId"] = id;
				copy["insertDatetime"] = clock().ToString("yyyy/MM/dd HH:mm");
				presents.Add(copy);
			}
			user["presents"] = presents;
			users[device] = user;
			return user;
		}

		static object UpdateUserStatus(Dictionary<string, string> form, JObject state)
		{
			JObject user = User(state, form);
			user["userName"] = Field(form, "user_name");
			user["countryCode"] = Field(form, "country_code");
			user["stars"] = Number(form, "user_value01");
			return new { user_id = (int)user["userId"], deviceId = Field(form, "device_id"), status = true, eof = true };
		}

		static object Record(Dictionary<string, string> form, JObject state)
		{
			User(state, form);
			List(state, "history").Add(new JObject { ["deviceId"] = Field(form, "device_id"), ["time"] = clock().ToString("o"), ["form"] = JObject.FromObject(form) });
			return new { status = true, eof = true };
		}

		static object InsertUserScore(Dictionary<string, string> form, JObject state)
		{
			User(state, form);
			List(state, "scores").Add(new JObject { ["deviceId"] = Field(form, "device_id"), ["score"] = Number(form, "user_value01"), ["stage"] = Number(form, "user_value02"), ["time"] = clock().ToString("yyyy/MM/dd HH:mm:ss") });
			return new { status = true, eof = true };
		}

		/// <summary>Each device's best score of the period (0 all, 1 today, 2 yesterday), best first.</summary>
		static object LoadRankingList(Dictionary<string, string> form, JObject state)
		{
			int period = Number(form, "period");
			DateTime today = clock().Date;
			JObject users = Table(state, "users");
			var best = List(state, "scores").Cast<JObject>()
				.Where(s => period == 0 || DateTime.Parse((string)s["time"]).Date == (period == 1 ? today : today.AddDays(-1)))
				.GroupBy(s => (string)s["deviceId"])
				.Select(g => g.OrderByDescending(s => (int)s["score"]).First())
				.OrderByDescending(s => (int)s["score"]).ToList();
			return Ranked(best.Select(s => new KeyValuePair<string, JObject>((string)s["deviceId"], s)).ToList(), users, form, s => (int)s["score"], s => (string)s["time"]);
		}

		/// <summary>Every device by its total stars, most first.</summary>
		static object LoadStarRankingList(Dictionary<string, string> form, JObject state)
		{
			JObject users = Table(state, "users");
			var all = users.Properties().Select(p => new KeyValuePair<string, JObject>(p.Name, (JObject)p.Value))
				.OrderByDescending(p => (int)p.Value["stars"]).ToList();
			return Ranked(all, users, form, u => (int)u["stars"], u => string.Empty);
		}

		static object Ranked(List<KeyValuePair<string, JObject>> rows, JObject users, Dictionary<string, string> form, Func<JObject, int> point, Func<JObject, string> time)
		{
			string device = Field(form, "device_id");
			var list = rows.Select((r, i) => new
			{
				rankNo = i + 1,
				point = point(r.Value),
				userName = (string)users[r.Key]?["userName"] ?? string.Empty,
				countryCode = (string)users[r.Key]?["countryCode"] ?? string.Empty,
				insertTime = time(r.Value),
			}).ToArray();
			int self = rows.FindIndex(r => r.Key == device) + 1;
			return new { rankList = list, selfRank = self };
		}

		/// <summary>The login bonus: granted on the first call of a day, continued when the last login was the day before.</summary>
		static object CheckUtil(Dictionary<string, string> form, JObject state)
		{
			JObject user = User(state, form);
			DateTime today = clock().Date;
			string last = (string)user["lastLogin"];
			int bonus = last == today.ToString("yyyy-MM-dd") ? 0 : 1;
			int streak = last == today.AddDays(-1).ToString("yyyy-MM-dd") ? 1 : 0;
			user["lastLogin"] = today.ToString("yyyy-MM-dd");
			return new { bonus_flg = bonus, is_renzoku = streak, eof = true };
		}

		static JArray Presents(JObject state, Dictionary<string, string> form, bool received)
		{
			JArray all = (JArray)User(state, form)["presents"];
			return new JArray(all.Where(p => ((string)p["presentGetTime"] != null) == received));
		}

		static object RequestPresentItem(Dictionary<string, string> form, JObject state)
		{
			JObject present = ((JArray)User(state, form)["presents"]).Cast<JObject>()
				.FirstOrDefault(p => (int)p["id"] == Number(form, "present_id") && p["presentGetTime"] == null);
			if (present == null) return null;
			present["presentGetTime"] = clock().ToString("yyyy/MM/dd HH:mm");
			return new { status = true, eof = true };
		}

		static object LoadDateTime(Dictionary<string, string> form, JObject state)
		{
			DateTime now = clock();
			return new { dt_y = now.ToString("yyyy"), dt_M = now.ToString("MM"), dt_d = now.ToString("dd"), dt_h = now.ToString("HH"), dt_m = now.ToString("mm"), dt_s = now.ToString("ss") };
		}

		/// <summary>
		/// The seed's event, placed around today by its day offsets and kept within this year (the
		/// dates carry no year), in the "MM-dd HH:mm" form the game reads.
		/// </summary>
		static JObject CurrentEvent()
		{
			JObject e = (JObject)Seed["event"]["info"].DeepClone();
			DateTime today = clock().Date;
			DateTime first = new DateTime(today.Year, 1, 1), last = new DateTime(today.Year, 12, 31);
			DateTime startDay = today.AddDays((int)Seed["event"]["startDay"]), endDay = today.AddDays((int)Seed["event"]["endDay"]);
			string start = (startDay < first ? first : startDay).ToString("MM-dd HH:mm");
			string end = (endDay > last ? last : endDay).AddHours(23).ToString("MM-dd HH:mm");
			e["eventStartDatetime"] = e["ttlStartDatetime"] = start;
			e["eventEndDatetime"] = e["ttlEndDatetime"] = end;
			return e;
		}

		static object InsertEventUserScore(Dictionary<string, string> form, JObject state)
		{
			JObject user = User(state, form);
			user["eventStars"] = Number(form, "user_value04");
			return new { status = true, eof = true };
		}

		/// <summary>Every device that sent event stars, most first, and the asking device's rank (0 when it sent none).</summary>
		static object LoadEventUserRank(Dictionary<string, string> form, JObject state)
		{
			string device = Field(form, "device_id");
			var rows = Table(state, "users").Properties().Where(p => p.Value["eventStars"] != null)
				.OrderByDescending(p => (int)p.Value["eventStars"]).ToList();
			var list = rows.Select((p, i) => new { deviceId = p.Name, userRank = i + 1, userName = (string)p.Value["userName"], countryCode = (string)p.Value["countryCode"], userValue = (int)p.Value["eventStars"] }).ToArray();
			var self = list.FirstOrDefault(r => r.deviceId == device);
			return new { SelfUserRankDto = self ?? new { deviceId = device, userRank = 0, userName = string.Empty, countryCode = string.Empty, userValue = 0 }, EventUserRankDtoList = list };
		}
	}
}
