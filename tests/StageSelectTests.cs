/*
 * Exercises the stage select scene end to end. Each test starts a session through Play, drives it
 * with taps, shots and simulated time through Session and Host, and checks the scene's
 * StageSelectManager, the static StageData and WorldManager state, and the live SaveData. The
 * assertions read the arguments given to Play.StageSelect as star counts for stages already
 * cleared, in order. Tests write to SaveData.instance.data directly before acting, so an
 * expectation can depend on a value set a few lines above it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageSelectTests
{
	/// <summary>
	/// Looked up again on every access rather than cached, so after a scene load the tests reach
	/// the manager of the newly loaded scene.
	/// </summary>
	static StageSelectManager Select { get { return UnityEngine.Object.FindObjectOfType<StageSelectManager>(); } }

	/// <summary>
	/// Resolves an item button inside the ready window's drag panel; a wrong path makes Find return
	/// null and the .gameObject access throw.
	/// </summary>
	static GameObject Item(string path)
	{
		return Select.readyWindow.transform.Find("Panel/DragPanel/" + path).gameObject;
	}

	/// <summary>
	/// Picks the one screen line for a map icon. The trailing space stops a name from matching a
	/// longer one that starts the same way, and Single fails if no line or several lines match.
	/// </summary>
	static string Icon(string name)
	{
		return Session.Screen(null).Single(l => l.StartsWith("UI Root/Map/" + name + " "));
	}

	[Fact]
	public void J7_IconsShowLocksClearsAndStarsFromTheSave()
	{
		// Stages 1 and 2 are cleared with 3 and 2 stars, so stage 3 is the first open icon and
		// stage 4 stays locked.
		Session session = Play.StageSelect(3, 2);
		Assert.Equal("UI Root/Map/001 stage cleared, 3 stars", Icon("001"));
		Assert.Equal("UI Root/Map/002 stage cleared, 2 stars", Icon("002"));
		Assert.Equal("UI Root/Map/003 stage open", Icon("003"));
		Assert.Equal("UI Root/Map/004 stage locked", Icon("004"));
		// The star counter is the sum of the saved stars: 3 + 2 = 5. With fewer than a hundred
		// clears the first world shows 100 icons, the next-world button is hidden and the
		// difficult world cannot be tapped.
		Assert.Equal("5", Select.stageStarNum.text);
		Assert.Equal(100, Select.stageIconsAll.Count);
		Assert.False(Select.nextWorldButton.activeSelf);
		Assert.False(Select.difficultWorldButton.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void J7_NextWorldAndTheDifficultWorldAfterAHundred()
	{
		// A hundred one-star clears unlock the second world, which shows 20 icons starting at 101,
		// and make the difficult world tappable.
		Session session = Play.StageSelect(Enumerable.Repeat(1, 100).ToArray());
		Assert.Equal(20, Select.stageIconsAll.Count);
		Assert.Equal("UI Root/Map/101 stage open", Icon("101"));
		Assert.False(Select.nextWorldButton.activeSelf);
		Assert.True(Select.difficultWorldButton.GetComponent<BoxCollider>().enabled);
		// Going back shows the first world with its previous button hidden; going forward again
		// shows 120 still locked, since only 101 is open.
		session.Tap("PrevWorldButton");
		Assert.Equal("UI Root/Map/001 stage cleared, 1 stars", Icon("001"));
		Assert.False(Select.prevWorldButton.activeSelf);
		session.Tap("NextWorldButton");
		Assert.Equal("UI Root/Map/120 stage locked", Icon("120"));
		// Switching to difficult mode loads every difficult stage, swaps the background and hides
		// the back button.
		session.Tap("DifficultWorldButton");
		Assert.Equal(WorldManager.Mode.Difficult, WorldManager.worldMode);
		Assert.Equal(DifficultStageData.stageTotal, Select.stageIconsAll.Count);
		Assert.Equal("bg_7", Select.background.spriteName);
		Assert.False(Select.backButton.gameObject.activeSelf);
	}

	[Fact]
	public void J5_LivesTimerCountsDownAndAddsALife()
	{
		// With five lives the timer rests at 30:00. Dropping to three starts the countdown, and
		// ten simulated seconds give 29:50 or 29:49 depending on how frames round.
		Session session = Play.StageSelect();
		Assert.Equal("x5", Select.restLifeText.text);
		Assert.Equal("30:00", Select.timerLabel.text);
		SaveData.instance.data.chancePoint = 3;
		Host.Run(10f);
		Assert.Matches("^29:(49|50)$", Select.timerLabel.text);
		// Forcing one second left makes the timer expire within the 1.5 seconds run: a life is
		// added (3 to 4) and the countdown starts again from thirty minutes.
		SaveData.instance.data.addChanceTimer = 1f;
		Host.Run(1.5f);
		Assert.Equal("x4", Select.restLifeText.text);
		Assert.Equal("29:59", Select.timerLabel.text);
	}

	[Fact]
	public void J5_TimeAwayCountsTowardsLivesUpToTheMaximum()
	{
		// Both restarts use the same folder, so the next start reads the logout time written in
		// between from the stored tables.
		string folder = Play.NewFolder();
		Play.Restart(folder);
		SaveData.instance.data.chancePoint = 1;
		SaveData.instance.data.addChanceTimer = 600f;
		SaveData.instance.Save();
		long away = DateTime.Now.AddMinutes(-45).Ticks;
		SaveData.instance.oRMAccess.UpdateDataStr((int)SaveData.tbl_data_str_index.logoutTime, away.ToString());
		Play.Restart(folder);
		// Worked through: the 10 minutes left on the timer give the second life and the next 30
		// give the third. The last 5 minutes leave about 25 of the next 30, hence the 24 to 25
		// minute range.
		Assert.Equal(3, SaveData.instance.data.chancePoint);
		Assert.InRange(SaveData.instance.data.addChanceTimer, 24 * 60f, 25 * 60f);

		// A whole day away would add far more lives than needed, but the count stops at the
		// maximum of five.
		SaveData.instance.oRMAccess.UpdateDataStr((int)SaveData.tbl_data_str_index.logoutTime, DateTime.Now.AddDays(-1).Ticks.ToString());
		SaveData.instance.oRMAccess.UpdateDataInt((int)SaveData.tbl_data_int_index.chancePoint, 1);
		Play.Restart(folder);
		Assert.Equal(5, SaveData.instance.data.chancePoint);
	}

	[Fact]
	public void J8_IconOpensReadyWindowAndPlaySpendsALife()
	{
		// One stage is cleared; tapping icon 002 selects stage 2 and opens the ready window.
		Session session = Play.StageSelect(3);
		session.Tap("002");
		Assert.True(Select.readyWindow.openFlag);
		Assert.Equal(2, StageData.stageNumber);
		// Play loads the Stage scene for stage 2 and spends one of the five lives.
		session.Tap("PlayButton");
		Host.Run(1f);
		Assert.Equal("Stage", Application.loadedLevelName);
		Assert.Equal(4, SaveData.instance.data.chancePoint);
		Assert.Equal("2", UnityEngine.Object.FindObjectOfType<StageModeManager>().stageNumberText.text);
	}

	[Fact]
	public void J8_NoLivesOpensTheBuyWindowAndTheLifeBoughtIsGiven()
	{
		Session session = Play.StageSelect();
		// With no lives, Play stays in stage select and opens the buy window priced at one
		// diamond; confirming spends it and refills lives to five.
		SaveData.instance.data.chancePoint = 0;
		SaveData.instance.data.diamondPoint = 1;
		session.Tap("001", "PlayButton");
		Assert.Equal("StageSelect000", Application.loadedLevelName);
		Assert.True(Play.Find<MessageWindow>("UI Root/BuyDiamondWindow").openFlag);
		Assert.Equal("x1", Play.Find<UILabel>("UI Root/BuyDiamondWindow/Contents/Price").text);
		session.Tap("BuyDiamondOkButton");
		Assert.Equal(5, SaveData.instance.data.chancePoint);
		Assert.Equal(0, SaveData.instance.data.diamondPoint);
		Assert.Equal("x5", Select.restLifeText.text);
	}

	[Fact]
	public void J9_ItemsLockByProgressToggleWhenOwnedAndArePlacedInTheStage()
	{
		// After twelve clears the bomb item is unlocked for stage 13, while same-colour is still
		// locked.
		Session session = Play.StageSelect(Enumerable.Repeat(1, 12).ToArray());
		SaveData.instance.data.bombBubblePoint = 1;
		session.Tap("013");
		Assert.False(Item("BombBubble/Lock").activeSelf);
		Assert.True(Item("SameColorBubble/Lock").activeSelf);
		// A locked item ignores the tap: no use flag is set and no buy window opens.
		session.Tap("SameColorBubble");
		Assert.False(BubbleManager.itemUseFlag[(int)BubbleManager.Item.SameColor]);
		Assert.False(Play.Find<MessageWindow>("UI Root/BuyDiamondWindow").openFlag);

		// AllColorBubble, with none owned, opens the buy window instead of toggling.
		session.Tap("AllColorBubble");
		Assert.True(Play.Find<MessageWindow>("UI Root/BuyDiamondWindow").openFlag);
		session.Tap("BuyDiamondCloseButton");

		// An owned item toggles on and shows its check mark.
		session.Tap("BombBubble");
		Assert.True(BubbleManager.itemUseFlag[(int)BubbleManager.Item.Bomb]);
		Assert.True(Item("BombBubble/Check").activeSelf);
		session.Tap("PlayButton");
		Host.Run(1f);
		// The stage gets exactly one active bubble of colour 15, the owned bomb is used up, and
		// the use flag is cleared for the next stage.
		BubbleManager bubbles = UnityEngine.Object.FindObjectOfType<BubbleManager>();
		Assert.Equal(1, bubbles.bubbles.Cast<Bubble>().Count(b => b.gameObject.activeSelf && b.bubbleColor == 15));
		Assert.Equal(0, SaveData.instance.data.bombBubblePoint);
		Assert.False(BubbleManager.itemUseFlag[(int)BubbleManager.Item.Bomb]);
	}

	[Fact]
	public void J10_FirstClearUnlocksTheNextIconAndGivesTheItemAtStageFive()
	{
		// Stage 4 is the first unplayed stage. Holding the shot five seconds clears it, and here
		// the result's retry button leads back to stage select.
		Session session = Play.StageSelect(1, 1, 1);
		session.Tap("004", "PlayButton");
		Host.Run(1f);
		session.Shoot(320, 700, 5f);
		session.Tap("RetryButton");
		Host.Run(4f);
		Assert.Equal("StageSelect000", Application.loadedLevelName);
		// The first clear of stage 4 opens icon 005, shows the unlock window naming AllColorBubble
		// with one given, and reopens the ready window on stage 5.
		Assert.Equal("UI Root/Map/005 stage open", Icon("005"));
		Assert.True(Select.unlockWindow.openFlag);
		Assert.Equal("AllColorBubble", Select.unlockItemName.text);
		Assert.Equal(1, SaveData.instance.data.allColorBubblePoint);
		Assert.True(Select.readyWindow.openFlag);
		Assert.Equal(5, StageData.stageNumber);
	}

	[Fact]
	public void J15_NextAfterAReplayAndRetryAfterGameOverSpendALife()
	{
		// Clearing an already cleared stage leaves five lives; the result's retry button then
		// moves on to stage 2 and spends a life.
		Session session = Play.StageSelect(1, 1, 1, 1);
		session.Tap("001", "PlayButton");
		Host.Run(1f);
		session.Shoot(320, 700, 5f);
		Assert.Equal(5, SaveData.instance.data.chancePoint);
		session.Tap("RetryButton");
		Assert.Equal("Stage", Application.loadedLevelName);
		Assert.Equal("2", UnityEngine.Object.FindObjectOfType<StageModeManager>().stageNumberText.text);
		Assert.Equal(4, SaveData.instance.data.chancePoint);

		// Stage 5 is loaded directly. Declining the continue gives game over, and retry replays
		// stage 5 for another life (4 to 3).
		StageData.stageNumber = 5;
		Application.LoadLevel("Stage");
		Host.Run(1f);
		session.Shoot(320, 700);
		session.Tap("ContinueNoButton");
		Host.Run(1.5f);
		session.Tap("RetryButton");
		Assert.Equal("5", UnityEngine.Object.FindObjectOfType<StageModeManager>().stageNumberText.text);
		Assert.Equal(3, SaveData.instance.data.chancePoint);
		session.Tap("BackButton");
		Assert.Equal("StageSelect000", Application.loadedLevelName);
	}
}
