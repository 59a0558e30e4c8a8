using UnityEngine;

/// <summary>
/// The heart that flies off when a life is spent; when the animation ends it sends its method.
/// </summary>
public class Heart : MonoBehaviour
{
	public UISprite sprite;
	public float time = 0.5f;
	public float riseHeight = 100f;

	GameObject target;
	string methodName;

	/// <summary>
	/// Plays the heart rising and fading, then sends methodName to target.
	/// </summary>
	public void PlayAnimation(GameObject target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		sprite.transform.localPosition = Vector3.zero;
		sprite.alpha = 1f;
		iTween.MoveTo(sprite.gameObject, iTween.Hash("y", riseHeight, "islocal", true, "time", time,
			"easetype", iTween.EaseType.linear, "oncomplete", "AnimationFinish", "oncompletetarget", gameObject));
	}

	void Update()
	{
		sprite.alpha = 1f - Mathf.Clamp01(sprite.transform.localPosition.y / riseHeight);
	}

	void AnimationFinish()
	{
		gameObject.SetActive(false);
		target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
	}
}
