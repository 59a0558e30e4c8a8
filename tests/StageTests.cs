/*
 * Drives single stages through Play.Stage and checks the BubbleManager grid and queue, the
 * StageModeManager's shot count, score, stars and windows, and the saved data. Aiming, firing,
 * popping, item use, continues and tutorials are exercised by touching screen coordinates and
 * advancing simulated time. Both managers are looked up again on each access, so a stage reloaded
 * mid-test is followed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
	static BubbleManager Bubbles { get { return Object.FindObjectOfType<BubbleManager>(); } }
	static StageModeManager Stage { get { return Object.FindObjectOfType<StageModeManager>(); } }

	[Fact]
	public void J11_HeldTouchShowsGuideAndTurnsBow()
	{
		Session session = Play.Stage(1);
		session.Do("touch 420 700");
		// Holding a touch lays out the guide: 5 to 24 guide bubbles and an aim of 81 degrees. The
		// bow sits at 351, the aim turned back by 90 degrees (81 − 90 = −9, reported by Unity as
		// 351).
		Assert.InRange(Bubbles.rayBubbles.Count(b => b.gameObject.activeSelf), 5, 24);
		Assert.Equal(81, Mathf.RoundToInt(Bubbles.angleArchery * Mathf.Rad2Deg));
		Assert.Equal(351, Mathf.RoundToInt(Play.Find<Transform>("UI Root/BubbleManager/Archery/Bow").eulerAngles.z));
	}

	[Fact]
	public void J11_GuideBouncesOffTheWallWithReflection()
	{
		// The reflection item flag is set before the stage loads so the guide draws its bounce.
		BubbleManager.SetItemUseFlag((int)BubbleManager.Item.Reflection, true);
		Session session = Play.Stage(1);
		System.Func<float[]> guideXs = () => Bubbles.rayBubbles.Where(b => b.gameObject.activeSelf).Select(b => b.transform.localPosition.x).ToArray();
		session.Do("touch 630 500");
		float[] xs = guideXs();
		// With a touch near the right edge, the guide's x rises past 280 and the last guide bubble
		// ends more than 50 left of the peak, so it has turned back off the wall.
		Assert.True(xs.Max() > 280f);
		Assert.True(xs.Last() < xs.Max() - 50f);
		// Aimed at the wall above the height where the guide reflects: no guide bubble is left from the last aim.
		session.Do("move 639 850");
		xs = guideXs();
		// Sorted order means x only grows, so no bounce is drawn.
		Assert.Equal(xs.OrderBy(x => x), xs);
	}

	[Fact]
	public void J12_ReleaseFiresLandsAndCountsTheShot()
	{
		Session session = Play.Stage(5);
		// The colour queued second is kept to check that it moves up once the shot lands.
		int nextNext = Bubbles.nextNextBubble.bubbleColor;
		session.Shoot(320, 700, 0.1f);
		Assert.Equal(Bubble.Status.Shot, Bubbles.nextBubble.status);
		Host.Run(1f);
		Assert.True(Bubbles.bubbles[1, 5].gameObject.activeSelf);
		// The counter reads 0 after this shot, and the queued bubble comes up waiting to be fired.
		Assert.Equal("0", Stage.restTouchLabel.text);
		Assert.Equal(nextNext, Bubbles.nextBubble.bubbleColor);
		Assert.Equal(Bubble.Status.Wait, Bubbles.nextBubble.status);
	}

	[Fact]
	public void J12_AShotBouncesOffAWallAndStillLands()
	{
		Session session = Play.Stage(6);
		int before = Bubbles.bubbles.Cast<Bubble>().Count(b => b.gameObject.activeSelf);
		session.Do("touch 630 420");
		session.Do("release 630 420");
		bool bounced = false;
		// Steps one frame at a time while the bubble flies, for at most 120 frames. The shot is
		// aimed right, so a negative horizontal move means it has come off the wall.
		for (int i = 0; i < 120 && Bubbles.nextBubble.status == Bubble.Status.Shot; i++)
		{
			Host.Frame();
			bounced |= Bubbles.nextBubble.posMoveX < 0f;
		}
		Host.Run(1f);
		Assert.True(bounced);
		Assert.Equal(Bubble.Status.Wait, Bubbles.nextBubble.status);
		// One shot was spent: the stage data's shot total equals what is left plus one.
		Assert.Equal(StageData.Get(5, StageData.DataOffset.TouchTotal), (Stage.restTouch + 1).ToString());
		Assert.NotEqual(before, Bubbles.bubbles.Cast<Bubble>().Count(b => b.gameObject.activeSelf));
	}

	[Fact]
	public void J12_AShotUnderTheLowestRowEndsTheGame()
	{
		Session session = Play.Stage(6);
		// For colours 0 to 2, (c + 1) % 3 always differs from c, and for any larger c it is below
		// c. The filled column therefore never matches the shot and cannot pop.
		int colour = (Bubbles.nextBubble.bubbleColor + 1) % 3;
		// Filling column 5 down to the last row leaves the shot nowhere to land but beneath it.
		for (int y = 0; y < Bubbles.bubbleTotalY; y++)
		{
			Bubbles.bubbles[y, 5].ChangeBubbleColor(colour);
			Bubbles.bubbles[y, 5].gameObject.SetActive(true);
		}
		session.Shoot(320, 700);
		Assert.True(Bubbles.ballUnderMaxFlag);
		Assert.Same(Stage.gameOverLogo, Stage.resultWindow.resultLogo);
		Assert.True(Stage.resultWindow.gameObject.activeSelf);
	}

	[Fact]
	public void J13_ThreeOfAColourPopAndCutBubblesFall()
	{
		Session session = Play.Stage(1);
		session.Shoot(320, 700);
		Assert.False(Bubbles.bubbles[0, 5].gameObject.activeSelf);
		Assert.False(Bubbles.bubbles[1, 4].gameObject.activeSelf);
		// Written as five times ten plus thirty, 80 in all, which the label must match.
		Assert.Equal(5 * 10 + 30, Stage.score.currentValue);
		Assert.Equal("80", Stage.score.numberLabel.text);
	}

	[Fact]
	public void J13_StonesCrackBesideAPopOfTheirColour()
	{
		Session session = Play.Stage(3);
		session.Shoot(320, 700);
		// Both neighbouring stones lose one life: the one at column 6 switches sprite, and the one
		// at column 3 stays on the board.
		Assert.Equal(1, Bubbles.bubbles[0, 6].stoneLife);
		Assert.Equal("block_9_2", Bubbles.bubbles[0, 6].sprite.spriteName);
		Assert.Equal(1, Bubbles.bubbles[0, 3].stoneLife);
		Assert.True(Bubbles.bubbles[0, 3].gameObject.activeSelf);
	}

	[Fact]
	public void J14_SwapButtonSwapsTheNextTwo()
	{
		Session session = Play.Stage(2);
		// Setting the second bubble's colour makes the swap visible in both slots.
		Bubbles.nextNextBubble.ChangeBubbleColor(1);
		int next = Bubbles.nextBubble.bubbleColor;
		session.Tap("SwapButton");
		Assert.Equal(1, Bubbles.nextBubble.bubbleColor);
		Assert.Equal(next, Bubbles.nextNextBubble.bubbleColor);
	}

	[Fact]
	public void J15_ClearingEveryDiamondGivesStarsAndSavesThem()
	{
		Session session = Play.Stage(1);
		session.Shoot(320, 700, 5f);
		// Holding the shot five seconds clears stage 1 with full stars. The stars are saved both
		// in memory and in the stage table, and the stage number already points at stage 2.
		Assert.Equal(3, Stage.starTotal);
		Assert.True(Stage.resultWindow.gameObject.activeSelf);
		Assert.Equal(3, Stage.resultWindow.transform.Find("Panel").Cast<Transform>().Count(t => t.name.StartsWith("star_") && t.gameObject.activeSelf));
		Assert.Equal(new[] { 3 }, SaveData.instance.data.stageStars);
		Assert.Equal(3, SaveData.instance.oRMAccess.GetStageList(0).Single().Stage_Data);
		Assert.Equal(2, StageData.stageNumber);
	}

	[Theory]
	[InlineData(9, 3)]
	[InlineData(8, 2)]
	[InlineData(6, 2)]
	[InlineData(5, 1)]
	public void StarsFollowTheShotsLeftAfterTheClearingShot(int shots, int stars)
	{
		Session session = Play.Stage(1);
		// The clearing shot spends one of the shots set here, so 8 left gives 3 stars, 7 and 5
		// give 2, and 4 gives 1.
		Stage.restTouch = shots;
		session.Shoot(320, 700);
		Assert.Equal(stars, Stage.starTotal);
	}

	[Fact]
	public void J16_OutOfShotsContinueWithATicketAddsEight()
	{
		Session session = Play.Stage(5);
		// One continue ticket is held. When the shots run out, the continue window opens, and its
		// countdown is still between 1 and 8 after two seconds.
		SaveData.instance.data.continuePoint = 1;
		session.Shoot(320, 700);
		Assert.True(Stage.continueWindow.openFlag);
		Host.Run(2f);
		Assert.InRange(int.Parse(Play.Find<UILabel>("UI Root/ContinueWindow/Contents/CountDown/Seconds").text), 1, 8);
		// Using the ticket adds eight shots to the zero left, consumes the ticket and resumes the
		// stage.
		session.Tap("ContinueYesButton");
		Assert.Equal(8, Stage.restTouch);
		Assert.Equal(0, SaveData.instance.data.continuePoint);
		Assert.False(Stage.continueWindow.openFlag);
		Assert.False(Bubbles.stopFlag);
	}

	[Fact]
	public void J16_WithoutTicketTheStoreAnswersUnpaidAndNoEndsTheGame()
	{
		Session session = Play.Stage(5);
		session.Shoot(320, 700);
		// Without a ticket, Yes goes to the store; the logged unpaid purchase gives no ticket, and
		// No then ends the game with zero stars.
		session.Tap("ContinueYesButton");
		Assert.Contains(session.log, l => l.Contains("purchase of continueticket not paid"));
		Assert.Equal(0, SaveData.instance.data.continuePoint);
		session.Tap("ContinueNoButton");
		Host.Run(1.5f);
		Assert.True(Stage.resultWindow.gameObject.activeSelf);
		Assert.Same(Stage.gameOverLogo, Stage.resultWindow.resultLogo);
		Assert.Equal(0, Stage.starTotal);
	}

	[Fact]
	public void J16_CountdownRunningOutEndsTheGame()
	{
		Session session = Play.Stage(5);
		session.Shoot(320, 700);
		// Twelve seconds without an answer outlast the countdown.
		Host.Run(12f);
		Assert.True(Stage.resultWindow.gameObject.activeSelf);
		Assert.Same(Stage.gameOverLogo, Stage.resultWindow.resultLogo);
	}

	[Fact]
	public void J17_PlusEightStarBubbleGearAndShop()
	{
		Session session = Play.Stage(1);
		SaveData.instance.data.continuePoint = 1;
		// The plus button opens the same continue window. Stage 1 starts with 20 shots, so the
		// ticket makes 28.
		session.Tap("BubblePlusButton");
		Assert.True(Stage.continueWindow.openFlag);
		session.Tap("ContinueYesButton");
		Assert.Equal(28, Stage.restTouch);

		SaveData.instance.data.starBubblePoint = 1;
		// Using an owned star bubble gives the next bubble its sprite and spends the item.
		session.Tap("StarBubbleButton", "UseStarBubbleButton");
		Assert.True(Bubbles.starBubbleFlag);
		Assert.Equal("block_26_1", Bubbles.nextBubble.sprite.spriteName);
		Assert.Equal(0, SaveData.instance.data.starBubblePoint);

		// The gear pauses and Resume unpauses; the shop window also stops the board and shows the
		// current lives.
		session.Tap("GearButton");
		Assert.True(Bubbles.stopGearFlag);
		session.Tap("ResumeButton");
		Assert.False(Bubbles.stopGearFlag);

		session.Tap("ShopButton");
		Assert.True(Stage.shopWindow.openFlag);
		Assert.Equal("x" + SaveData.instance.data.chancePoint, Play.Find<UILabel>("UI Root/ShopWindow/Contents/ShopLife").text);
		Assert.True(Bubbles.stopFlag);
	}

	[Fact]
	public void J17_StarBubbleWithoutAnyOpensTheDiamondWindowThatBuysThree()
	{
		Session session = Play.Stage(1);
		SaveData.instance.data.diamondPoint = 2;
		// With no star bubbles, Use opens the diamond window and leaves the flag off; confirming
		// buys three.
		session.Tap("StarBubbleButton", "UseStarBubbleButton");
		Assert.True(Play.Find<MessageWindow>("UI Root/BuyDiamondWindow").openFlag);
		Assert.False(Bubbles.starBubbleFlag);
		session.Tap("BuyDiamondOkButton");
		Assert.Equal(3, SaveData.instance.data.starBubblePoint);
	}

	[Fact]
	public void J17_ABreakBubbleBreaksTheBlockItHitsAndWhatHungFromItFalls()
	{
		Session session = Play.Stage(4);
		// The first shot leaves [2,4] on the board. The star bubble then removes [1,4], [2,4] goes
		// with it, four bubbles remain and 10 + 30 points are added.
		session.Shoot(260, 796);
		Assert.True(Bubbles.bubbles[2, 4].gameObject.activeSelf);
		int score = Stage.score.currentValue;
		SaveData.instance.data.starBubblePoint = 1;
		session.Tap("StarBubbleButton", "UseStarBubbleButton");
		session.Shoot(295, 796);
		Assert.False(Bubbles.bubbles[1, 4].gameObject.activeSelf);
		Assert.False(Bubbles.bubbles[2, 4].gameObject.activeSelf);
		Assert.Equal(4, Bubbles.bubbles.Cast<Bubble>().Count(b => b.gameObject.activeSelf));
		Assert.Equal(score + 10 + 30, Stage.score.currentValue);
		Assert.False(Bubbles.starBubbleFlag);
		// Once the star bubble is spent, a bubble swapped in shows its plain sprite.
		Bubbles.nextNextBubble.ChangeBubbleColor(1);
		session.Tap("SwapButton");
		Assert.Equal(1, Bubbles.nextBubble.bubbleColor);
		Assert.Equal("block_2_1", Bubbles.nextBubble.sprite.spriteName);
	}

	[Fact]
	public void J19_TutorialOnStagesOneAndTwo()
	{
		// Stages 1 and 2 show tutorials, and the second closes once Swap is tapped; stage 6 shows
		// none.
		Play.Stage(1);
		Assert.Equal("Let's connect 3 or more bubbles.", Play.Find<MessageWindow>("UI Root/TutorialWindow").text);
		Session session = Play.Stage(2);
		MessageWindow window = Play.Find<MessageWindow>("UI Root/TutorialWindow");
		Assert.True(window.openFlag);
		session.Tap("SwapButton");
		Assert.False(window.openFlag);
		Play.Stage(6);
		Assert.False(Play.Find<MessageWindow>("UI Root/TutorialWindow").openFlag);
	}

	[Fact]
	public void J18_EndlessChainsStagesAndKeepsTheTotal()
	{
		// The second argument starts endless mode. The clear adds 80 to the running total, and
		// retry loads Endless on stage 2 with the score carried over.
		Session session = Play.Stage(1, true);
		SaveData.instance.data.chancePoint = 5;
		session.Shoot(320, 700, 3f);
		Assert.Equal(80, Score.currentValueTotal);
		Assert.Equal(2, StageData.stageNumber);
		session.Tap("RetryButton");
		Assert.Equal("Endless", Application.loadedLevelName);
		Assert.Equal(80, Stage.score.currentValue);
		Assert.Equal("2", Stage.stageNumberText.text);
	}
}
