/*
 * Builds the records scene in code: a RecordManager, a list camera, two tabs made with
 * RankingScene.Tab, and the record and trophy row templates, each 80 units high. The back button
 * sends nothing itself and leads to Title through nextSceneName.
 */
using UnityEngine;

/// <summary>
/// Records (play time, logins, cleared stages) and trophies, in two tabs.
/// </summary>
public static class RecordScene
{
	public static void Build()
	{
		Kit.Common();
		GameObject root = Kit.UIRoot();
		RecordManager m = Kit.Obj<RecordManager>("RecordManager");
		GameObject go = m.gameObject;
		// The list camera is a child of the UI root.
		m.draggableCamera = Kit.Obj<Camera>("ListCamera", root);
		m.recordTabFilter = RankingScene.Tab("RecordTab", root, go, "Record");
		m.trophyTabFilter = RankingScene.Tab("TrophyTab", root, go, "Trophy");
		m.recordWindow = Kit.Obj("Records", root);
		m.recordIndexOriginal = Kit.Obj<RecordIndex>("Record", m.recordWindow);
		m.recordIndexOriginal.titleText = Kit.Label("Title", m.recordIndexOriginal.gameObject);
		m.recordIndexOriginal.valueText = Kit.Label("Value", m.recordIndexOriginal.gameObject);
		m.recordIndexHeight = 80f;
		m.trophyWindow = Kit.Obj("Trophies", root);
		m.trophyIndexOriginal = Kit.Obj<TrophyIndex>("Trophy", m.trophyWindow);
		m.trophyIndexOriginal.titleText = Kit.Label("Title", m.trophyIndexOriginal.gameObject);
		m.trophyIndexOriginal.trophy = Kit.Sprite("Cup", m.trophyIndexOriginal.gameObject, "trophy");
		m.trophyIndexHeight = 80f;
		// No (target, method) pairs are given, so this button has no send entries and only names
		// the next scene.
		Kit.Button("BackButton", root, "back").nextSceneName = "Title";
	}
}
