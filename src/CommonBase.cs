/*
 * A MonoBehaviour that declares the usual Unity lifecycle, application, mouse, trigger, collision
 * and controller-hit message methods, each with an empty body, so attaching it adds no behavior of
 * its own. The trigger and collision handlers take no parameters.
 */
using UnityEngine;

public class CommonBase : MonoBehaviour
{
	#region variable
	#endregion variable
	#region update
	
	void Awake()
	{
	}
	
	void Start()
	{
	}
	
	void Update ()
	{
	}

	void LateUpdate ()
	{
	}
	
	void FixedUpdate ()
	{
	}
	
	void OnDestroy ()
	{
	}
	#endregion update
	#region event

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}

	void OnApplicationPause(bool pause)
	{
	}
	
	void OnApplicationFocus(bool focus)
	{
	}
	
	void OnApplicationQuit()
	{
	}
	
	void OnMouseEnter()
	{
	}
	
	void OnMouseOver()
	{
	}
	
	void OnMouseExit()
	{
	}
	
	void OnMouseDown()
	{
	}
	
	void OnMouseUp()
	{
	}
	
	void OnMouseUpAsButton()
	{
	}
	
	void OnMouseDrag()
	{
	}
	
	void OnTriggerEnter()
	{
	}
	
	void OnTriggerExit()
	{
	}
	
	void OnTriggerStay()
	{
	}
	
	void OnCollisionEnter()
	{
	}
	
	void OnCollisionExit()
	{
	}
	
	void OnCollisionStay()
	{
	}
	
	void OnControllerColliderHit()
	{
	}
	#endregion event
}
