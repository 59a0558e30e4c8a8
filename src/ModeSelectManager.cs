using UnityEngine;

/// <summary>
/// Mode select screen. The stage button's target scene is set from saved progress.
/// </summary>
public class ModeSelectManager : MonoBehaviour
{
	/// <summary>
	/// stageのボタンメッセージ
	/// </summary>
	public TouchMessage stageButton;
	
	// Use this for initialization
	void Awake()
	{
		MainManager.instance.AllSpriteTranslationJapanese();
	}

	// Use this for initialization
	void Start()
	{
		InitStageButton();
		
		// 遊び方 デバック機能
		WorldManager.InitDebugDevice();
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// ステージボタンの初期化
	/// </summary>
	void InitStageButton()
	{
		// Integer division truncates toward zero, so 250 stages give "StageSelect000", and so does
		// an empty list.
		stageButton.nextSceneName = "StageSelect" + ((SaveData.instance.data.stageStars.Count - 1) / StageSelectManager.stageIconTotal).ToString("000");
	}

	/// <summary>
	/// ステージをセットします。
	/// </summary>
	void SetStageSelect()
	{
		WorldManager.SetStageSelect();

	}

	/// <summary>
	/// ステージをセットします。
	/// </summary>
	void SetEndless()
	{
		StageData.stageNumber = -1;
	}


}
