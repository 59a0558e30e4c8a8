/*
 * Builds the stage scene in code, used by both Stage and Endless, which differ only in the
 * endlessFlag on the StageModeManager. Build creates the manager, the bubble field, the HUD, the
 * shop pieces and every window, and wires each one into the manager's fields and buttons.
 * BuildBubbles configures the BubbleManager with its grid sizes, shooting values and the template
 * bubble, and surrounds the field with walls and a roof. Shop.Windows has to run before
 * Shop.Buyer, because the buyers pick up the diamond window that Windows stores in a static field.
 */
using UnityEngine;

/// <summary>
/// Stage play (and Endless, the same scene with endlessFlag): the 11 x 15 grid between two walls
/// and the roof, the bow with the next bubbles, the score and shots, and the stage's windows.
/// </summary>
public static class StageScene
{
	/// <summary>
	/// The template bubble sits at (GridLeft, GridTop). With a radius of 20 its top reaches 276 +
	/// 20 = 296, which is the underside of the roof (306 - 20 / 2), and its left edge reaches -314,
	/// two units inside the left wall's inner face at -331 + 15 = -316.
	/// </summary>
	public const float GridLeft = -294f, GridTop = 276f, OffsetX = 56f, OffsetY = 48f;

	public static void BuildStage() { Build(false); }
	public static void BuildEndless() { Build(true); }

	static void Build(bool endless)
	{
		Kit.Common();
		GameObject root = Kit.UIRoot();
		StageModeManager stage = Kit.Obj<StageModeManager>("StageModeManager");
		stage.endlessFlag = endless;
		// The analytics page view is added to the manager's own object.
		stage.analyticsPageView = stage.gameObject.AddComponent<ObveZa.Android.Analytics.AnalyticsPageView>();
		GameObject go = stage.gameObject;

		BubbleManager bubbles = BuildBubbles(root);
		stage.bubbleManager = bubbles;

		GameObject hud = Kit.Obj("Hud", root);
		stage.restTouchLabel = Kit.Label("RestTouch", hud);
		stage.stageNumberText = Kit.Label("StageNumber", hud);
		stage.clearBubbleA = Kit.Sprite("DiamondLeft", hud, "block_diamond").gameObject;
		stage.clearBubbleARestLabel = Kit.Label("DiamondRest", stage.clearBubbleA);
		// The diamond counter is created and then hidden, along with its rest label, which is a
		// child of it.
		stage.clearBubbleA.SetActive(false);
		Score score = Kit.Obj<Score>("Score", hud);
		score.numberLabel = Kit.Label("ScoreLabel", score.gameObject);
		score.stageModeManager = stage;
		stage.score = score;
		stage.starGauge1 = Gauge("StarGauge1", hud);
		stage.starGauge2 = Gauge("StarGauge2", hud);
		stage.starGauge3 = Gauge("StarGauge3", hud);
		stage.plusOneLabel = Kit.Label("PlusOne", hud, "+1").gameObject;
		stage.plusOneLabel.SetActive(false);
		stage.backButtons.Add(Kit.Button("BackButton", hud, "back", go, "StageBack"));
		Kit.Button("SwapButton", hud, "swap", bubbles, "SwapNextBubble");
		Kit.Button("BubblePlusButton", hud, "plus8", go, "OnClickBubblePlusButton");
		Kit.Button("StarBubbleButton", hud, "block_26_1", go, "OnClickStarBubbleButton");
		Kit.Button("GearButton", hud, "gear", go, "OpenGearSetting");
		Kit.Button("ShopButton", hud, "shop", go, "OpenShopWindow");

		// A stage manager is passed here, so Shop.Windows also builds the item shop window and its
		// labels. It has to come before Shop.Buyer, which reads the diamond window that this call
		// creates.
		Shop.Windows(root, go, stage);
		stage.lifePointBuyButton = Shop.Buyer("LifePointBuy", root, BuyDiamondButton.ItemType.LifeUp);
		stage.starBubbleBuyButton = Shop.Buyer("StarBubbleBuy", root, BuyDiamondButton.ItemType.StarBubble);
		stage.continueTicketBuyButton = Kit.Obj<BillingControllerCustom>("ContinueTicketBuy", root);
		// The continue ticket is bought with money through the billing product, not through the
		// diamond window the other two buyers use.
		stage.continueTicketBuyButton.billingProductId = Cross.Android.BillingProductId.continueticket;

		GameObject contents;
		stage.continueWindow = Kit.Window("ContinueWindow", root, out contents);
		stage.continueYesButton = Kit.Button("ContinueYesButton", contents, "logo_1", go, "Continue").GetComponent<UISprite>();
		stage.continueNoButton = Kit.Button("ContinueNoButton", contents, "logo_31", go, "OpenGameOver").GetComponent<UISprite>();
		stage.countDown = Kit.Obj<CountDown>("CountDown", contents);
		stage.countDown.label = Kit.Label("Seconds", stage.countDown.gameObject);
		// When the countdown ends it calls OpenGameOver, the same method the No button sends.
		stage.countDown.endCallMethodList.Add(new CallMethod(go, "OpenGameOver", string.Empty));

		stage.starBubbleWindow = Kit.Window("StarBubbleWindow", root, out contents);
		Kit.Button("UseStarBubbleButton", contents, "logo_yes", go, "UseStarBubble");
		Kit.Button("CloseStarBubbleButton", contents, "logo_no", go, "CloseStarBubbleWindow");

		stage.gearSetting = Kit.Obj<GearSetting>("GearSetting", root);
		stage.gearSetting.window = Kit.Window("GearWindow", root, out contents);
		Kit.Button("ResumeButton", contents, "logo_resume", go, "OpenGearSetting");

		stage.itemGetWindow = Kit.Window("ItemGetWindow", root, out contents);
		Kit.Sprite("GetItemSprite", stage.itemGetWindow.gameObject, string.Empty);
		Kit.Label("GetItemName", stage.itemGetWindow.gameObject);
		Kit.Label("GetPowerText", stage.itemGetWindow.gameObject);
		stage.itemGetLogo = Kit.Sprite("ItemGetLogo", contents, "logo_33");
		// Messages are sent in order: GetDiamond goes to the manager first, then Close goes to the
		// item window.
		Kit.Button("GetItemButton", contents, "logo_ok", go, "GetDiamond", stage.itemGetWindow, "Close");

		stage.rewardWindow = Kit.Window("RewardWindow", root, out contents);
		stage.rewardButton = Kit.Button("MovePlusWindow", contents, "movie").gameObject.AddComponent<UnityAdsButtonStage>();
		GameObject loadContents;
		// loadWindow and stagemodemanager are private fields, so they are set by reflection
		// through Kit.Set.
		Kit.Set(stage.rewardButton, "loadWindow", Kit.Window("LoadWindow", root, out loadContents));
		Kit.Set(stage.rewardButton, "stagemodemanager", stage);
		Kit.Button("RewardCloseButton", contents, "logo_close", stage.rewardWindow, "Close", go, "BuyStop");

		stage.resultWindow = BuildResult(root, stage);
		stage.clearLogo = Kit.Sprite("ClearLogo", stage.resultWindow.gameObject, "logo_clear");
		stage.gameOverLogo = Kit.Sprite("GameOverLogo", stage.resultWindow.gameObject, "logo_gameover");
		// Both logos start fully transparent, and the clear logo is the one first assigned to the
		// result window.
		stage.clearLogo.alpha = 0f;
		stage.gameOverLogo.alpha = 0f;
		stage.resultWindow.resultLogo = stage.clearLogo;

		Tutorial tutorial = Kit.Obj<Tutorial>("Tutorial", root);
		tutorial.stageModeManager = stage;
		tutorial.bubbleManager = bubbles;
		// covers is false, so the tutorial window has no full-screen collider behind its contents.
		tutorial.messageWindow = Kit.Window("TutorialWindow", root, out contents, covers: false);
		tutorial.fillter = Kit.Obj("Fillter", tutorial.gameObject);
	}

	static StarGauge Gauge(string name, GameObject parent)
	{
		StarGauge gauge = Kit.Obj<StarGauge>(name, parent);
		gauge.starGaugePrefab = Kit.Sprite("Gauge", gauge.gameObject, "gauge").gameObject;
		return gauge;
	}

	static BubbleManager BuildBubbles(GameObject root)
	{
		// The bubble manager sits under the UI root, so its values are in root units, one per
		// pixel of screen height.
		BubbleManager m = Kit.Obj<BubbleManager>("BubbleManager", root);
		GameObject go = m.gameObject;
		m.bubbleTotalX = 11;
		m.bubbleTotalY = 15;
		m.bubbleUseY = 6;
		m.bubbleReleaseCount = 3;
		m.bubbleOffsetX = OffsetX;
		m.bubbleOffsetY = OffsetY;
		m.nextBubbleRadius = 20f;
		// These four numbers are passed on as they are, in this order.
		m.rayBubbleStageAndReduce.AddRange(new[] { 1, 24, 30, 16 });
		m.rayBubbleTotalDifficult = 12;
		m.rayBubbleTotalWednesday = 16;
		m.rayBubblerayBubbleTotalReflection = 40;
		m.shootBubbleRadiusCollision = 20f;
		m.rayBubbleOffset = 40f;
		m.rayBubbleScaleMax_Min = 0.2f;
		m.rayBubbleScaleMin = 0.4f;
		m.unforgiveAngle = 0.05f;
		m.bubbleSpeed = 1800f;
		m.nextBubblePos = new Vector3(0f, -470f, 0f);
		m.nextNextBubblePos = new Vector3(-110f, -500f, 0f);
		// Materials are added for indices 0 to 28, 29 in all, with the star material kept
		// separately.
		for (int i = 0; i < 29; i++) m.particleMaterials.Add(new Material(Shader.Find("Particle " + i)));
		m.starBubbleParticleMaterial = new Material(Shader.Find("Particle star"));
		m.fallFinishSound = Kit.Obj<AudioSource>("FallFinishSound", go);
		m.crashSound = Kit.Obj<AudioSource>("CrashSound", go);

		Bubble b = Kit.Obj<Bubble>("BubbleBase", go);
		b.bubbleManager = m;
		b.transform.localPosition = new Vector3(GridLeft, GridTop, 0f);
		// The layer is set before the sprites are created, because Kit.Obj copies the parent's
		// layer, so the bubble's sprite and diamond children are on the Bubble layer as well.
		b.gameObject.layer = LayerMask.NameToLayer("Bubble");
		// The collider radius of 20 matches shootBubbleRadiusCollision and nextBubbleRadius.
		b.gameObject.AddComponent<SphereCollider>().radius = 20f;
		b.sprite = Kit.Sprite("Sprite", b.gameObject, string.Empty);
		b.diamondSprite = Kit.Sprite("Diamond", b.gameObject, "diamond");
		b.diamondSprite.gameObject.SetActive(false);
		m.bubbleBase = b;

		m.particleBase = Kit.Obj<ParticleSystem>("ParticleBase", go);
		m.particleBase.gameObject.AddComponent<Renderer>();

		// Each wall is 30 units wide and centred at ±331, so its inner face is at ±316.
		Wall("WallLeft", go, new Vector3(-331f, 0f, 0f), new Vector3(30f, 1200f, 100f));
		Wall("WallRight", go, new Vector3(331f, 0f, 0f), new Vector3(30f, 1200f, 100f));
		Wall("Roof", go, new Vector3(0f, 306f, 0f), new Vector3(700f, 20f, 100f));

		Archery archery = Kit.Obj<Archery>("Archery", go);
		archery.bubbleManager = m;
		GameObject bow = Kit.Obj("Bow", archery.gameObject);
		// The bow is placed at the position of the next bubble, (0, -470).
		bow.transform.localPosition = m.nextBubblePos;
		archery.sprite = Kit.Sprite("BowSprite", bow, "archery1");
		archery.stockSprite = Kit.Sprite("Stock", archery.gameObject, "stock1");
		m.archery = archery;

		m.Bubble5Left = Kit.Label("Bubble5Left", go, "5 left!").gameObject;
		TweenScale scale = m.Bubble5Left.AddComponent<TweenScale>();
		scale.from = Vector3.one * 2f;
		// When the scale tween finishes it calls FinishBubble5Left on the bubble manager's object.
		// The scale tween starts from 2 and the alpha tween from 0, and the label stays inactive
		// until it is shown.
		scale.eventReceiver = go;
		scale.callWhenFinished = "FinishBubble5Left";
		TweenAlpha alpha = m.Bubble5Left.AddComponent<TweenAlpha>();
		alpha.from = 0f;
		m.Bubble5Left.SetActive(false);
		return m;
	}

	static void Wall(string name, GameObject parent, Vector3 position, Vector3 size)
	{
		GameObject wall = Kit.Obj(name, parent);
		// The layer comes from its name, Wall, and the box collider is sized in the parent's local
		// units.
		wall.layer = LayerMask.NameToLayer("Wall");
		wall.transform.localPosition = position;
		wall.AddComponent<BoxCollider>().size = size;
	}

	static ResultWindow BuildResult(GameObject root, StageModeManager stage)
	{
		ResultWindow result = Kit.Obj<ResultWindow>("ResultWindow", root);
		GameObject go = result.gameObject;
		result.score = stage.score;
		result.stageManager = stage;
		// Sets the stage's score, the stage manager and a starDiray of 0.3 on the result window.
		result.starDiray = 0.3f;
		result.Filter = Kit.Obj("Filter", go);
		GameObject panel = Kit.Obj("Panel", go);
		// The panel is built by hand like a Kit.Window, with a full-screen collider, a Window
		// component and tweened contents, but with no MessageWindow.
		Kit.Cover(panel);
		result.window = panel.AddComponent<Window>();
		result.window.openCloseTime = 0.2f;
		GameObject contents = Kit.Obj("Contents", panel);
		result.window.tweenInvisibleObjects.Add(contents);
		result.retryButton = Kit.Button("RetryButton", contents, "logo_19", stage, "Retry");
		result.retryLogo = result.retryButton.GetComponent<UISprite>();
		Kit.Button("ResultBackButton", contents, "logo_back", stage, "StageBack");
		result.starWaku = Kit.Sprite("StarFrame", panel, "star_frame").gameObject;
		result.starBase = Kit.Sprite("Star", panel, "star").gameObject;
		// The star template sits 120 units to the right of the panel's centre and carries its own
		// sound as a child.
		result.starBase.transform.localPosition = new Vector3(120f, 0f, 0f);
		Kit.Obj<AudioSource>("StarSound", result.starBase);
		return result;
	}
}
