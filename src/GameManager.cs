using UnityEngine;

/// <summary>
/// The base of a play scene: joins the bubble manager to the score and to the scene's shot count
/// and result check, and stops play.
/// </summary>
public class GameManager : MonoBehaviour
{
	public BubbleManager bubbleManager;
	public ResultWindow resultWindow;
	public Score score;
	public UISprite clearLogo;
	public UISprite gameOverLogo;

	/// <summary>
	/// Starts play: each shot fired calls RestTouchDecrement, and once its bubbles have settled
	/// CheckResult; each bubble released adds its points to the score.
	/// </summary>
	public void Init()
	{
		bubbleManager.Init();
		bubbleManager.bubbleReleaseFuncs.Add(AddScore);
		bubbleManager.shootSuccessCallMethodList.Add(new CallMethod(gameObject, "RestTouchDecrement", string.Empty));
		bubbleManager.diamondEndCallMethodList.Add(new CallMethod(gameObject, "CheckResult", string.Empty));
	}

	/// <summary>
	/// Adds the points of the bubble just released. The total carries the score into the next
	/// endless stage.
	/// </summary>
	void AddScore()
	{
		score.currentValue += bubbleManager.addScoreValue;
		Score.currentValueTotal = score.currentValue;
	}

	protected void Update()
	{
	}

	/// <summary>
	/// Stops the bubbles until something lets them go again.
	/// </summary>
	public void Stop()
	{
		bubbleManager.stopFlag = true;
	}
}
