using UnityEngine;

/// <summary>
/// The mode select: stage select (its scene set from progress), endless, and back to the title.
/// </summary>
public static class ModeSelectScene
{
	public static void Build()
	{
		Kit.Common();
		ModeSelectManager manager = Kit.Obj<ModeSelectManager>("ModeSelectManager");
		GameObject ui = Kit.Obj("UI");
		manager.stageButton = Kit.Button("StageButton", ui, "logo_stage", manager, "SetStageSelect");
		Kit.Button("EndlessButton", ui, "logo_endless", manager, "SetEndless").nextSceneName = "Endless";
		Kit.Button("BackButton", ui, "back").nextSceneName = "Title";
	}
}
