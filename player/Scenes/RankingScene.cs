/*
 * Builds the ranking scene in code and sets a RankingManager's fields to the list, tabs, period
 * tabs, own-rank label, message window and name input it builds. Row and Tab build pieces that the
 * event ranking and record scenes also use. A tab is a button that sends SwitchTab to the manager
 * with the tab's name as its parameter, and the filter sprite placed on it is what gets stored in
 * the manager's filter fields.
 */
using UnityEngine;

/// <summary>
/// The ranking: star, world (today, yesterday, all) and local tabs, the rows, the player's rank and
/// the user name input.
/// </summary>
public static class RankingScene
{
	public static void Build()
	{
		Kit.Common();
		GameObject root = Kit.UIRoot();
		RankingManager m = Kit.Obj<RankingManager>("RankingManager");
		GameObject go = m.gameObject;
		m.dragPanel = Kit.Obj<UIPanel>("List", root);
		// The row template goes inside the drag panel, as a child of its object.
		m.indexOriginal = Row("Row", m.dragPanel.gameObject);
		GameObject tabs = Kit.Obj("Tabs", root);
		m.starFilter = Tab("StarTab", tabs, go, "Star");
		m.worldFilter = Tab("WorldTab", tabs, go, "World");
		m.localFilter = Tab("LocalTab", tabs, go, "Local");
		m.periodGameobject = Kit.Obj("Period", root);
		m.todayFilter = Tab("TodayTab", m.periodGameobject, go, "Today");
		m.yesterdayFilter = Tab("YesterdayTab", m.periodGameobject, go, "Yesterday");
		m.allFillter = Tab("AllTab", m.periodGameobject, go, "All");
		m.selfRankGameObject = Kit.Obj("SelfRank", root);
		m.selfRankLabel = Kit.Label("SelfRankLabel", m.selfRankGameObject);
		m.messageWindow = Kit.Obj("MessageWindow", root);
		m.messageText = Kit.Label("MessageText", m.messageWindow);
		m.touchFillter = Kit.Obj("TouchFilter", root);
		m.uiInput = Kit.Obj<UIInput>("NameInput", root);
		// The input gets a BoxCollider alongside it.
		m.uiInput.gameObject.AddComponent<BoxCollider>();
		m.uiInput.label = Kit.Label("NameLabel", m.uiInput.gameObject);
		Kit.Button("SaveNameButton", root, "logo_ok", go, "SaveUserName");
		InputName nameBoard = Kit.Obj<InputName>("NameBoard", root);
		// The name board and the input share a single label object.
		nameBoard.uiLabel = m.uiInput.label;
		nameBoard.textMesh = Kit.Obj<TextMesh>("NameText", nameBoard.gameObject);
		Kit.Button("BackButton", root, "back", go, "TouchBackButton");
	}

	/// <summary>A row template: name, rank, date, points and country.</summary>
	public static RankingIndex Row(string name, GameObject parent)
	{
		RankingIndex row = Kit.Obj<RankingIndex>(name, parent);
		row.playerName = Kit.Label("Name", row.gameObject);
		row.rank = Kit.Label("Rank", row.gameObject);
		row.date = Kit.Label("Date", row.gameObject);
		row.point = Kit.Label("Point", row.gameObject);
		row.country = Kit.Label("Country", row.gameObject);
		row.countrySprite = Kit.Sprite("Flag", row.gameObject, string.Empty);
		return row;
	}

	/// <summary>A tab button whose filter (the returned object) covers it while it is not chosen.</summary>
	public static GameObject Tab(string name, GameObject parent, GameObject manager, string tab)
	{
		TouchMessage button = Kit.Button(name, parent, "tab", manager, "SwitchTab");
		// Kit.Button receives one (target, method) pair here, so entry 0 is its only send entry;
		// its parameter becomes the tab name, for example "Star".
		button.sendObjects[0].stringParam = tab;
		// The filter sprite is placed as a child of the button and returned, which is what lets
		// callers reach the button as its parent.
		return Kit.Sprite("Filter", button.gameObject, "tab_filter").gameObject;
	}
}
