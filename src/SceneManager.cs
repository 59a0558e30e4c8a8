using UnityEngine;

/// <summary>
/// Loads scenes by name behind LoadManager's fade: fade in on start, fade out before a load.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public static SceneManager instance;

	public LoadManager loadManager;

	string nextSceneName;

	void Awake()
	{
		instance = this;
		Global.scene = this;
	}

	void Start()
	{
		loadManager.StartFadeIn();
	}

	/// <summary>
	/// Fades out, then loads the scene. A second call before the load is ignored.
	/// </summary>
	public void Load(string sceneName)
	{
		if (nextSceneName != null)
		{
			return;
		}
		nextSceneName = sceneName;
		loadManager.StartFadeOut();
	}

	public void FinishFadeIn()
	{
	}

	/// <summary>
	/// LoadManager calls this once faded out, and the scene is requested.
	/// </summary>
	public void FinishFadeOut()
	{
		if (nextSceneName == null)
		{
			return;
		}
		Application.LoadLevel(nextSceneName);
		nextSceneName = null;
	}
}
