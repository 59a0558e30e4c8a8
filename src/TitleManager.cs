/*
 * Title screen controller. Start sets StageData.stageNumber to -1, runs the advertisement setup,
 * runs the award setup only when MainManager reports a successful advertisement load, and then
 * runs MainManager's sprite translation. The other handlers open the settings window, clear the
 * ranking-from-stage-select flag and quit through MainManager.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{
	#region variable
	//award.
	public GameObject asterAndGameFeatLeft;
	public GameObject asterAndGameFeatRight;

	//setting.
	public Setting setting;

	#endregion variable
	#region update

	void Awake()
	{
	}

	void Start()
	{
		InitStageData();
		InitAdvertisement();
		if(MainManager.instance.loadAdvertisementSuccessFlag)
		{
			InitAsterAndGameFeat();
		}
		MainManager.instance.AllSpriteTranslationJapanese();
	}

	void Update ()
	{
	}
	#endregion update
	#region event

	void InitStageData()
	{
		StageData.stageNumber = -1;
	}

	void InitAdvertisement()
	{
	}

	void InitAsterAndGameFeat()
	{
	}

	void OpenAdvertisement()
	{
	}

	void StartMorePage()
	{
	}

	void FinishMorePage()
	{
	}

	void OpenSetting()
	{
		setting.window.openFlag = true;
	}

	void SetRankingToTitle()
	{
		// With this false, RankingManager's back handler loads the Title scene.
		MainManager.instance.stageSelectToRankingFlag = false;
	}
	#endregion event

	#region alert

	void Positive()
	{
		MainManager.instance.ApplicationQuit();
	}
	#endregion alert
}
