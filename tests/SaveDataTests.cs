/*
 * Checks how SaveData maps its fields onto the database through ORMAccess: flags stored inverted,
 * a stored chanceMax below five raised on load, and stage stars split by mode. Each test restarts
 * on the same folder so the values are read back from the database.
 */
using System.Linq;
using ObveZa.Basic.Data;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void MuteAndNotificationAreStoredInvertedAndReadBack()
	{
		string folder = Play.NewFolder();
		Play.Restart(folder);
		ORMAccess orm = SaveData.instance.oRMAccess;
		SaveData.instance.data.muteFlag = true;
		SaveData.instance.data.notificationFlag = false;
		SaveData.instance.Save();
		int Stored(SaveData.tbl_data_int_index id) { return orm.GetDataInt().Single(r => r.Id == (int)id).Data; }
		// muteFlag true is stored as 0 and notificationFlag false as 1.
		Assert.Equal(0, Stored(SaveData.tbl_data_int_index.muteFlag));
		Assert.Equal(1, Stored(SaveData.tbl_data_int_index.notificationFlag));

		Play.Restart(folder);
		Assert.True(SaveData.instance.data.muteFlag);
		Assert.False(SaveData.instance.data.notificationFlag);
	}

	[Fact]
	public void ChanceMaxBelowFiveIsRaisedAndStagesLoadPerMode()
	{
		string folder = Play.NewFolder();
		Play.Restart(folder);
		ORMAccess orm = SaveData.instance.oRMAccess;
		orm.UpdateDataInt((int)SaveData.tbl_data_int_index.chanceMax, 2);
		orm.UpdateStage(0, 2, 1);
		orm.UpdateStage(0, 1, 3);
		orm.UpdateStage(1, 1, 2);
		Play.Restart(folder);
		// The stored 2 is raised to 5 on load.
		Assert.Equal(5, SaveData.instance.data.chanceMax);
		// Mode 0 stars come back in stage order (stage 1, then 2) though written in reverse; mode
		// 1 fills difficult.
		Assert.Equal(new[] { 3, 1 }, SaveData.instance.data.stageStars);
		Assert.Equal(new[] { 2 }, SaveData.instance.stageStarsData.difficult);
	}
}
