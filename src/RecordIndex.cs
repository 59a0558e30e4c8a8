/*
 * Row component holding the title and value labels that RecordManager fills for each record line.
 */
using UnityEngine;

public class RecordIndex : MonoBehaviour
{
	#region variable

	//label.
	public UILabel titleText;
	public UILabel valueText;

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
