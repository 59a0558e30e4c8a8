using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts down the seconds shown on its label; at zero it calls its methods, as the No button does.
/// </summary>
public class CountDown : MonoBehaviour
{
	public UILabel label;
	public float time = 10f;
	public List<CallMethod> endCallMethodList;

	float restTime;
	bool countFlag;

	public void Init()
	{
		restTime = time;
		countFlag = true;
		label.text = Mathf.CeilToInt(restTime).ToString();
	}

	public void End()
	{
		countFlag = false;
	}

	void Update()
	{
		if (!countFlag)
		{
			return;
		}
		restTime -= Time.deltaTime;
		label.text = Mathf.Max(0, Mathf.CeilToInt(restTime)).ToString();
		if (restTime <= 0f)
		{
			countFlag = false;
			for (int i = 0; i < endCallMethodList.Count; i++)
			{
				endCallMethodList[i].Send();
			}
		}
	}
}
