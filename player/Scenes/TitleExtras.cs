/*
 * Builds two title-screen features under the given UI object; TitleScene.Build calls each once.
 * Gifts makes a message window holding the gift list, two tab buttons and a single row template
 * kept as indexOriginal. LoginBonus assembles its own window by hand, with one bonus cell template
 * and a fixed list of seven items.
 */
using UnityEngine;

/// <summary>
/// The title's gift window and login bonus.
/// </summary>
public static class TitleExtras
{
	public static void Gifts(GameObject ui)
	{
		GameObject contents;
		MessageWindow window = Kit.Window("GiftWindow", ui, out contents);
		GiftWinodw gifts = Kit.Obj<GiftWinodw>("Gifts", contents);
		GameObject go = gifts.gameObject;
		// One tap both opens the gift window and sends ClickOpenButton to the gift object.
		gifts.openButton = Kit.Button("GiftButton", ui, "gift", window.gameObject, "Open", go, "ClickOpenButton").gameObject;
		gifts.newLabel = Kit.Label("New", gifts.openButton, "NEW");
		gifts.giftTabLabel = Kit.Label("GiftTabLabel", Kit.Button("GiftTab", contents, "tab", go, "GetList").gameObject);
		gifts.recordTabLabel = Kit.Label("RecordTabLabel", Kit.Button("RecordTab", contents, "tab", go, "GetHistory").gameObject);
		gifts.draggablePanel = Kit.Obj<UIPanel>("GiftList", contents);
		gifts.dragCollider = Kit.Obj<UIPanel>("GiftDrag", contents);
		// The only row built: it goes into the list panel and is kept as indexOriginal, with a
		// collider so a touch can reach it and a GetButton that sends OnClick to the row itself.
		GiftIndex row = Kit.Obj<GiftIndex>("Gift", gifts.draggablePanel.gameObject);
		row.gameObject.AddComponent<BoxCollider>();
		row.textLabel = Kit.Label("Text", row.gameObject);
		row.insertTimeLabel = Kit.Label("Sent", row.gameObject);
		row.getTimeLabel = Kit.Label("Received", row.gameObject);
		row.getCountLabel = Kit.Label("Count", row.gameObject);
		row.icon = Kit.Sprite("Icon", row.gameObject, string.Empty);
		row.background = Kit.Sprite("Background", row.gameObject, "frame");
		row.getButton = Kit.Button("GetButton", row.gameObject, "button", row.gameObject, "OnClick");
		Kit.Label("GetLabel", row.getButton.gameObject);
		gifts.indexOriginal = row;
		Kit.Button("GiftCloseButton", contents, "logo_close", window, "Close");
	}

	public static void LoginBonus(GameObject ui)
	{
		LoginBonus bonus = Kit.Obj<LoginBonus>("LoginBonus", ui);
		GameObject go = bonus.gameObject;
		bonus.Filter = Kit.Obj("Filter", go);
		bonus.loginBonusLogo = Kit.Sprite("LoginBonusLogo", go, "logo_login_bonus");
		GameObject window = Kit.Obj("Window", go);
		// The window is assembled here instead of through Kit.Window: Kit.Cover first, then the
		// Window component, and Contents is listed in tweenInvisibleObjects.
		Kit.Cover(window);
		bonus.window = window.AddComponent<Window>();
		bonus.window.openCloseTime = 0.2f;
		GameObject contents = Kit.Obj("Contents", bonus.window.gameObject);
		bonus.window.tweenInvisibleObjects.Add(contents);
		Kit.Obj<ParticleSystem>("BonusParticle", bonus.window.gameObject).gameObject.SetActive(false);
		bonus.totalLabel = Kit.Label("Total", contents);
		bonus.continueLabel = Kit.Label("Streak", contents);
		bonus.bonusBase = Kit.Obj("Day", contents);
		Kit.Sprite("BonusIcon", bonus.bonusBase, string.Empty).gameObject.AddComponent<BreathMove>();
		Kit.Sprite("BonusFilter", bonus.bonusBase, "login_bonus_filter");
		Kit.Sprite("BonusCheck", bonus.bonusBase, "check");
		Kit.Sprite("BonusFrame", bonus.bonusBase, "login_bonus_frame_1");
		bonus.offsetPos = new Vector3(80f, 0f, 0f);
		bonus.bonusTotalY = 1;
		// global:: is needed because inside this class LoginBonus also names the static method, so
		// LoginBonus.Items would be looked up on the method; the bare name still works where only
		// a type can stand. The seven entries keep this order.
		bonus.items.AddRange(new[] { global::LoginBonus.Items.Heart, global::LoginBonus.Items.Continue, global::LoginBonus.Items.Heart,
			global::LoginBonus.Items.Diamond, global::LoginBonus.Items.Heart, global::LoginBonus.Items.Continue, global::LoginBonus.Items.Diamond });
		Kit.Button("LoginBonusCloseButton", contents, "logo_ok", go, "close");
	}
}
