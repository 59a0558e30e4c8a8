/*
 * Keeps a single BannerManager alive across scene loads. Any later copy hides and destroys its own
 * GameObject in Awake.
 */
using UnityEngine;

public class BannerManager : MonoBehaviour
{
	#region variable
	//instance.
	public static BannerManager instance;
	#endregion variable

	#region update
	#endregion update

	#region event
	void Awake()
	{
		if(instance != null)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	#endregion event
}
