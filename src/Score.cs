using UnityEngine;

public class Score : MonoBehaviour
{
	/// <summary>
	/// スコアラベル
	/// </summary>
	public UILabel numberLabel;
	
	/// <summary>
	/// 現在スコアの数値
	/// </summary>
	public int currentValue = 0;
	
	/// <summary>
	/// スコアラベルの最終値
	/// </summary>
	public static int currentValueTotal = 0;
	
	/// <summary>
	/// ステージ管理スクリプト
	/// </summary>
	public StageModeManager stageModeManager;
	
	/// <summary>
	/// 作業用の数値
	/// </summary>
	private float workValue;
	
	// Use this for initialization
	void Start()
	{
		// Stage 1 resets the static total that endless mode starts from.
		if (StageData.stageNumber == 1)
		{
			currentValueTotal = 0;
		}
		
		// 果てしなくモードなら
		if(stageModeManager.endlessFlag)
			currentValue = currentValueTotal;
	}
	
	// Update is called once per frame
	void Update()
	{
		// 現在スコアの値を徐々に変える
		workValue += (currentValue - workValue) * 0.5f;

		// 数値を書き換え
		if (currentValue - 1 <= workValue)
		{
			// Eases halfway each frame (0 to 100 shows 50, 75, 87...) and snaps once within 1. A
			// drop snaps at once.
			workValue = currentValue;
		}

		numberLabel.text = ((int)workValue).ToString();
	}
}
