/*
 * Checks the title and mode select flow and what survives between runs. Each test starts from a
 * new save folder through Play, taps through the title's windows, and inspects SaveData, the
 * settings screen and the sqlite file written in that folder. Restarting on the same folder
 * reloads the saved database, which is how the tests show that changes persist.
 */
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void J1_TitleOpensAfterFadeInWithSaveDataAndDevice()
	{
		string folder = Play.NewFolder();
		Session session = Play.Restart(folder);
		Assert.Equal("Title", Application.loadedLevelName);
		// After the fade the loader's background is hidden, and the device id and country are
		// copied into Global.
		Assert.False(Play.Find<LoadManager>("LoadManager").background.enabled);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, Global.deviceId);
		Assert.Equal(Device.Country, Global.country);
		// Five lives, and the first day's login bonus heart.
		Assert.Equal(6, SaveData.instance.data.chancePoint);
		// A new folder gets its save.db on first start.
		Assert.True(File.Exists(Path.Combine(folder, "save.db")));
		Assert.Contains("bgm playing", Session.Screen(null));
	}

	[Fact]
	public void J2_SettingsToggleSoundNotificationAndLanguages()
	{
		Session session = Play.Fresh();
		// Each fresh start shows the login bonus window, which is closed here first.
		session.Tap("LoginBonusCloseButton", "SettingButton");
		Assert.Contains("window UI/SettingWindow open", Session.Screen(null));

		// Sound toggles the mute flag and the bgm together, and the check sprite follows the sound
		// state.
		session.Tap("SoundButton");
		Assert.True(SaveData.instance.data.muteFlag);
		Assert.False(MainManager.bgm.isPlaying);
		Assert.False(Play.Find<Setting>("UI/Setting").SoundCheckSprite.gameObject.activeSelf);
		session.Tap("SoundButton");
		Assert.True(MainManager.bgm.isPlaying);

		session.Tap("NotificationButton");
		Assert.True(SaveData.instance.data.notificationFlag);
		Assert.False(Play.Find<Setting>("UI/Setting").NotificationCheckSprite.gameObject.activeSelf);

		// These language buttons swap the settings screen's label sprites, while the separate
		// button-language pair swaps the start button sprite.
		session.Tap("LanguageJpButton");
		Assert.Equal("tx_setting_4", Play.Find<Setting>("UI/Setting").soundLabel.spriteName);
		Assert.True(Play.Find<Setting>("UI/Setting").LanguageJpCheckSprite.gameObject.activeSelf);
		session.Tap("LanguageEnButton");
		Assert.Equal("tx_setting_2", Play.Find<Setting>("UI/Setting").soundLabel.spriteName);

		session.Tap("ButtonLanguageJpButton");
		Assert.Equal("logo_start_jp", Play.Find<UISprite>("UI/StartButton").spriteName);
		session.Tap("ButtonLanguageEnButton");
		Assert.Equal("logo_start", Play.Find<UISprite>("UI/StartButton").spriteName);

		session.Tap("CloseButton");
		Assert.DoesNotContain("window UI/SettingWindow open", Session.Screen(null));
	}

	[Fact]
	public void J3_QuitWindowYesEndsAndSaves()
	{
		string folder = Play.NewFolder();
		Session session = Play.Restart(folder);
		SaveData.instance.data.diamondPoint = 7;
		session.Tap("LoginBonusCloseButton", "QuitButton", "YesButton");
		Assert.True(session.Ended);
		// Reads the stored value straight from sqlite; integer columns come back as long, hence
		// 7L.
		using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(folder, "save.db")))
		{
			db.Open();
			SqliteCommand command = db.CreateCommand();
			command.CommandText = "SELECT data FROM tbl_data_int WHERE id = " + (int)SaveData.tbl_data_int_index.diamondPoint;
			Assert.Equal(7L, command.ExecuteScalar());
		}
	}

	[Fact]
	public void J4_ChangesSurviveARestart()
	{
		string folder = Play.NewFolder();
		Session session = Play.Restart(folder);
		session.Tap("LoginBonusCloseButton", "SettingButton", "SoundButton", "LanguageJpButton", "CloseButton");
		SaveData.Data data = SaveData.instance.data;
		data.chancePoint = 3;
		data.starBubblePoint = 2;
		data.userName = "Kaede";
		data.loginTotal = 4;
		data.playTime = 100;
		SaveData.instance.StageSave(0, 1, 3);
		SaveData.instance.incentiveParam = 9;
		string device = Global.deviceId;
		// Quitting saves. The restart reloads everything, counts one more login (4 to 5), and play
		// time can only have grown.
		session.Do("quit");

		session = Play.Restart(folder);
		data = SaveData.instance.data;
		Assert.Equal(new[] { 3, 2, 5 }, new[] { data.chancePoint, data.starBubblePoint, data.loginTotal });
		Assert.Equal("Kaede", data.userName);
		Assert.True(data.playTime >= 100);
		Assert.Equal(new[] { 3 }, data.stageStars);
		Assert.Equal(device, data.deviceId);
		Assert.True(data.muteFlag);
		Assert.False(MainManager.bgm.isPlaying);
		Assert.True(MainManager.instance.GetLanguageIsJapanese(false));
		Assert.Equal(9, SaveData.instance.incentiveParam);
	}

	[Fact]
	public void J6_ModeSelectPointsAtStageSelectAndEndless()
	{
		Session session = Play.Fresh();
		session.Tap("LoginBonusCloseButton", "StartButton");
		Assert.Equal("ModeSelect", Application.loadedLevelName);
		Assert.Equal("StageSelect000", Play.Find<TouchMessage>("UI/StageButton").nextSceneName);
		StageData.stageNumber = 4;
		session.Tap("EndlessButton");
		// Endless resets the stage number to 1 even though 4 was set.
		Assert.Equal("Endless", Application.loadedLevelName);
		Assert.Equal(1, StageData.stageNumber);
	}
}
