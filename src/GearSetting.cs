using UnityEngine;

/// <summary>
/// The gear button's pause window.
/// </summary>
public class GearSetting : MonoBehaviour
{
	public MessageWindow window;

	/// <summary>
	/// Opens the window when closed and closes it when open; true when play is now paused.
	/// </summary>
	public bool Open()
	{
		window.openFlag = !window.openFlag;
		return window.openFlag;
	}
}
