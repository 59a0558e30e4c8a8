/*
 * Eases a gauge bar's x scale each frame toward restBubble / maxBubble of the width it had at
 * Awake. setBubble sets both values and must run with a positive count before the gauge updates.
 * After that, updateBubble and continueBubble change only the remaining amount, and Update clamps
 * it into 0..maxBubble.
 */
using UnityEngine;

public class StarGauge : MonoBehaviour
{
	public float maxBubble = 0.0f;
	[HideInInspector]public float restBubble = 0.0f;

	// General
	public GameObject starGaugePrefab;
	private Vector3 starGaugeDefScl;
	private Vector3 gaugeScl;

	void Awake()
	{
		starGaugeDefScl = starGaugePrefab.transform.localScale;
	}

	public void setBubble(int bubbleNum)
	{
		restBubble = maxBubble = bubbleNum;
	}

	void Start ()
	{
	}

	void Update ()
	{
		if (restBubble < 0.0f)
		{
			restBubble = 0.0f;
		}
		
		if (restBubble > maxBubble)
		{
			restBubble = maxBubble;
		}

		// アニメーション更新（ゲージ縮小）.
		gaugeScl = starGaugePrefab.transform.localScale;
		// The tiny addend keeps the target above zero when nothing remains; for example, a default
		// width of 2 with 3 of 6 left gives a target of about 1.
		float setGaugeScl = starGaugeDefScl.x * (restBubble + 0.00001f) / maxBubble;
		for (int i = 0; i < Time.smoothDeltaTime * 60.0f; ++i)
		{
			gaugeScl.x += (setGaugeScl - gaugeScl.x) * 0.1f;
		}
		starGaugePrefab.transform.localScale = gaugeScl;
	}

	public void updateBubble( int bubbleNum )
	{
		if (bubbleNum >= maxBubble)
		{
			restBubble = maxBubble;
		}

		if (bubbleNum >= 0)
		{
			restBubble = bubbleNum;
		}
		else
		{
			restBubble = 0;
		}
	}

	public void continueBubble(int bubbleNum)
	{
		// Zero or negative counts leave the gauge unchanged, unlike updateBubble, which drops to
		// 0.
		if (bubbleNum <= 0) return;

		if(bubbleNum >= maxBubble)
		{
			restBubble = maxBubble;
			return;
		}
		restBubble = bubbleNum;
	}
}
