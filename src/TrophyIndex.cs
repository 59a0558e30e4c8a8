/*
 * Row component with a title label and a trophy sprite whose alpha RecordManager lowers for
 * unearned trophies.
 */
using UnityEngine;

public class TrophyIndex : MonoBehaviour
{
	#region variable

	//label.
	public UILabel titleText;
	public UISprite trophy;

	#endregion variable
	#region event

	void Start ()
	{
	}

	void Update ()
	{
	}
	#endregion event
}
