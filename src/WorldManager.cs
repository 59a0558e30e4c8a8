/*
 * Routes stage queries and saves to one of four parallel sets of stage data and star lists, chosen
 * by the static worldMode. Each accessor switches on the mode and reads or writes the matching
 * stage-data class or SaveData list. For a value outside the four modes, accessors return -1,
 * null, "error" or an empty string. The star-count helpers sum the per-stage entries of the
 * SaveData lists. For a matching device id, InitDebugDevice fills every list with one star per
 * stage and sets debugUser.
 */
using UnityEngine;
using System.Collections.Generic;


public class WorldManager : MonoBehaviour
{
	const string debugDeviceId1 = "000000000000001";
	const string debugDeviceId2 = "000000000000002";
	const string debugDeviceId3 = "000000000000001";
	const string debugDeviceId4 = "000000000000001";
	const string debugDeviceId5 = "000000000000001";

	/// <summary>
	/// Shared by every method below and read at call time, so it must be set before any accessor is
	/// used.
	/// </summary>
	public static Mode worldMode;
	/// <summary>
	/// Set by InitDebugDevice in this class.
	/// </summary>
	public static bool debugUser = false;

	/// <summary>
	/// The slot number passed to StageSave for each mode equals its position here: Normal 0,
	/// Difficult 1, Wednesday 2, Event1 3.
	/// </summary>
	public enum Mode
	{
		Normal,
		Difficult,
		Wednesday,
		Event1
	}

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Adds every entry of the current mode's star list, so a list of 3, 2 and 0 yields 5, and an
	/// empty list yields 0.
	/// </summary>
	public static int getStageStarsNum()
	{
		int result = 0;

		switch(worldMode)
		{
			case Mode.Normal:
				for (int i = 0; i < SaveData.instance.data.stageStars.Count; ++i)
				{
					result += SaveData.instance.data.stageStars[i];
				}
				break;
			case Mode.Difficult:
				for (int i = 0; i < SaveData.instance.stageStarsData.difficult.Count; ++i)
				{
					result += SaveData.instance.stageStarsData.difficult[i];
				}
				break;
			case Mode.Wednesday:
				for (int i = 0; i < SaveData.instance.stageStarsData.wednesday.Count; ++i)
				{
					result += SaveData.instance.stageStarsData.wednesday[i];
				}
				break;
			case Mode.Event1:
				for (int i = 0; i < SaveData.instance.stageStarsData.eventStage1.Count; ++i)
				{
					result += SaveData.instance.stageStarsData.eventStage1[i];
				}
				break;
			default:
				// Reached only for a value outside the four modes, such as an out-of-range cast.
				result = -1;
				break;
		}

		return result;
	}

	/// <summary>
	/// Sums all four lists, whatever worldMode is.
	/// </summary>
	public static int getStageStarsNumAll()
	{
		int result = 0;

		for (int i = 0; i < SaveData.instance.data.stageStars.Count; ++i)
		{
			result += SaveData.instance.data.stageStars[i];
		}

		for (int i = 0; i < SaveData.instance.stageStarsData.difficult.Count; ++i)
		{
			result += SaveData.instance.stageStarsData.difficult[i];
		}

		for (int i = 0; i < SaveData.instance.stageStarsData.wednesday.Count; ++i)
		{
			result += SaveData.instance.stageStarsData.wednesday[i];
		}

		for (int i = 0; i < SaveData.instance.stageStarsData.eventStage1.Count; ++i)
		{
			result += SaveData.instance.stageStarsData.eventStage1[i];
		}

		return result;
	}

	/// <summary>
	/// Replaces the current mode's star list with starDataTemp, then saves it through StageSave
	/// with that mode's slot. Returns false only when worldMode is none of the four. Clear runs on
	/// the stored list before it is replaced, so starDataTemp must not be that same list object.
	/// </summary>
	public static bool SaveStarData( List<int> starDataTemp, int stageNumber, int starTotal )
	{
		switch( WorldManager.worldMode ) {
		case WorldManager.Mode.Normal:
			SaveData.instance.data.stageStars.Clear();
			SaveData.instance.data.stageStars = starDataTemp;
			SaveData.instance.StageSave( 0, stageNumber, starTotal);
			return true;

		case WorldManager.Mode.Difficult:
			SaveData.instance.stageStarsData.difficult.Clear();
			SaveData.instance.stageStarsData.difficult = starDataTemp;
			SaveData.instance.StageSave( 1, stageNumber, starTotal);
			return true;

		case WorldManager.Mode.Wednesday:
			SaveData.instance.stageStarsData.wednesday.Clear();
			SaveData.instance.stageStarsData.wednesday = starDataTemp;
			SaveData.instance.StageSave( 2, stageNumber, starTotal);
			return true;

		case WorldManager.Mode.Event1:
			SaveData.instance.stageStarsData.eventStage1.Clear();
			SaveData.instance.stageStarsData.eventStage1 = starDataTemp;
			SaveData.instance.StageSave( 3, stageNumber, starTotal);
			// Runs after the replacement, so the total passed on already counts starDataTemp.
			EventWindow.SaveUserEventData(WorldManager.getStageStarsNum());
			return true;
		}

		return false;
	}

	/// <summary>
	/// The get and set pairs below read or write the world or stage number of the class chosen by
	/// worldMode; setters ignore an unknown mode, and getters return -1 for it.
	/// </summary>
	public static int GetWorldNumber()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return StageData.worldNumber;

		case WorldManager.Mode.Difficult:
			return DifficultStageData.worldNumber;

		case WorldManager.Mode.Wednesday:
			return WednesdayEventStageData.worldNumber;

		case WorldManager.Mode.Event1:
			return Event1StageData.worldNumber;
		}

		return -1;
	}

	public static void SetWorldNumber( int worldNumber )
	{
		switch(WorldManager.worldMode)
		{
			case WorldManager.Mode.Normal:
				StageData.worldNumber = worldNumber;
			break;

			case WorldManager.Mode.Difficult:
				DifficultStageData.worldNumber = worldNumber;
			break;

			case WorldManager.Mode.Wednesday:
				WednesdayEventStageData.worldNumber = worldNumber;
			break;

			case WorldManager.Mode.Event1:
				Event1StageData.worldNumber = worldNumber;
				break;
		}
	}

	public static int GetStageNumber()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return StageData.stageNumber;

		case WorldManager.Mode.Difficult:
			return DifficultStageData.stageNumber;

		case WorldManager.Mode.Wednesday:
			return WednesdayEventStageData.stageNumber;

		case WorldManager.Mode.Event1:
			return Event1StageData.stageNumber;
		}

		return -1;
	}

	/// <summary>
	/// Adds a per-mode offset so stage ids from different modes fall in separate ranges; Difficult
	/// stage 12 gives 2012, and Event1 stage 3 gives 10003. The ranges stay apart only while Normal
	/// stays below 2000, Difficult below 3000 and Wednesday below 5000.
	/// </summary>
	public static int GetStageNumberAsServer()
	{
		switch (WorldManager.worldMode)
		{
			case WorldManager.Mode.Normal:
				return StageData.stageNumber;

			case WorldManager.Mode.Difficult:
				return DifficultStageData.stageNumber + 2000;

			case WorldManager.Mode.Wednesday:
				return WednesdayEventStageData.stageNumber + 5000;

			case WorldManager.Mode.Event1:
				return Event1StageData.stageNumber + 10000;
		}

		return -1;
	}

	/// <summary>
	/// Returns null for a mode outside the four, where the int accessors return -1.
	/// </summary>
	public static string[] GetStageData()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return StageData.data;

		case WorldManager.Mode.Difficult:
			return DifficultStageData.data;

		case WorldManager.Mode.Wednesday:
			return WednesdayEventStageData.data;

		case WorldManager.Mode.Event1:
			return Event1StageData.data;
		}

		return null;
	}

	public static void SetStageNumber( int stageNumber )
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			StageData.stageNumber = stageNumber;
			break;

		case WorldManager.Mode.Difficult:
			DifficultStageData.stageNumber = stageNumber;
			break;

		case WorldManager.Mode.Wednesday:
			WednesdayEventStageData.stageNumber = stageNumber;
			break;

		case WorldManager.Mode.Event1:
			Event1StageData.stageNumber = stageNumber;
			break;
		}
	}

	public static List<int> GetStageStars()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return SaveData.instance.data.stageStars;

		case WorldManager.Mode.Difficult:
			return SaveData.instance.stageStarsData.difficult;

		case WorldManager.Mode.Wednesday:
			return SaveData.instance.stageStarsData.wednesday;

		case WorldManager.Mode.Event1:
			return SaveData.instance.stageStarsData.eventStage1;
		}

		return null;
	}

	public static int GetStageStarsCount()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return SaveData.instance.data.stageStars.Count;

		case WorldManager.Mode.Difficult:
			return SaveData.instance.stageStarsData.difficult.Count;

		case WorldManager.Mode.Wednesday:
			return SaveData.instance.stageStarsData.wednesday.Count;

		case WorldManager.Mode.Event1:
			return SaveData.instance.stageStarsData.eventStage1.Count;
		}

		return -1;
	}

	/// <summary>
	/// Returns only the name prefix, or "error" for an unknown mode.
	/// </summary>
	public static string GetStageName()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return "Stage_";

		case WorldManager.Mode.Difficult:
			return "DifficultStage_";

		case WorldManager.Mode.Wednesday:
			return "WednesdayEventStage_";

		case WorldManager.Mode.Event1:
			return "Event1Stage_";
		}

		return "error";
	}

	public static int GetStageTotal()
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return StageData.stageTotal;

		case WorldManager.Mode.Difficult:
			return DifficultStageData.stageTotal;

		case WorldManager.Mode.Wednesday:
			return WednesdayEventStageData.stageTotal;

		case WorldManager.Mode.Event1:
			return Event1StageData.stageTotal;
		}

		return -1;
	}

	/// <summary>
	/// stageNumber is 1-based while Get takes a 0-based row, so stage 1 reads row 0. int.Parse
	/// throws a FormatException if the stored field is not an integer.
	/// </summary>
	public static int GetRestTouchTotal(int stageNumber)
	{
		switch( WorldManager.worldMode )
		{
		case WorldManager.Mode.Normal:
			return int.Parse( StageData.Get( stageNumber - 1, StageData.DataOffset.TouchTotal ) );

		case WorldManager.Mode.Difficult:
			return int.Parse( DifficultStageData.Get( stageNumber - 1, DifficultStageData.DataOffset.TouchTotal ) );

		case WorldManager.Mode.Wednesday:
			return int.Parse( WednesdayEventStageData.Get( stageNumber - 1, WednesdayEventStageData.DataOffset.TouchTotal ) );

		case WorldManager.Mode.Event1:
			return int.Parse(Event1StageData.Get( stageNumber - 1, Event1StageData.DataOffset.TouchTotal));
		}

		return -1;
	}

	/// <summary>
	/// Wednesday and Event1 share one background.
	/// </summary>
	public static string GetBackgroundSpriteName()
	{
		switch (WorldManager.worldMode)
		{
			case WorldManager.Mode.Normal:
				return "bg_3";

			case WorldManager.Mode.Difficult:
				return "bg_7";

			case WorldManager.Mode.Wednesday:
				return "bg_8";

			case WorldManager.Mode.Event1:
				return "bg_8";
		}

		return string.Empty;
	}

	/// <summary>
	/// Points each mode's stageNumber at the last entry of its star list: five entries give 4, and
	/// an empty list gives -1. Reads SaveData directly, ignoring worldMode.
	/// </summary>
	public static void SetStageSelect()
	{
		StageData.stageNumber = SaveData.instance.data.stageStars.Count - 1;
		DifficultStageData.stageNumber = SaveData.instance.stageStarsData.difficult.Count - 1;
		WednesdayEventStageData.stageNumber = SaveData.instance.stageStarsData.wednesday.Count - 1;
        Event1StageData.stageNumber = SaveData.instance.stageStarsData.eventStage1.Count - 1;
    }

	/// <summary>
	/// Expects Global.deviceId and SaveData.instance to be set. On a match, rebuilds each star list
	/// with stageTotal entries of 1; a total of 30 gives 30 ones and a star sum of 30 for that
	/// mode. No StageSave call is made here.
	/// </summary>
	public static void InitDebugDevice()
	{
		if (Global.deviceId == debugDeviceId1 ||
			Global.deviceId == debugDeviceId2 ||
			Global.deviceId == debugDeviceId3 ||
			Global.deviceId == debugDeviceId4 ||
			Global.deviceId == debugDeviceId5 )
		{
			debugUser = true;

			// 全ステージクリアデータ入力
			SaveData.instance.data.stageStars.Clear();
			SaveData.instance.data.stageStars = new List<int>();
			for (int i = 1; i <= StageData.stageTotal; ++i)
			{
				SaveData.instance.data.stageStars.Add(1);
			}

			SaveData.instance.stageStarsData.difficult.Clear();
			SaveData.instance.stageStarsData.difficult = new List<int>();
			for (int i = 1; i <= DifficultStageData.stageTotal; ++i)
			{
				SaveData.instance.stageStarsData.difficult.Add(1);
			}

			SaveData.instance.stageStarsData.wednesday.Clear();
			SaveData.instance.stageStarsData.wednesday = new List<int>();
			for (int i = 1; i <= WednesdayEventStageData.stageTotal; ++i)
			{
				SaveData.instance.stageStarsData.wednesday.Add(1);
			}

			SaveData.instance.stageStarsData.eventStage1.Clear();
			SaveData.instance.stageStarsData.eventStage1 = new List<int>();
			for (int i = 1; i <= Event1StageData.stageTotal; ++i)
			{
				SaveData.instance.stageStarsData.eventStage1.Add(1);
			}
		}
		else
		{
			// Cleared on a non-matching id, so a later call with another id resets the flag.
			debugUser = false;
		}
	}
}
