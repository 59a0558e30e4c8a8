using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One bubble: a cell of the grid, a falling copy, a guide bubble or the shot. A shot flies at
/// posMoveX/posMoveY, bounces off the walls and lands beside the bubble or the roof it touches.
/// </summary>
public class Bubble : MonoBehaviour
{
	public enum Status
	{
		Wait,
		Shot,
	}

	public enum Release
	{
		Normal,
		Fall,
		Stone,
		Colorful,
		ColorfulFall,
	}

	public enum Type
	{
		Normal,
	}

	/// <summary>
	/// Sprite names of each colour, and the particle material of each.
	/// </summary>
	[System.Serializable]
	public class Attribute
	{
		public List<string> spriteNames = new List<string>();
		public List<Material> particleMaterialList = new List<Material>();
	}

	public BubbleManager bubbleManager;
	public UISprite sprite;
	public UISprite diamondSprite;
	public AudioSource fallSound;

	public int type;
	public int bubbleColor;
	public Status status;
	public Release releaseType;
	public int indexX;
	public int indexY;

	public bool releaseFlag;
	public bool checkFlag;
	public bool sameColorFlag;
	public bool breakCheckFlag;
	public bool diamondFlag;
	public bool randomFlag;
	public bool randomBaseFlag;
	public bool randomBotherFlag;
	public bool soundFlag;
	public int stoneLife;
	public int timeLimit;

	/// <summary>
	/// Where a shot touched this bubble: on its right, and level with it rather than below.
	/// </summary>
	public bool isRight;
	public bool isSameLine;

	/// <summary>
	/// The shot's speed along x and y, in local units a second.
	/// </summary>
	public float posMoveX;
	public float posMoveY;

	/// <summary>
	/// Seconds of the fall, the pop and the swap.
	/// </summary>
	public float fallTime = 0.6f;
	public float fallDistance = 900f;
	public float releaseTime = 0.2f;
	public float releaseScale = 1.5f;
	public float swapTime = 0.2f;

	void Update()
	{
		if (status == Status.Shot)
		{
			Fly();
		}
	}

	public void SetType(int type)
	{
		this.type = type;
	}

	public void ChangeBubbleColor(int color)
	{
		bubbleColor = color;
		sprite.spriteName = bubbleManager.bubbleAttributeList[type].spriteNames[color];
	}

	/// <summary>
	/// Moves the shot one frame. It bounces off a wall; touching a bubble or the roof it lands.
	/// </summary>
	void Fly()
	{
		Transform parent = transform.parent;
		Vector3 step = new Vector3(posMoveX, posMoveY, 0f) * Time.deltaTime;
		Vector3 worldStep = parent.TransformPoint(transform.localPosition + step) - transform.position;
		SphereCollider own = GetComponent<SphereCollider>();
		float radius = own.radius * transform.lossyScale.x;
		int mask = 1 << LayerMask.NameToLayer("Wall") | 1 << LayerMask.NameToLayer("Bubble") | 1 << LayerMask.NameToLayer("TargetBubble");
		RaycastHit hit;
		if (!Physics.SphereCast(new Ray(transform.position, worldStep), radius, out hit, worldStep.magnitude, mask))
		{
			transform.localPosition += step;
			return;
		}

		transform.position = transform.position + worldStep.normalized * hit.distance;
		Bubble target = hit.collider.GetComponent<Bubble>();
		if (target != null)
		{
			// The same rule as BubbleManager's aim: right of the centre, and no lower than a quarter row below it.
			Vector3 here = parent.InverseTransformPoint(transform.position);
			target.isRight = here.x > target.transform.localPosition.x;
			target.isSameLine = here.y > target.transform.localPosition.y - bubbleManager.bubbleOffsetY / 4.0f;
			Land(target.indexX, target.indexY, target.isSameLine, target.isRight);
		}
		else if (hit.collider.gameObject.name.Equals("Roof"))
		{
			// Row -1 lands in the top row, in the column nearest the shot.
			float column = (transform.localPosition.x - bubbleManager.bubbleBase.transform.localPosition.x) / bubbleManager.bubbleOffsetX;
			Land(Mathf.Clamp(Mathf.RoundToInt(column), 0, bubbleManager.bubbleTotalX - 1), -1, false, false);
		}
		else
		{
			posMoveX = -posMoveX;
		}
	}

	void Land(int x, int y, bool sameLine, bool right)
	{
		status = Status.Wait;
		posMoveX = 0f;
		posMoveY = 0f;
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
		{
			Destroy(body);
		}
		if (bubbleManager.starBubbleFlag)
		{
			bubbleManager.breakStarBubble(x, y);
			return;
		}
		bubbleManager.correctBubble(x, y, sameLine, right);
	}

	/// <summary>
	/// Drops the bubble out of the screen, then hides it.
	/// </summary>
	public void FallTweenStart()
	{
		ResetSprite();
		iTween.MoveTo(sprite.gameObject, iTween.Hash("y", -fallDistance, "islocal", true, "time", fallTime,
			"easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "TweenFinish", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Swells the bubble as it pops, then hides it.
	/// </summary>
	public void ReleaseTweenStart()
	{
		ResetSprite();
		Vector3 scale = sprite.transform.localScale * releaseScale;
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", scale.x, "y", scale.y, "time", releaseTime,
			"easetype", iTween.EaseType.linear, "oncomplete", "TweenFinish", "oncompletetarget", gameObject));
	}

	void TweenFinish()
	{
		if (soundFlag && fallSound != null && !SaveData.instance.data.muteFlag)
		{
			fallSound.Play();
		}
		ResetSprite();
		gameObject.SetActive(false);
	}

	void ResetSprite()
	{
		iTween.Stop(sprite.gameObject);
		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localScale = bubbleManager.bubbleBase.sprite.transform.localScale;
	}

	/// <summary>
	/// Slides the sprite from where it was put to (x, y) of the bubble.
	/// </summary>
	public void SwapTweenStart(float x, float y)
	{
		iTween.MoveTo(sprite.gameObject, iTween.Hash("x", x, "y", y, "islocal", true, "time", swapTime,
			"easetype", iTween.EaseType.easeInOutCubic));
	}

	public void SwapTweenStop()
	{
		iTween.Stop(sprite.gameObject);
	}
}
