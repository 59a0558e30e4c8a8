/*
 * Counts restTime down from maxTime at speed units per second unless stop is set, clamps it, and
 * shows it as a smoothed bar width and a whole percentage. AddTime adds at least one unit and
 * shows a "+n" label whose alpha fades out over the following frames.
 */
using UnityEngine;

public class TimeGauge : MonoBehaviour
{
	public float maxTime = 100;
	public float speed = 0.01f;
	public float labelFadeSpeed = 0.5f;
	[HideInInspector]
	public float restTime = 0.0f;
	public bool stop = false;

	// General
	public GameObject timeLogoPrefab;
	public GameObject timeGaugePrefab;
	private Vector3 timeGaugeDefScl;
	public GameObject bgPrefab;
	public TextMesh addTimeLabel;
	public TextMesh restTimeLabel;
	private float addTimeLabelAlpha;
	private float addTime;
	private Vector3 gaugeScl;

	void Awake()
	{
		timeGaugeDefScl = timeGaugePrefab.transform.localScale;
	}

	void OnEnable()
	{
		// Each enable refills the gauge to maxTime.
		restTime = maxTime;
	}

	void Start ()
	{
	}

	void Update ()
	{
		if (!stop)
		{
			restTime -= speed * Time.smoothDeltaTime;
		}

		if (restTime < 0)
		{
			restTime = 0;
		}

		if (restTime > maxTime)
		{
			restTime = maxTime;
		}

		if (addTimeLabelAlpha > 0.0f)
		{
			addTimeLabelAlpha -= labelFadeSpeed * Time.deltaTime;
			// The alpha goes into the colour tag as two hex digits: 0.5 gives 127, written 7f. At
			// a labelFadeSpeed of 0.5 the label vanishes after about two seconds.
			addTimeLabel.text = "<color=#ffffff" + ((int)(255 * Mathf.Max(0f, addTimeLabelAlpha))).ToString("x2") + ">+" + (int)addTime + "</color>";
		}
		else
		{
			addTimeLabelAlpha = 0.0f;
			addTimeLabel.text = string.Empty;
			addTime = 0.0f;
		}

		// アニメーション更新（ゲージ縮小）.
		gaugeScl = timeGaugePrefab.transform.localScale;
		float setGaugeScl = timeGaugeDefScl.x * (restTime + 0.01f) / maxTime;

		// Repeats the 10% easing step once per 1/60 s of frame time, rounded up, so the bar closes
		// its gap at about the same rate at 30 and 60 fps.
		for (int i = 0; i < Time.smoothDeltaTime * 60; ++i)
		{
			gaugeScl.x += (setGaugeScl - gaugeScl.x) * 0.1f;
		}
		timeGaugePrefab.transform.localScale = gaugeScl;

		// Truncates the value, so 37.5 of 100 shows 37%.
		restTimeLabel.text = string.Empty + (int)(100 * restTime / maxTime) + "%";
	}

	public void AddTime(float time)
	{
		if (time >= 1)
		{
			addTime = time;
			// An overshoot past maxTime is clamped on the next Update, which also rebuilds the
			// label at full alpha.
			restTime += time;
			addTimeLabel.text = "<color=#ffffff" + ((int)(255 * addTimeLabelAlpha)).ToString("x2") + ">+" + (int)addTime + "</color>";
			addTimeLabelAlpha = 1.0f;
		}
	}
}
