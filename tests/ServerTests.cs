/*
 * Runs the game against the in-process GameServer: the score sent after an endless run, the star,
 * world, yesterday, all and local rankings, the event ranking and its rewards, request form
 * editing, the event window's dates, gifts, the daily login bonus and what each present type
 * grants. Post writes server state directly as another device would, and a restart on the same
 * folder makes the game load it afresh. Rows and Names read list entries under a scene path,
 * topmost first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ServerTests
{
	/// <summary>
	/// Only active clones under the path count, so rows hidden by an earlier tab or the template
	/// row are skipped.
	/// </summary>
	static IEnumerable<GameObject> Rows(string listPath)
	{
		return Host.AllObjects().Where(g => g.name.EndsWith("(Clone)") && g.activeInHierarchy && Session.Path(g.transform).StartsWith(listPath));
	}

	static string[] Names(string listPath)
	{
		// Highest local y first, each row as "name points".
		return Rows(listPath).OrderByDescending(g => g.transform.localPosition.y)
			.Select(g => g.GetComponent<RankingIndex>().playerName.text + " " + g.GetComponent<RankingIndex>().point.text).ToArray();
	}

	static void Post(string path, params string[] fields)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		// Pairs the arguments into form fields; a trailing odd argument is dropped.
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		string body, error;
		// The reply body and error are not read here.
		GameServer.Server.Handle("https://server.example/rest/" + path, form, out body, out error);
	}

	[Fact]
	public void J18_EndlessRunSendsItsScoreAndKeepsItLocally()
	{
		Session session = Play.Fresh();
		// The total preset here is what the run reports: the request's user_value01 and both local
		// score stores read 150.
		Score.currentValueTotal = 150;
		StageData.stageNumber = 5;
		Application.LoadLevel("Endless");
		Host.Run(1f);
		session.Shoot(320, 700);
		KeyValuePair<string, Dictionary<string, string>> sent = GameServer.Server.requests.Last(r => r.Key == "battle/insertUserScore");
		Assert.Equal("150", sent.Value["user_value01"]);
		// Two local stores are checked: the database through GetScore and the in-memory
		// localScoreList.
		Assert.Equal(150, SaveData.instance.GetScore().Single().Score);
		Assert.Equal(150, SaveData.instance.data.localScoreList.Single().point);
	}

	[Fact]
	public void J20_StarWorldAndLocalRankingsAndTheSavedName()
	{
		Session session = Play.Fresh();
		string me = Global.deviceId;
		// Three stars on stage 1 give this device "★3" under the default name "Player".
		SaveData.instance.StageSave(0, 1, 3);
		Post("user/updateUserStatus", "device_id", "other", "user_name", "Rin", "country_code", "JP", "user_value01", "7");
		// A player with zero stars gets no row in the star ranking.
		Post("user/updateUserStatus", "device_id", "zero", "user_name", "Nobody", "country_code", "US", "user_value01", "0");
		// The server clock is moved back one day so that score counts as yesterday's, then
		// restored so this device's scores count as today's.
		GameServer.Server.clock = () => DateTime.Now.AddDays(-1);
		Post("battle/insertUserScore", "device_id", "other", "user_value01", "900");
		GameServer.Server.clock = () => DateTime.Now;
		Post("battle/insertUserScore", "device_id", me, "user_value01", "300");
		// Two scores from this device; the world list shows only the better one, 500.
		Post("battle/insertUserScore", "device_id", me, "user_value01", "500");
		// A score kept on the device alone, which only the Local tab lists.
		SaveData.instance.SaveScore(40);
		// persistentDataPath is the current device folder, so the game restarts on the same save
		// and server state.
		session = Play.Restart(Application.persistentDataPath);

		session.Tap("RankingButton");
		Assert.Equal(new[] { "Rin ★7", "Player ★3" }, Names("UI Root/List"));
		// Second behind Rin's seven stars; the bracketed colour code comes before the number.
		Assert.Equal("Your rank : [2222FF]2", Play.Find<UILabel>("UI Root/SelfRank/SelfRankLabel").text);
		session.Tap("WorldTab");
		Assert.Equal(new[] { "Player 500pt" }, Names("UI Root/List"));
		session.Tap("YesterdayTab");
		Assert.Equal(new[] { "Rin 900pt" }, Names("UI Root/List"));
		session.Tap("AllTab");
		Assert.Equal(new[] { "Rin 900pt", "Player 500pt" }, Names("UI Root/List"));
		session.Tap("LocalTab");
		Assert.Equal(new[] { "Player 40pt" }, Names("UI Root/List"));
		session.Tap("WorldTab");
		// Back on the World tab the list now matches the All list rather than the first world
		// view.
		Assert.Equal(new[] { "Rin 900pt", "Player 500pt" }, Names("UI Root/List"));
		// An entry without points gets no row, and the rows after it close up.
		RankingManager ranking = UnityEngine.Object.FindObjectOfType<RankingManager>();
		ranking.rankList.rankList = new[] { new RankingManager.RankList.Rank { userName = "Nobody", countryCode = "US" }, ranking.rankList.rankList[0] };
		ranking.CreateIndexList();
		// One frame for the rebuilt rows to be placed.
		Host.Frame();
		Assert.Equal(new[] { "Rin 900pt" }, Names("UI Root/List"));
		// The remaining row takes the first slot, at the template's y.
		Assert.Equal(ranking.indexOriginal.transform.localPosition.y, Rows("UI Root/List").Single().transform.localPosition.y);

		session.Do("type NameInput Kaede");
		// The typed name is saved to userName, and the reopened star ranking shows it on this
		// device's row.
		session.Tap("SaveNameButton");
		Assert.Equal("Kaede", SaveData.instance.data.userName);
		session.Tap("BackButton", "RankingButton");
		Assert.Equal(new[] { "Rin ★7", "Kaede ★3" }, Names("UI Root/List"));
	}

	[Fact]
	public void J21_EventRankingHowToStarsAndRewards()
	{
		Session session = Play.Fresh();
		Post("battle/insertEventUserScore", "device_id", "other", "user_value04", "9");
		// Neither device sent updateUserStatus in this test, so both rows show the name "Player".
		Post("battle/insertEventUserScore", "device_id", Global.deviceId, "user_value04", "4");
		Application.LoadLevel("EventRanking");
		Host.Run(1f);
		Assert.StartsWith("Winter Star Event", Play.Find<UILabel>("UI Root/InformationWindow/Information").text);
		session.Tap("StarTab");
		Assert.Equal(new[] { "Player ★9", "Player ★4" }, Names("UI Root/RankingList"));
		// Four stars rank second behind nine.
		Assert.Equal("Your rank : [2222FF]2", Play.Find<UILabel>("UI Root/RankingList/SelfRankLabel").text);
		// A later list longer than the first is shown whole, and an entry without stars gets no row.
		EventRankingManager events = UnityEngine.Object.FindObjectOfType<EventRankingManager>();
		EventRankingManager.RankList.EventUserRankList[] entries = events.rankList.EventUserRankDtoList;
		events.rankList.EventUserRankDtoList = new[] { new EventRankingManager.RankList.EventUserRankList { userName = "Nobody", countryCode = "US" }, entries[0], entries[1] };
		events.CreateIndexList();
		Assert.Equal(new[] { "Player ★9", "Player ★4" }, Names("UI Root/RankingList"));
		session.Tap("GiftTab");
		RewardIndex[] rewards = UnityEngine.Object.FindObjectsOfType(typeof(RewardIndex)).Cast<RewardIndex>().Where(r => r.name.EndsWith("(Clone)")).ToArray();
		// Sorted by id, the first reward is diamonds and the second a block icon; the first covers
		// ranks 1 to 3.
		Assert.Equal(new[] { "diamond", "block_26_1" }, rewards.OrderBy(r => r.id).Select(r => r.icon.spriteName));
		Assert.Equal("Rank.1 ～ 3", rewards.OrderBy(r => r.id).First().getRankLabel.text);
	}

	[Fact]
	public void FieldsRemovedFromARequestStayOut()
	{
		Play.Fresh();
		ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create("https://server.example/rest/user/checkUtil", "device_id", "a", "user_name", "b", "country_code", "JP");
		// Several keys can be removed in one call; only device_id is left in the form.
		operation.RemoveAtWWWForm("user_name", "country_code");
		Assert.Equal(new Dictionary<string, string> { { "device_id", "a" } }, operation.post);
	}

	[Fact]
	public void J22_EventWindowFollowsTheServerDateAndTheEvent()
	{
		// Fourteen one-star clears are saved before the stage select opens.
		Session session = Play.StageSelect(Enumerable.Repeat(1, 14).ToArray());
		// The coming Wednesday at 10:00, today if today is Wednesday: on a Friday, (3 − 5 + 7) % 7
		// = 5 days on; the 14 hours left run to midnight.
		DateTime wednesday = DateTime.Today.AddDays(((int)DayOfWeek.Wednesday - (int)DateTime.Today.DayOfWeek + 7) % 7).AddHours(10);
		GameServer.Server.clock = () => wednesday;
		session.Tap("EventWorldButton");
		EventWindow events = UnityEngine.Object.FindObjectOfType<EventWindow>();
		Assert.True(events.eventWindow.openFlag);
		Assert.True(events.wednesdayButton.GetComponent<BoxCollider>().enabled);
		Assert.Equal("14 hours left", events.wednesdayButton.transform.Find("Date").GetComponent<UILabel>().text);
		Assert.True(events.event1Button.activeSelf);
		Assert.True(events.event1Button.GetComponent<BoxCollider>().enabled);
		session.Tap("WednesdayButton");
		Assert.Equal(WorldManager.Mode.Wednesday, WorldManager.worldMode);
		// The stage select holds exactly the Wednesday world's stages.
		Assert.Equal(WednesdayEventStageData.stageTotal, UnityEngine.Object.FindObjectOfType<StageSelectManager>().stageIconsAll.Count);
		// The window is looked up again after the world change, and this instance is the one
		// checked once the clock moves on.
		events = UnityEngine.Object.FindObjectOfType<EventWindow>();

		GameServer.Server.clock = () => wednesday.AddDays(1);
		session.Tap("EventWorldButton");
		// One day later the Wednesday button no longer takes taps.
		Assert.False(events.wednesdayButton.GetComponent<BoxCollider>().enabled);

		session.Tap("Event1Button");
		Assert.Equal(WorldManager.Mode.Event1, WorldManager.worldMode);
		session.Tap("001", "PlayButton");
		Host.Run(1f);
		session.Shoot(320, 700, 3f);
		KeyValuePair<string, Dictionary<string, string>> sent = GameServer.Server.requests.Last(r => r.Key == "battle/insertEventUserScore");
		// The event score sent after the shot on stage 001 is 3.
		Assert.Equal("3", sent.Value["user_value04"]);
	}

	[Fact]
	public void J23_GiftsListReceiveAndHistory()
	{
		Session session = Play.Fresh();
		// One second lets the login bonus window open before its close button is tapped.
		Host.Run(1f);
		session.Tap("LoginBonusCloseButton", "GiftButton");
		GiftIndex[] gifts = UnityEngine.Object.FindObjectsOfType(typeof(GiftIndex)).Cast<GiftIndex>().Where(g => g.name.EndsWith("(Clone)")).ToArray();
		// A fresh server holds two gifts for a new device.
		Assert.Equal(2, gifts.Length);
		int stars = SaveData.instance.data.starBubblePoint;
		gifts.Single(g => g.presentType == 11).SendMessage("OnClick");
		Host.Run(0.5f);
		// Opening a type 11 gift adds three star bubble points.
		Assert.Equal(stars + 3, SaveData.instance.data.starBubblePoint);
		session.Tap("RecordTab");
		// The received gift moves to the record list, with a time set.
		GiftIndex received = UnityEngine.Object.FindObjectsOfType(typeof(GiftIndex)).Cast<GiftIndex>().Single(g => g.name.EndsWith("(Clone)"));
		Assert.Equal(11, received.presentType);
		Assert.NotEqual(string.Empty, received.getTimeLabel.text);
		session.Tap("GiftTab");
		// One gift is left in the gift list.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(GiftIndex)).Cast<GiftIndex>().Where(g => g.name.EndsWith("(Clone)")));
	}

	[Fact]
	public void J24_LoginBonusOncePerDayWithAStreak()
	{
		string folder = Play.NewFolder();
		Session session = Play.Restart(folder);
		Host.Run(1f);
		LoginBonus bonus = Play.Find<LoginBonus>("UI/LoginBonus");
		Assert.Equal("Day 1 consecutive login.", bonus.continueLabel.text);
		// First login: day one of the streak and six lives.
		Assert.Equal(6, SaveData.instance.data.chancePoint);
		session.Do("quit");

		session = Play.Restart(folder);
		// A second start on the same day shows no bonus and leaves lives unchanged.
		Assert.Null(GameObject.Find("UI/LoginBonus"));
		Assert.Equal(6, SaveData.instance.data.chancePoint);
		session.Do("quit");

		// One day later the streak reaches day 2, adds one continue and marks the second frame.
		GameServer.Server.clock = () => DateTime.Now.AddDays(1);
		session = Play.Restart(folder);
		Host.Run(1f);
		Assert.Equal("Day 2 consecutive login.", Play.Find<LoginBonus>("UI/LoginBonus").continueLabel.text);
		Assert.Equal(1, SaveData.instance.data.continuePoint);
		Assert.Equal("login_bonus_frame_2", Play.Find<UISprite>("UI/LoginBonus/Window/Contents/bonus_1_0/BonusFrame").spriteName);
		session.Do("quit");

		// Three days from now is two days after the previous login, so the streak restarts at day
		// 1 while total login days reach 3.
		GameServer.Server.clock = () => DateTime.Now.AddDays(3);
		Play.Restart(folder);
		Host.Run(1f);
		Assert.Equal("Day 1 consecutive login.", Play.Find<LoginBonus>("UI/LoginBonus").continueLabel.text);
		Assert.Equal(3, SaveData.instance.data.totalLoginDay);
	}

	/// <summary>
	/// With elementVolume 2: LifeLimitPlus raises chanceMax from 5 to 7 and adds two lives,
	/// ContinueTicket gives two continues, BombBubble gives two bombs.
	/// </summary>
	[Theory]
	[InlineData(BuyButton.Category.LifeLimitPlus, 7, 2, 0)]
	[InlineData(BuyButton.Category.ContinueTicket, 5, 0, 2)]
	[InlineData(BuyButton.Category.BombBubble, 5, 0, 0)]
	public void ReceivedPresentsGrantByTheirType(BuyButton.Category type, int chanceMax, int extraLives, int continues)
	{
		Session session = Play.Fresh();
		Host.Run(1f);
		session.Tap("LoginBonusCloseButton", "GiftButton");
		int lives = SaveData.instance.data.chancePoint;
		GiftIndex gift = UnityEngine.Object.FindObjectsOfType(typeof(GiftIndex)).Cast<GiftIndex>().First(g => g.name.EndsWith("(Clone)"));
		gift.presentType = (int)type;
		gift.elementVolume = 2;
		gift.SendMessage("OnClick");
		Host.Run(0.5f);
		Assert.Equal(chanceMax, SaveData.instance.data.chanceMax);
		Assert.Equal(lives + extraLives, SaveData.instance.data.chancePoint);
		Assert.Equal(continues, SaveData.instance.data.continuePoint);
		Assert.Equal(type == BuyButton.Category.BombBubble ? 2 : 0, SaveData.instance.data.bombBubblePoint);
	}

	[Fact]
	public void AStageUnlockPresentWritesTheSameStarsInMemoryAsInTheDatabase()
	{
		string folder = Play.NewFolder();
		Play.Restart(folder);
		SaveData.instance.StageSave(0, 1, 3);
		// The server's stored state is edited on disk, and the next restart makes the game read
		// it.
		string file = Path.Combine(GameServer.Server.Folder, "state.json");
		JObject state = JObject.Parse(File.ReadAllText(file));
		((JArray)state["users"][Global.deviceId]["presents"]).Add(new JObject { ["id"] = 99, ["senderId"] = 0, ["presentType"] = (int)BuyButton.Category.StageUnlock,
			["elementId"] = 2, ["elementVolume"] = 3, ["isPending"] = 0, ["userMessage"] = "Stages 1 to 3", ["insertDatetime"] = "2026/12/01 10:00" });
		File.WriteAllText(file, state.ToString());
		Session session = Play.Restart(folder);
		session.Tap("GiftButton");
		UnityEngine.Object.FindObjectsOfType(typeof(GiftIndex)).Cast<GiftIndex>().Single(g => g.presentType == 31 && g.name.EndsWith("(Clone)")).SendMessage("OnClick");
		Host.Run(1f);
		int[] inMemory = SaveData.instance.data.stageStars.ToArray();
		Play.Restart(folder);
		// Stage 1's three stars become two, like stages 2 and 3.
		Assert.Equal(new[] { 2, 2, 2 }, SaveData.instance.data.stageStars);
		// The stars held in memory right after the gift match those reloaded from the database.
		Assert.Equal(SaveData.instance.data.stageStars, inMemory);
	}
}
