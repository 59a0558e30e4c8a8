/*
 * Drives the shop and ad flows: items bought with diamonds, store purchases through
 * GoogleIAB.store, the continue ticket through the billing controller, rewarded ads with their
 * daily limit, an ad for one more shot in a stage, and the more-games link and banner.
 * GoogleIAB.store is a static delegate; tests that make it pay set it back to one returning null
 * in a finally, and a null purchase is treated as unpaid.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static MessageWindow Window(string path) { return Play.Find<MessageWindow>(path); }

	/// <summary>A store that pays, set by the tests alone.</summary>
	static void PayingStore()
	{
		// Every sku is paid at once, with a purchase whose product id is the sku itself.
		GoogleIAB.store = sku => new GooglePurchase { productId = sku, orderId = "GPA.test-" + sku };
	}

	/// <summary>
	/// The item costs two diamonds: with two it is bought, leaving none and adding three bombs;
	/// with one the window stays open and the diamond shop opens as well.
	/// </summary>
	[Theory]
	[InlineData(2, true)]
	[InlineData(1, false)]
	public void J26_DiamondPurchaseTakesThePriceOrOpensTheDiamondShop(int diamonds, bool bought)
	{
		Session session = Play.StageSelect();
		SaveData.instance.data.diamondPoint = diamonds;
		session.Tap("ShopButton", "ShopBombBubbleButton");
		Assert.True(Window("UI Root/BuyDiamondWindow").openFlag);
		Assert.Equal("x2", Play.Find<UILabel>("UI Root/BuyDiamondWindow/Contents/Price").text);
		session.Tap("BuyDiamondOkButton");
		Assert.Equal(bought ? 0 : 1, SaveData.instance.data.diamondPoint);
		Assert.Equal(bought ? 3 : 0, SaveData.instance.data.bombBubblePoint);
		Assert.Equal(!bought, Window("UI Root/BuyDiamondWindow").openFlag);
		Assert.Equal(!bought, Window("UI Root/DiamondShopWindow").openFlag);
		if (bought)
		{
			// The bought bombs are already in the database, not only in memory.
			Assert.Equal(3, SaveData.instance.oRMAccess.GetDataInt().Single(r => r.Id == (int)SaveData.tbl_data_int_index.bombBubblePoint).Data);
		}
	}

	[Fact]
	public void J27_MoneyPurchaseEndsUnpaidAndGivesNothing()
	{
		Session session = Play.StageSelect();
		session.Tap("ShopButton", "ShopDiamondButton", "Diamond2Button");
		Assert.True(Window("UI Root/BuyWindow").openFlag);
		session.Tap("BuyOkButton");
		// The default store returns no purchase, which is logged as not paid and grants nothing.
		Assert.Contains(session.log, l => l.Contains("purchase of diamond2 not paid"));
		Assert.False(Window("UI Root/BuyWindow").openFlag);
		Assert.Equal(0, SaveData.instance.data.diamondPoint);
	}

	/// <summary>
	/// Diamond2 gives 6 diamonds, Diamond6 gives 90, and the life product gives 5 lives and no
	/// diamonds.
	/// </summary>
	[Theory]
	[InlineData("Diamond2Button", 6, 0)]
	[InlineData("Diamond6Button", 90, 0)]
	[InlineData("LifeMoneyButton", 0, 5)]
	public void J27_APaidPurchaseGivesItsProduct(string button, int diamonds, int lives)
	{
		Session session = Play.StageSelect();
		int before = SaveData.instance.data.chancePoint;
		PayingStore();
		try
		{
			session.Tap("ShopButton", "ShopDiamondButton", button, "BuyOkButton");
		}
		finally
		{
			GoogleIAB.store = sku => null;
		}
		Assert.Equal(diamonds, SaveData.instance.data.diamondPoint);
		Assert.Equal(before + lives, SaveData.instance.data.chancePoint);
		// A paid purchase ends with the purchase history request as the last one sent.
		Assert.Equal("history/insertUserPurchase", GameServer.Server.requests.Last().Key);
	}

	[Fact]
	public void J28_ContinueTicketThroughTheBillingControllerUnpaidThenPaid()
	{
		Session session = Play.Stage(5);
		BillingControllerCustom ticket = UnityEngine.Object.FindObjectOfType<BillingControllerCustom>();
		ticket.OnClickExecuteOnCode();
		Host.Run(0.5f);
		Assert.Equal(0, SaveData.instance.data.continuePoint);
		PayingStore();
		try
		{
			ticket.OnClickExecuteOnCode();
			Host.Run(0.5f);
		}
		finally
		{
			GoogleIAB.store = sku => null;
		}
		Assert.Equal(1, SaveData.instance.data.continuePoint);
		// The form key is matched exactly as the request sends it.
		Assert.Equal("continueticket", GameServer.Server.requests.Last(r => r.Key == "history/insertUserPurchase").Value["pruduct_id"]);
	}

	[Theory]
	[InlineData(0, "AppLovin: video shown")]
	[InlineData(35, "Chartboost: video shown")]
	[InlineData(70, "Unity Ads: video shown")]
	public void J29_AnAdFillsTheHeartAndAFullHeartGivesALife(int draw, string network)
	{
		Session session = Play.StageSelect();
		SaveData.instance.data.chancePoint = 2;
		Host.Run(0.5f);
		session.Tap("AdHeartButton");
		// Picks the first seed whose first System.Random draw from 0 to 99 lies in the same ten as
		// draw (30 to 39 for 35) and seeds UnityEngine.Random with it, so the ad network chosen
		// follows that draw.
		int seed = Enumerable.Range(0, 1000).First(s => new System.Random(s).Next(0, 100) / 10 == draw / 10);
		UnityEngine.Random.InitState(seed);
		session.Tap("WatchButton");
		Assert.Contains(network, session.log);
		Host.Run(3f);
		// A full heart raises lives from 2 to 3, empties the heart counter and counts one ad for
		// the day.
		Assert.Equal(3, SaveData.instance.data.chancePoint);
		Assert.Equal(0, SaveData.instance.data.unityAdsHeartNum);
		Assert.Equal(1, SaveData.instance.data.unityAdsDaily);
		Assert.True(Window("UI Root/AdGetWindow").openFlag);
		Assert.False(Window("UI Root/AdHeartWindow").openFlag);
	}

	[Fact]
	public void J29_TheAdButtonHidesWithFullLivesOrFiveAdsADay()
	{
		Session session = Play.StageSelect();
		GameObject button = GameObject.Find("UI Root/Hud").transform.Find("AdHeartButton").gameObject;
		// The button is hidden at full lives, shown once lives drop to 2, and hidden again after
		// five ads in a day.
		Assert.False(button.activeSelf);
		SaveData.instance.data.chancePoint = 2;
		Host.Run(0.1f);
		Assert.True(button.activeSelf);
		SaveData.instance.data.unityAdsDaily = 5;
		Host.Run(0.1f);
		Assert.False(button.activeSelf);
	}

	[Fact]
	public void J30_AnAdInTheStageGivesOneMoreShot()
	{
		Session session = Play.Stage(16);
		StageModeManager stage = UnityEngine.Object.FindObjectOfType<StageModeManager>();
		int shots = stage.restTouch;
		stage.rewardWindow.Open();
		Host.Run(0.5f);
		// A seed whose first draw is 40 or more.
		UnityEngine.Random.InitState(Enumerable.Range(0, 1000).First(s => new System.Random(s).Next(0, 100) >= 40));
		session.Do("tap MovePlusWindow");
		Assert.Equal(shots + 1, stage.restTouch);
		Assert.False(stage.rewardWindow.openFlag);
		// The plus-one label is back at y 50 and hidden once the ad is done.
		Assert.Equal(50f, stage.plusOneLabel.transform.localPosition.y);
		Assert.False(stage.plusOneLabel.activeSelf);
	}

	[Fact]
	public void J31_MoreGamesBannerAndAppLovin()
	{
		Session session = Play.Fresh();
		Assert.Contains("AppLovin: SDK started", session.log);
		session.Tap("LoginBonusCloseButton", "MoreButton");
		Assert.Equal("https://apps.example/more-games", Application.openedUrls.Last());
		BannerManager banner = BannerManager.instance;
		session.Tap("StartButton");
		// The banner survives the scene change as the same instance, and only one exists.
		Assert.Same(banner, BannerManager.instance);
		Assert.True(banner.gameObject.activeInHierarchy);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(BannerManager)));
	}
}
