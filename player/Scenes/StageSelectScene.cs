/*
 * Builds the stage select scene's objects and wires them to one StageSelectManager. Build lays out
 * the map, the HUD, the shop windows, the ready window with its treasure box, the heart and the
 * unlock window, then calls BuildEventWindow and BuildAdHeart. Most buttons are made by Kit.Button
 * with a target object and a method name, so a tap sends that method to the manager, a window or a
 * component instead of running code here. The local contents is overwritten by each Kit.Window
 * call, so whatever is added after a call belongs to that window until the next call.
 */
using UnityEngine;

/// <summary>
/// The stage select of a world: ten icon templates copied up the map per ten stages, world paging,
/// the ready window with its items, lives and timer, the shops, the unlock window and the event buttons.
/// </summary>
public static class StageSelectScene
{
	public static void Build()
	{
		Kit.Common();
		GameObject root = Kit.UIRoot();
		StageSelectManager m = Kit.Obj<StageSelectManager>("StageSelectManager");
		GameObject go = m.gameObject;

		m.background = Kit.Sprite("Background", root, "bg_3");
		m.dragCamera = Kit.Obj<UIDraggableCamera>("DragCamera", root);
		m.cameraDragCollider = Kit.Obj<UIDragCamera>("DragCollider", root);
		m.uiDraggablePanel = Kit.Obj<UIPanel>("Map", root);
		// 400 spans the two icon rows at y 0 and 200 plus one more 200 step, so a set of ten
		// shifted by it starts right above the row at y 200.
		m.copyOffsetY = 400f;
		for (int i = 0; i < 10; i++)
		{
			StageIcon icon = Icon("Icon" + i, m.uiDraggablePanel.gameObject);
			// Rows zigzag: i 0 to 4 run left to right at y 0 (x -220, -110, 0, 110, 220), and i 5
			// to 9 flip the sign and run right to left at y 200; i 5 gives (0-2)*110*-1 = 220 and
			// i 9 gives -220.
			icon.transform.localPosition = new Vector3((i % 5 - 2) * 110f * (i < 5 ? 1 : -1), (i / 5) * 200f, 0f);
			// List order is i, which is the order along the zigzag.
			m.stageIcons.Add(icon);
		}

		GameObject hud = Kit.Obj("Hud", root);
		// The field keeps the button's UISprite; the TouchMessage on the same object carries the
		// scene to load.
		m.backButton = Kit.Button("BackButton", hud, "back").GetComponent<UISprite>();
		m.backButton.GetComponent<TouchMessage>().nextSceneName = "ModeSelect";
		m.restLifeText = Kit.Label("Lives", hud);
		m.timerLabel = Kit.Label("LifeTimer", hud);
		m.diamondNum = Kit.Label("Diamonds", hud);
		m.stageStarNum = Kit.Label("Stars", hud);
		// World buttons target the manager object go; SetNextWorld, SetPrevWorld and
		// SetDifficultWorld are method names sent to it.
		m.nextWorldButton = WorldButton("NextWorldButton", hud, "next", go, "SetNextWorld");
		m.prevWorldButton = WorldButton("PrevWorldButton", hud, "prev", go, "SetPrevWorld");
		m.difficultWorldButton = WorldButton("DifficultWorldButton", hud, "frame_6_lock2", go, "SetDifficultWorld");
		Kit.Button("ShopButton", hud, "shop", go, "OpenShopWindow");
		// One tap both calls SetRankingToStage on the manager and sets Ranking as the scene to
		// load.
		Kit.Button("RankingButton", hud, "logo_ranking", go, "SetRankingToStage").nextSceneName = "Ranking";
		m.asterAndGameFeatRight = Kit.Obj("AsterAndGameFeatRight", hud);
		// Both this and the anime filter below start inactive.
		m.asterAndGameFeatRight.SetActive(false);
		m.animeFilter = Kit.Obj("AnimeFilter", root);
		m.animeFilter.SetActive(false);
		m.stageParticle = Kit.Obj<ParticleSystem>("StageParticle", root);

		// Builds the shared shop windows with this manager as target; DiamondShop is read only
		// after this call.
		Shop.Windows(root, go, null);
		m.diamondShopWindow = Shop.DiamondShop;
		GameObject contents;
		// From here contents is the shop window's inner object, and each label below goes into a
		// one-entry list of the manager.
		m.shopWindow = Kit.Window("ShopWindow", root, out contents);
		m.shopLifeList.Add(Kit.Label("ShopLife", contents));
		m.shopContinueList.Add(Kit.Label("ShopContinue", contents));
		m.shopStarBubbleList.Add(Kit.Label("ShopStarBubble", contents));
		m.shopLifeLimitPlusList.Add(Kit.Label("ShopLifeLimit", contents));
		m.shopAllColorList.Add(Kit.Label("ShopAllColor", contents));
		m.shopSameColorList.Add(Kit.Label("ShopSameColor", contents));
		m.shopBombBubbleList.Add(Kit.Label("ShopBomb", contents));
		m.shopReflectionList.Add(Kit.Label("ShopReflection", contents));
		// One diamond buy button per type, named from the enum value, so LifeUp gives
		// ShopLifeUpButton; all of them send to the manager.
		foreach (BuyDiamondButton.ItemType type in new[] { BuyDiamondButton.ItemType.LifeUp, BuyDiamondButton.ItemType.LifeLimitPlus, BuyDiamondButton.ItemType.ContinueTicket,
			BuyDiamondButton.ItemType.StarBubble, BuyDiamondButton.ItemType.AllColorBubble, BuyDiamondButton.ItemType.BombBubble, BuyDiamondButton.ItemType.SameColorBubble, BuyDiamondButton.ItemType.Reflection })
			Shop.DiamondItem("Shop" + type + "Button", contents, type, go);
		Kit.Button("ShopDiamondButton", contents, "diamond", go, "OpenDiamondShopWindow");
		// Close is sent to the window itself, not to the manager; the ready, unlock and ad windows
		// close the same way.
		Kit.Button("ShopCloseButton", contents, "logo_close", m.shopWindow, "Close");
		m.lifePointBuyWindow = Shop.Buyer("LifePointBuy", root, BuyDiamondButton.ItemType.LifeUp);

		// contents now means the ready window, and its items go into a UIPanel named DragPanel.
		m.readyWindow = Kit.Window("ReadyWindow", root, out contents, "Panel");
		GameObject items = Kit.Obj<UIPanel>("DragPanel", contents).gameObject;
		// The last argument is the string UseItem receives; it does not follow the order of
		// creation, since BombBubble gets 0 and AllColorBubble gets 1.
		Item("AllColorBubble", items, BuyDiamondButton.ItemType.AllColorBubble, go, "1");
		Item("BombBubble", items, BuyDiamondButton.ItemType.BombBubble, go, "0");
		Item("SameColorBubble", items, BuyDiamondButton.ItemType.SameColorBubble, go, "2");
		Item("Reflection", items, BuyDiamondButton.ItemType.Reflection, go, "3");
		Kit.Button("PlayButton", contents, "logo_play", go, "Play");
		Kit.Button("ReadyCloseButton", contents, "logo_close", m.readyWindow, "Close");
		// The treasure box lives inside the ready window and starts hidden, with frame_6_5,
		// diamond and x1 as its first sprite, item and count.
		m.treasureWindow = Kit.Obj("TreasureWindow", contents);
		m.treasureSprite = Kit.Sprite("Treasure", m.treasureWindow, "frame_6_5");
		m.treasureItem = Kit.Sprite("TreasureItem", m.treasureWindow, "diamond");
		m.treasureNum = Kit.Label("TreasureNum", m.treasureWindow, "x1");
		m.treasureWindow.SetActive(false);
		// The heart sits at the root, outside every window, and starts inactive.
		m.heart = Kit.Obj<Heart>("Heart", root);
		m.heart.sprite = Kit.Sprite("HeartSprite", m.heart.gameObject, "life");
		m.heart.gameObject.SetActive(false);

		// contents now means the unlock window.
		m.unlockWindow = Kit.Window("UnlockWindow", root, out contents);
		m.unlockItemSprite = Kit.Sprite("UnlockItem", contents, string.Empty);
		m.unlockItemName = Kit.Label("UnlockItemName", contents);
		m.unlockPowerText = Kit.Label("UnlockPowerText", contents);
		Kit.Button("UnlockCloseButton", contents, "logo_ok", m.unlockWindow, "Close");

		// Built last; the event button is placed on the root and the ad heart button in the HUD,
		// outside the windows above.
		BuildEventWindow(root, go);
		BuildAdHeart(root, hud);
	}

	/// <summary>The ad heart: its button shows while ads may give lives; watching fills the heart, a full heart gives a life.</summary>
	static void BuildAdHeart(GameObject root, GameObject hud)
	{
		GameObject contents;
		// info is the ad heart window, and its Open is what the HUD button sends.
		MessageWindow info = Kit.Window("AdHeartWindow", root, out contents);
		GameObject button = Kit.Button("AdHeartButton", hud, "movie", info, "Open").gameObject;
		UnityAdsButton ads = Kit.Obj<UnityAdsButton>("Unity Ads Button", hud);
		// Watching starts from the window's WatchButton, which sends OnClick to the ads component
		// rather than to the manager.
		Kit.Button("WatchButton", contents, "logo_movie", ads, "OnClick");
		// Each Kit.Set names where ads takes an object: the HUD button, the info window with its
		// heart sprite, labels and filter, then the load window and the get-item window with its
		// sprite.
		Kit.Set(ads, "buttonObject", button);
		Kit.Set(ads, "infoWindow", info);
		Kit.Set(ads, "heartSprite", Kit.Sprite("AdHeart", contents, "life"));
		Kit.Set(ads, "infoLabel", Kit.Label("AdInfo", contents));
		Kit.Set(ads, "restNumLabel", Kit.Label("AdRest", contents));
		Kit.Set(ads, "animationFilter", Kit.Obj("AdFilter", contents));
		Kit.Button("AdHeartCloseButton", contents, "logo_close", info, "Close");
		GameObject load;
		Kit.Set(ads, "loadWindow", Kit.Window("AdLoadWindow", root, out load));
		MessageWindow got = Kit.Window("AdGetWindow", root, out contents);
		Kit.Set(ads, "getItemWindow", got);
		Kit.Set(ads, "getItemSprite", Kit.Sprite("AdGetItem", contents, string.Empty));
		Kit.Button("AdGetCloseButton", contents, "logo_ok", got, "Close");
	}

	/// <summary>
	/// Builds one map icon: the BoxCollider and TouchMessage let a touch reach it (Session.Find
	/// skips anything without an enabled collider), then come a frame, four digit sprites starting
	/// at num_0, a lock, a clear mark and three stars starting at star_0.
	/// </summary>
	static StageIcon Icon(string name, GameObject parent)
	{
		StageIcon icon = Kit.Obj<StageIcon>(name, parent);
		icon.gameObject.AddComponent<BoxCollider>();
		icon.gameObject.AddComponent<TouchMessage>();
		icon.sprite = Kit.Sprite("Frame", icon.gameObject, "frame_6_1");
		icon.num1 = Kit.Sprite("Num1", icon.gameObject, "num_0");
		icon.num2 = Kit.Sprite("Num2", icon.gameObject, "num_0");
		icon.num3 = Kit.Sprite("Num3", icon.gameObject, "num_0");
		icon.num4 = Kit.Sprite("Num4", icon.gameObject, "num_0");
		icon.lockIcon = Kit.Sprite("Lock", icon.gameObject, "frame_6_lock").gameObject;
		icon.lockObject = Kit.Sprite("Cleared", icon.gameObject, "clear").gameObject;
		icon.star1 = Kit.Sprite("Star1", icon.gameObject, "star_0");
		icon.star2 = Kit.Sprite("Star2", icon.gameObject, "star_0");
		icon.star3 = Kit.Sprite("Star3", icon.gameObject, "star_0");
		return icon;
	}

	/// <summary>A button that changes the world and loads the stage select again.</summary>
	static GameObject WorldButton(string name, GameObject parent, string sprite, GameObject manager, string method)
	{
		// Kit.Button returns the TouchMessage, on which nextSceneSame is set; the caller gets the
		// GameObject because the manager's button fields hold GameObjects.
		TouchMessage button = Kit.Button(name, parent, sprite, manager, method);
		button.nextSceneSame = true;
		return button.gameObject;
	}

	/// <summary>An item of the ready window: a toggle when owned, the diamond window when not.</summary>
	static void Item(string name, GameObject parent, BuyDiamondButton.ItemType type, GameObject manager, string itemNo)
	{
		BuyDiamondButton item = Shop.DiamondItem(name, parent, type, manager);
		// onClickFlag is turned off on the shop item, and its TouchMessage is given UseItem with
		// itemNo for the manager.
		item.onClickFlag = false;
		Kit.Send(item.GetComponent<TouchMessage>(), manager, "UseItem", itemNo);
		Kit.Label("Title", item.gameObject);
		// The sprite is looked up by the enum's integer value, so itemSpriteName must list its
		// names in ItemType's order.
		Kit.Sprite("Sprite", item.gameObject, BuyDiamondButton.itemSpriteName[(int)type]);
		Kit.Sprite("Lock", item.gameObject, "lock");
		// The check mark starts hidden while the lock shows.
		Kit.Sprite("Check", item.gameObject, "check").gameObject.SetActive(false);
	}

	static void BuildEventWindow(GameObject root, GameObject manager)
	{
		EventWindow events = Kit.Obj<EventWindow>("EventWindow", root);
		GameObject go = events.gameObject;
		// The event button sits on the root, outside the event window, and opens it through
		// OpenEventWindow on the EventWindow object.
		events.eventWorldButton = Kit.Button("EventWorldButton", root, "stage_icon_3", go, "OpenEventWindow").gameObject;
		events.eventWorldButtonSprite = events.eventWorldButton.GetComponent<UISprite>();
		// The lock is a child of the event button and starts hidden.
		events.lockSprite = Kit.Sprite("EventLock", events.eventWorldButton, "lock").gameObject;
		events.lockSprite.SetActive(false);
		GameObject contents;
		events.eventWindow = Kit.Window("EventStageWindow", root, out contents);
		events.eventWindowLogoSprite = Kit.Sprite("EventLogo", contents, "event");
		// Event buttons send to the stage select manager, not to EventWindow, and reload the scene
		// like the world buttons.
		events.wednesdayButton = EventButton("WednesdayButton", contents, manager, "SetWednesdayWorld");
		events.event1Button = EventButton("Event1Button", contents, manager, "SetEvent1World");
		// No target is given, so the tap only loads EventRanking.
		Kit.Button("EventRankingButton", contents, "ev_rank").nextSceneName = "EventRanking";
		Kit.Button("EventCloseButton", contents, "logo_close", events.eventWindow, "Close");
	}

	/// <summary>A button of the event window: it sets its world and loads the stage select again.</summary>
	static GameObject EventButton(string name, GameObject parent, GameObject manager, string method)
	{
		// Each event button is a world button drawn with frame_9_2, carrying Title and Date labels
		// and a lock Icon.
		GameObject button = WorldButton(name, parent, "frame_9_2", manager, method);
		Kit.Label("Title", button);
		Kit.Label("Date", button);
		Kit.Sprite("Icon", button, "lock");
		return button;
	}
}
