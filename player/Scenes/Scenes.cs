using UnityEngine;

/// <summary>
/// Every scene that the game loads by name, with its builder.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("Title", TitleScene.Build);
		Host.RegisterScene("ModeSelect", ModeSelectScene.Build);
		Host.RegisterScene("StageSelect000", StageSelectScene.Build);
		Host.RegisterScene("Stage", StageScene.BuildStage);
		Host.RegisterScene("Endless", StageScene.BuildEndless);
		Host.RegisterScene("Ranking", RankingScene.Build);
		Host.RegisterScene("EventRanking", EventRankingScene.Build);
		Host.RegisterScene("Record", RecordScene.Build);
	}
}
