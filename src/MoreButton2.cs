using UnityEngine;

public class MoreButton2 : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// クリック時に処理
	/// </summary>
	void OnClick()
	{
		// Opens the address held in MainManager.moreUrl outside the app.
		Application.OpenURL(MainManager.instance.moreUrl);
	}
}
