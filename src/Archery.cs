/*
 * Keeps an archer sprite aimed and animated. Each frame, Update turns the sprite's parent toward
 * bubbleManager.angleArchery and then advances two separate frame animations, the archer and the
 * stock. StartAnimation and StartstockAnimation begin a cycle by showing its first frame. The
 * update methods step one array entry each time the timer passes the interval. After the last
 * entry, the cycle shows entry 0 again and stops.
 */
using UnityEngine;

public class Archery : MonoBehaviour
{
	public UISprite sprite;
	public BubbleManager bubbleManager;

	/// <summary>
	/// While true, UpdateSprite steps through animeSpriteNoArray. StartAnimation sets it, and
	/// UpdateSprite clears it when the cycle ends.
	/// </summary>
	public bool animeFlag;
	public float animeTimer;
	public float animeTime = 0.035f;
	public int animeIndex;
	public int[] animeSpriteNoArray = new int[] { 1,2,3,4,5,6,3 };

	public UISprite stockSprite;

	public bool stockAnimeFlag;
	public float stockAnimeTimer;
	public float stockAnimeTime = 0.05f;
	public int stockAnimeIndex;
	public int[] stockAnimeSpriteNoArray = new int[] { 1,2,3,4,2 };

	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
        // The angle is in radians and is converted to degrees, less 90, as a rotation about Z. For
        // example, π/2 gives 90° − 90 = 0, so the sprite stays unrotated.
        this.sprite.transform.parent.transform.eulerAngles = Vector3.forward * (Mathf.Rad2Deg * bubbleManager.angleArchery - 90f);
		UpdateSprite();
		UpdateStockSprite();
	}

	public void UpdateSprite()
	{
		// The timer goes back to 0 after each step, so the second test holds for as long as the
		// animation runs.
		if(animeFlag && animeTimer < animeTime)
		{
			animeTimer += Time.deltaTime;
			// Time past the interval is dropped. At 60 fps (about 0.0167 s a frame) the total
			// reaches 0.035 s only on the third frame, so the frame changes every third frame.
			if(animeTimer >= animeTime)
			{
				animeIndex++;
				animeTimer = 0;
				// After entry 6 (value 3), the index becomes 7, which is the length. It goes back
				// to 0, so "archery1" is shown and the animation stops.
				if(animeIndex >= animeSpriteNoArray.Length)
				{
					animeIndex = 0;
					animeFlag = false;
				}
				sprite.spriteName = "archery" + animeSpriteNoArray[animeIndex];
			}
		}
	}

	public void StartAnimation()
	{
		animeFlag = true;
		animeIndex = 0;
		animeTimer = 0;
		sprite.spriteName = "archery" + animeSpriteNoArray[animeIndex];
	}

	/// <summary>
	/// This is the same stepping as UpdateSprite, for the stock sprite, at a 0.05 s interval over
	/// five entries.
	/// </summary>
	public void UpdateStockSprite()
	{
		if(stockAnimeFlag && stockAnimeTimer < stockAnimeTime)
		{
			stockAnimeTimer += Time.deltaTime;
			if(stockAnimeTimer >= stockAnimeTime)
			{
				stockAnimeIndex++;
				stockAnimeTimer = 0;
				if(stockAnimeIndex >= stockAnimeSpriteNoArray.Length)
				{
					stockAnimeIndex = 0;
					stockAnimeFlag = false;
				}
				stockSprite.spriteName = "stock" + stockAnimeSpriteNoArray[stockAnimeIndex];
			}
		}
	}

	public void StartstockAnimation()
	{
		stockAnimeFlag = true;
		stockAnimeIndex = 0;
		stockAnimeTimer = 0;
		stockSprite.spriteName = "stock" + stockAnimeSpriteNoArray[stockAnimeIndex];
	}
}
