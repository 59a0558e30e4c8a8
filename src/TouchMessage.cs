using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button: on click it sends its messages, then loads nextSceneName, or the same scene again.
/// </summary>
public class TouchMessage : MonoBehaviour
{
	[System.Serializable]
	public class SendObject
	{
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	public List<SendObject> sendObjects;
	public string nextSceneName;
	public bool nextSceneSame;

	void OnClick()
	{
		for (int i = 0; i < sendObjects.Count; i++)
		{
			if (sendObjects[i].sendObject != null)
			{
				sendObjects[i].sendObject.SendMessage(sendObjects[i].methodName, sendObjects[i].stringParam, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (nextSceneSame)
		{
			SceneManager.instance.Load(Application.loadedLevelName);
		}
		else if (!string.IsNullOrEmpty(nextSceneName))
		{
			SceneManager.instance.Load(nextSceneName);
		}
	}
}
