using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop pieces that the stage and the stage select share: the item shop, the diamond shop
/// (money), and the windows that buy with diamonds and with money.
/// </summary>
public static class Shop
{
	static BuyDiamondWindow diamondWindow;
	static BuyWindow moneyWindow;
	static MessageWindow diamondShop;

	/// <summary>The windows of one scene; manager gets BuyStop when a diamond purchase ends, if it has one.</summary>
	public static void Windows(GameObject root, GameObject manager, StageModeManager stage)
	{
		GameObject contents;
		diamondShop = Kit.Window("DiamondShopWindow", root, out contents);
		moneyWindow = BuildMoneyWindow(root);
		string[] products = { "diamond1", "diamond2", "diamond3", "diamond4", "diamond5", "diamond6" };
		for (int i = 0; i < products.Length; i++)
		{
			MoneyItem("Diamond" + (i + 1) + "Button", contents, products[i], "diamond", "BuySuccessDiamond" + (i + 1));
		}
		MoneyItem("LifeMoneyButton", contents, "lifepoint", "life", "BuySuccessLifePoint");
		MoneyItem("ContinueMoneyButton", contents, "continueticket", "ball", "BuySccessContinueTicket");
		Kit.Button("DiamondShopCloseButton", contents, "logo_close", diamondShop, "Close");

		diamondWindow = BuildDiamondWindow(root, manager);
		if (stage != null)
		{
			stage.diamondShopWindow = diamondShop;
			stage.shopWindow = Kit.Window("ShopWindow", root, out contents);
			stage.shopLifeList.Add(Kit.Label("ShopLife", contents));
			stage.shopContinueList.Add(Kit.Label("ShopContinue", contents));
			stage.shopStarBubbleList.Add(Kit.Label("ShopStarBubble", contents));
			stage.shopLifeLimitPlusList.Add(Kit.Label("ShopLifeLimit", contents));
			stage.shopDiamondList.Add(Kit.Label("ShopDiamond", contents));
			DiamondItem("ShopContinueButton", contents, BuyDiamondButton.ItemType.ContinueTicket, manager);
			DiamondItem("ShopStarBubbleButton", contents, BuyDiamondButton.ItemType.StarBubble, manager);
			Kit.Button("ShopDiamondButton", contents, "diamond", manager, "OpenDiamondShopWindow");
			Kit.Button("ShopCloseButton", contents, "logo_close", stage.shopWindow, "Close", manager, "BuyStop");
		}
	}

	/// <summary>A button that buys a product with money through the scene's store window.</summary>
	static void MoneyItem(string name, GameObject parent, string product, string sprite, string success)
	{
		BuyButton buy = Kit.Button(name, parent, sprite).gameObject.AddComponent<BuyButton>();
		buy.buyWindow = moneyWindow;
		buy.itemId = product;
		buy.titleJp = product; buy.titleEn = product;
		buy.itemSpriteName = sprite;
		buy.buySuccessMethodName = success;
	}

	public static MessageWindow DiamondShop { get { return diamondShop; } }

	/// <summary>A button that buys an item with diamonds through the scene's diamond window; its success methods reach the manager too.</summary>
	public static BuyDiamondButton DiamondItem(string name, GameObject parent, BuyDiamondButton.ItemType type, GameObject manager)
	{
		return Buys(Kit.Button(name, parent, BuyDiamondButton.itemSpriteName[(int)type]).gameObject, type);
	}

	/// <summary>A buyer with nothing on screen of its own, whose diamond window the manager opens; the purchase's success reaches it.</summary>
	public static BuyDiamondButton Buyer(string name, GameObject parent, BuyDiamondButton.ItemType type)
	{
		return Buys(Kit.Obj(name, parent), type);
	}

	static BuyDiamondButton Buys(GameObject go, BuyDiamondButton.ItemType type)
	{
		BuyDiamondButton button = go.AddComponent<BuyDiamondButton>();
		button.itemType = type;
		button.buyDiamondWindow = diamondWindow;
		return button;
	}

	static BuyDiamondWindow BuildDiamondWindow(GameObject root, GameObject manager)
	{
		GameObject contents;
		MessageWindow window = Kit.Window("BuyDiamondWindow", root, out contents);
		BuyDiamondWindow buy = Kit.Button("BuyDiamondOkButton", contents, "logo_ok").gameObject.AddComponent<BuyDiamondWindow>();
		buy.window = window;
		buy.title = Kit.Label("Title", contents);
		buy.text = Kit.Label("Text", contents);
		buy.text2 = Kit.Label("Text2", contents);
		buy.diamondText = Kit.Label("Price", contents);
		buy.itemSprite = Kit.Sprite("Item", contents, string.Empty);
		buy.plusButton = Kit.Button("PlusDiamondButton", contents, "plus", diamondShop, "Open").gameObject;
		buy.buyCloseMethodList.Add(new CallMethod(manager, "BuyStop", string.Empty));
		Kit.Button("BuyDiamondCloseButton", contents, "logo_close", window, "Close", manager, "BuyStop");
		return buy;
	}

	static BuyWindow BuildMoneyWindow(GameObject root)
	{
		GameObject contents;
		MessageWindow window = Kit.Window("BuyWindow", root, out contents);
		BuyWindow buy = Kit.Button("BuyOkButton", contents, "logo_buy").gameObject.AddComponent<BuyWindow>();
		buy.window = window;
		buy.title = Kit.Label("Title", contents);
		buy.text = Kit.Label("Text", contents);
		buy.text2 = Kit.Label("Text2", contents);
		buy.itemSprite = Kit.Sprite("Item", contents, string.Empty);
		Kit.Button("BuyCloseButton", contents, "logo_close", window, "Close");
		return buy;
	}
}
