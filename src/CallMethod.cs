/*
 * Serializable record of a target GameObject, a method name and a string argument. Send passes
 * them to the target by SendMessage, needs no receiver, and does nothing when target is null.
 */
using UnityEngine;

[System.Serializable]
public class CallMethod
{
	#region variable
	
	public GameObject target;
	public string methodName;
	public string stringParam;
	
	#endregion variable
	#region update
	
	public CallMethod()
	{
	}
	
	public CallMethod(GameObject target, string methodName, string stringParam)
	{
		this.target = target;
		this.methodName = methodName;
		this.stringParam = stringParam;
	}
	#endregion update
	#region event
	
	public void Send()
	{
		Send(stringParam);
	}
	
	public void Send(string stringParam)
	{
		if(target != null)
		{
			target.SendMessage(methodName, stringParam, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion event
}
