/*
 * Opens and closes a panel by tweening its local y scale with iTween between 0 and 1 over
 * openCloseTime. The listed child objects are hidden while the panel is collapsed or animating,
 * and shown only once opening finishes. At the end of either tween, each configured target
 * receives its named message through SendMessage. Init, run from Awake, leaves the panel active
 * but flattened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Window : MonoBehaviour
{
	public float openCloseTime;
	public List<GameObject> tweenInvisibleObjects;
	public List<SendGameObject> sendGameObjects;

	[System.Serializable]
	public class SendGameObject
	{
		/// <summary>
		/// Receives the messages; a null or empty method name skips that entry for that event.
		/// </summary>
		public GameObject gameObject;
		public string openCompleteSendMethod;
		public string closeCompleteSendMethod;
	}

	void Awake()
	{
		Init();
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void Init()
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive( true );
		}
		transform.localScale = new Vector3 (1, 0, 1);

		for (int i = 0; i < tweenInvisibleObjects.Count; ++i)
		{
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}
	}

	public void Open()
	{
		// Resets to flat first, so every open animates from y 0 even if a close was still running.
		transform.localScale = new Vector3 (1, 0, 1);
	
		Hashtable args = new Hashtable ();
		args.Add ("y", 1f);
		args.Add ("time", openCloseTime);
		args.Add ("islocal", true);
		args.Add ("easetype", iTween.EaseType.linear);
		// iTween calls this method by name on the oncompletetarget object, so the string must
		// match the method name.
		args.Add ("oncomplete", "OpenTweenFinish");
		args.Add ("oncompletetarget", gameObject);
	
		iTween.ScaleTo (gameObject, args);
	}

	void OpenTweenFinish()
	{
		for (int i = 0; i < tweenInvisibleObjects.Count; ++i)
		{
			tweenInvisibleObjects[i].gameObject.SetActive(true);
		}

		for (int i = 0; i < sendGameObjects.Count; ++i)
		{
			if (!string.IsNullOrEmpty(sendGameObjects[i].openCompleteSendMethod))
			{
		        // SendMessage reports an error if no component on the target has a method of that
		        // name.
		        sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].openCompleteSendMethod);
			}
		}
	}

	public void Close()
	{
		Hashtable args = new Hashtable ();
		args.Add ("y", 0f);
		args.Add ("time", openCloseTime);
		args.Add ("islocal", true);
		args.Add ("easetype", iTween.EaseType.linear);
		args.Add ("oncomplete", "CloseTweenFinish");
		args.Add ("oncompletetarget", gameObject);
		
		iTween.ScaleTo (gameObject, args);

		// Hidden immediately, so the children vanish before the shrink starts rather than when it
		// ends.
		for (int i = 0; i < tweenInvisibleObjects.Count; ++i)
		{
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}
	}

	void CloseTweenFinish()
	{
		for (int i = 0; i < tweenInvisibleObjects.Count; ++i)
		{
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < sendGameObjects.Count; ++i)
		{
			if (!string.IsNullOrEmpty(sendGameObjects[i].closeCompleteSendMethod))
			{
				sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].closeCompleteSendMethod);
			}
		}
	}
}
