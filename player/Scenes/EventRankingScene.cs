/*
 * Builds the event ranking scene in code: the shared objects, an NGUI root, and an
 * EventRankingManager whose fields are set to the tabs, windows and templates below. The tabs and
 * the ranking row template come from RankingScene's builders. Every button sends its message to
 * the manager's object.
 */
using UnityEngine;

/// <summary>
/// The event ranking: how-to, star ranking and rewards tabs.
/// </summary>
public static class EventRankingScene
{
	public static void Build()
	{
		Kit.Common();
		GameObject root = Kit.UIRoot();
		EventRankingManager m = Kit.Obj<EventRankingManager>("EventRankingManager");
		GameObject go = m.gameObject;
		GameObject tabs = Kit.Obj("Tabs", root);
		m.howToFilter = RankingScene.Tab("HowToTab", tabs, go, "HowTo");
		m.starFilter = RankingScene.Tab("StarTab", tabs, go, "Star");
		m.giftFilter = RankingScene.Tab("GiftTab", tabs, go, "Gift");
		// Tab returns the filter sprite, which is a child of the button, so the filter's parent is
		// the button, and its UISprite is the sprite of the tab itself.
		m.howToSprite = m.howToFilter.transform.parent.GetComponent<UISprite>();
		m.rankSprite = m.starFilter.transform.parent.GetComponent<UISprite>();
		m.giftSprite = m.giftFilter.transform.parent.GetComponent<UISprite>();
		m.informationWindow = Kit.Obj("InformationWindow", root);
		m.informationLabel = Kit.Label("Information", m.informationWindow);
		m.rankingListGameObject = Kit.Obj("RankingList", root);
		// The same row template that the plain ranking scene uses, placed under the ranking list.
		m.indexOriginal = RankingScene.Row("Row", m.rankingListGameObject);
		m.selfRankLabel = Kit.Label("SelfRankLabel", m.rankingListGameObject);
		m.rewardWindow = Kit.Obj("RewardWindow", root);
		m.rewardLabel = Kit.Label("RewardLabel", m.rewardWindow);
		// The reward template, with count, rank, item name and icon children wired into its
		// fields.
		m.rewardIndexOriginal = Kit.Obj<RewardIndex>("Reward", m.rewardWindow);
		m.rewardIndexOriginal.getCountLabel = Kit.Label("Count", m.rewardIndexOriginal.gameObject);
		m.rewardIndexOriginal.getRankLabel = Kit.Label("Ranks", m.rewardIndexOriginal.gameObject);
		m.rewardIndexOriginal.itemNameLabel = Kit.Label("Item", m.rewardIndexOriginal.gameObject);
		m.rewardIndexOriginal.icon = Kit.Sprite("Icon", m.rewardIndexOriginal.gameObject, string.Empty);
		m.messageWindow = Kit.Obj("MessageWindow", root);
		m.messageText = Kit.Label("MessageText", m.messageWindow);
		m.touchFillter = Kit.Obj("TouchFilter", root);
		Kit.Button("BackButton", root, "back", go, "TouchBackButton");
	}
}
