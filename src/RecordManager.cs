/*
 * Builds a records and trophies screen with two tabs. Start shows the record tab. Then InitRecord
 * and InitTrophy each clone a hidden template row once per entry and stack the clones downward,
 * and nothing rebuilds them later. Records show play time, login count and the number of
 * stageStars entries from SaveData, and every frame Update rewrites the play-time row from
 * MainManager's running total. Each trophy is a title plus a sprite drawn at full alpha when its
 * threshold on one of those saved values is met, and at 0.3 alpha otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RecordManager : MonoBehaviour
{
	#region variable

	//vector.
	Vector3 tempVec;

	//scroll.
	public Camera draggableCamera;

	//tab.
	public GameObject recordTabFilter;
	public GameObject trophyTabFilter;
	public GameObject recordWindow;
	public GameObject trophyWindow;
	/// <summary>
	/// True while the record tab is current. It starts false, so the first SwitchTab("Record") is
	/// not skipped.
	/// </summary>
	bool recordWindowFlag;

	//record.
	public RecordIndex recordIndexOriginal;
	/// <summary>
	/// Spacing between record rows, set in the inspector; row i sits i times this below the
	/// template.
	/// </summary>
	public float recordIndexHeight;
	List<RecordIndex> recordIndexList = new List<RecordIndex>();

	//trophy.
	public TrophyIndex trophyIndexOriginal;
	List<TrophyIndex> trophyIndexList = new List<TrophyIndex>();
	public float trophyIndexHeight;

	#endregion variable
	#region update

	void Awake()
	{
		MainManager.instance.AllSpriteTranslationJapanese();
	}

	void Start()
	{
		InitTab();
		InitRecord();
		InitTrophy();
	}

	void Update()
	{
		UpdateRecord();
	}

	#endregion update
	#region event

	#region tab

	void InitTab()
	{
		SwitchTab("Record");
	}

	void SwitchTab(string tabName)
	{
		// The camera reset runs before the guard, so pressing the current tab still returns the
		// draggable camera to zero.
		draggableCamera.transform.localPosition = Vector3.zero;

		// Each case returns when its tab is already current. A name matching no case just
		// reapplies the current state.
		switch(tabName)
		{
			case "Record":
				if(recordWindowFlag)
				{
					return;
				}
				recordWindowFlag = true;
				break;
			
			case "Trophy":
				if(!recordWindowFlag)
				{
					return;
				}
				recordWindowFlag = false;
				break;
		}

		// The current tab's filter is hidden and the other tab's filter is shown.
		if(recordWindowFlag)
		{
			if(recordTabFilter.activeSelf == true)
			{
				recordTabFilter.SetActive(false);
			}
			if(trophyTabFilter.activeSelf == false)
			{
				trophyTabFilter.SetActive(true);
			}
		}
		else
		{
			if(recordTabFilter.activeSelf == false)
			{
				recordTabFilter.SetActive(true);
			}
			if(trophyTabFilter.activeSelf == true)
			{
				trophyTabFilter.SetActive(false);
			}
		}

		// Only the current tab's window stays active.
		if(!recordWindowFlag)
		{
			if(recordWindow.activeSelf)
			{
				recordWindow.SetActive(false);
			}
			if(!trophyWindow.activeSelf)
			{
				trophyWindow.SetActive(true);
			}
		}
		else
		{
			if(!recordWindow.activeSelf)
			{
				recordWindow.SetActive(true);
			}
			if(trophyWindow.activeSelf)
			{
				trophyWindow.SetActive(false);
			}
		}
	}
	#endregion tab
	#region record

	void InitRecord()
	{
		// Made active so clones start active, since Instantiate copies the active state.
		if(!recordIndexOriginal.gameObject.activeSelf)
		{
			recordIndexOriginal.gameObject.SetActive(true);
		}

		//play time.
		AddRecordIndex("Play time", TimeSpan.FromSeconds((int)SaveData.instance.data.playTime).ToString());
		
		//login times.
		AddRecordIndex("Logins", SaveData.instance.data.loginTotal.ToString());
		
		//clear stage.
		AddRecordIndex("Clear stage", SaveData.instance.data.stageStars.Count.ToString());

		// Hidden after cloning so the template itself is not shown as an extra row.
		if(recordIndexOriginal.gameObject.activeSelf)
		{
			recordIndexOriginal.gameObject.SetActive(false);
		}

		// Rows are placed in the order added. With a height of 40, the three rows sit at the
		// template's y, 40 below and 80 below.
		for(int i=0; i<recordIndexList.Count;i++)
		{
			tempVec = recordIndexList[i].transform.localPosition;
			tempVec.y = recordIndexOriginal.transform.localPosition.y-(i*recordIndexHeight);
			recordIndexList[i].transform.localPosition = tempVec;
		}
	}

	void UpdateRecord()
	{
		// Index 0 is the play-time row because InitRecord adds it first. The cast drops fractions
		// and TimeSpan prints hours:minutes:seconds, so 3725.9 seconds shows as 01:02:05.
		recordIndexList[0].valueText.text = TimeSpan.FromSeconds((int)MainManager.instance.playTimeTotal).ToString();
	}

	/// <summary>
	/// Clones the template under the same parent. The parent is set before copying local position
	/// and scale so they are read relative to it, and the row is appended so list order matches
	/// screen order.
	/// </summary>
	void AddRecordIndex(string titleText, string valueText)
	{
		GameObject go = Instantiate(recordIndexOriginal.gameObject) as GameObject;
		RecordIndex re = go.GetComponent<RecordIndex>();
		re.transform.parent = recordIndexOriginal.transform.parent;
		re.transform.localPosition = recordIndexOriginal.transform.localPosition;
		re.transform.localScale = recordIndexOriginal.transform.localScale;
		re.titleText.text = titleText;
		re.valueText.text = valueText;
		recordIndexList.Add(re);
	}
	#endregion record
	#region trophy

	/// <summary>
	/// Play-time thresholds are in seconds at 3600 per hour, so the 3 hour trophy needs 10800; with
	/// a saved playTime of 4000, only the 1 hour trophy is lit. Unlike the record row, these use
	/// the saved value rather than MainManager's running total, and they are not refreshed after
	/// Start.
	/// </summary>
	void InitTrophy()
	{
		if(!trophyIndexOriginal.gameObject.activeSelf)
		{
			trophyIndexOriginal.gameObject.SetActive(true);
		}

		//trophy.
		//1 hour play.
		AddTrophyIndex("1 hour play", (SaveData.instance.data.playTime >= 3600.0));
		
		//3 hour play.
		AddTrophyIndex("3 hour play", (SaveData.instance.data.playTime >= 10800.0));
		
		//5 hour play.
		AddTrophyIndex("5 hour play", (SaveData.instance.data.playTime >= 18000.0));

		//7 hour play.
		AddTrophyIndex("7 hour play", (SaveData.instance.data.playTime >= 25200.0));
		
		//10 hour play.
		AddTrophyIndex("10 hour play", (SaveData.instance.data.playTime >= 36000.0));

		//15 hour play.
		AddTrophyIndex("15 hour play", (SaveData.instance.data.playTime >= 54000.0));

		//20 hour play.
		AddTrophyIndex("20 hour play", (SaveData.instance.data.playTime >= 72000.0));

		//30 hour play.
		AddTrophyIndex("30 hour play", (SaveData.instance.data.playTime >= 108000.0));

		//40 hour play.
		AddTrophyIndex("40 hour play", (SaveData.instance.data.playTime >= 144000.0));

		//50 hour play.
		AddTrophyIndex("50 hour play", (SaveData.instance.data.playTime >= 180000.0));

		//60 hour play.
		AddTrophyIndex("60 hour play", (SaveData.instance.data.playTime >= 216000.0));

		//75 hour play.
		AddTrophyIndex("75 hour play", (SaveData.instance.data.playTime >= 270000.0));

		//100 hour play.
		AddTrophyIndex("100 hour play", (SaveData.instance.data.playTime >= 360000.0));

		//150 hour play.
		AddTrophyIndex("150 hour play", (SaveData.instance.data.playTime >= 540000.0));

		//300 hour play.
		AddTrophyIndex("300 hour play", (SaveData.instance.data.playTime >= 1080000.0));

		//3 login.
		AddTrophyIndex("3 logins", (SaveData.instance.data.loginTotal >= 3));

		//5 login.
		AddTrophyIndex("5 logins", (SaveData.instance.data.loginTotal >= 5));
		
		//10 login.
		AddTrophyIndex("10 logins", (SaveData.instance.data.loginTotal >= 10));

		//20 login.
		AddTrophyIndex("20 logins", (SaveData.instance.data.loginTotal >= 20));

		//30 login.
		AddTrophyIndex("30 logins", (SaveData.instance.data.loginTotal >= 30));

		//50 login.
		AddTrophyIndex("50 logins", (SaveData.instance.data.loginTotal >= 50));

		//100 login.
		AddTrophyIndex("100 logins", (SaveData.instance.data.loginTotal >= 100));

		//150 login.
		AddTrophyIndex("150 logins", (SaveData.instance.data.loginTotal >= 150));

		//200 login.
		AddTrophyIndex("200 logins", (SaveData.instance.data.loginTotal >= 200));

		//300 login.
		AddTrophyIndex("300 logins", (SaveData.instance.data.loginTotal >= 300));

		//400 login.
		AddTrophyIndex("400 logins", (SaveData.instance.data.loginTotal >= 400));

		//500 login.
		AddTrophyIndex("500 logins", (SaveData.instance.data.loginTotal >= 500));

		//600 login.
		AddTrophyIndex("600 logins", (SaveData.instance.data.loginTotal >= 600));

		//750 login.
		AddTrophyIndex("750 logins", (SaveData.instance.data.loginTotal >= 750));

		//1000.
		AddTrophyIndex("1000 logins", (SaveData.instance.data.loginTotal >= 1000));

		//3 stage clear.
		AddTrophyIndex("3 stage clear", (SaveData.instance.data.stageStars.Count >= 3));

		//5 stage clear.
		AddTrophyIndex("5 stage clear", (SaveData.instance.data.stageStars.Count >= 5));

		//10 stage clear.
		AddTrophyIndex("10 stage clear", (SaveData.instance.data.stageStars.Count >= 10));

		//15 stage clear.
		AddTrophyIndex("15 stage clear", (SaveData.instance.data.stageStars.Count >= 15));

		//20 stage clear.
		AddTrophyIndex("20 stage clear", (SaveData.instance.data.stageStars.Count >= 20));

		//30 stage clear.
		AddTrophyIndex("30 stage clear", (SaveData.instance.data.stageStars.Count >= 30));

		//40 stage clear.
		AddTrophyIndex("40 stage clear", (SaveData.instance.data.stageStars.Count >= 40));

		//50 stage clear.
		AddTrophyIndex("50 stage clear", (SaveData.instance.data.stageStars.Count >= 50));

		//60 stage clear.
		AddTrophyIndex("60 stage clear", (SaveData.instance.data.stageStars.Count >= 60));

		//70 stage clear.
		AddTrophyIndex("70 stage clear", (SaveData.instance.data.stageStars.Count >= 70));

		//80 stage clear.
		AddTrophyIndex("80 stage clear", (SaveData.instance.data.stageStars.Count >= 80));

		//100 stage clear.
		AddTrophyIndex("100 stage clear", (SaveData.instance.data.stageStars.Count >= 100));

		//110 stage clear.
		AddTrophyIndex("110 stage clear", (SaveData.instance.data.stageStars.Count >= 110));

		//120 stage clear.
		AddTrophyIndex("120 stage clear", (SaveData.instance.data.stageStars.Count >= 120));

		//150 stage clear.
		AddTrophyIndex("150 stage clear", (SaveData.instance.data.stageStars.Count >= 150));

		// Hidden after cloning so the template itself is not shown as an extra row.
		if(trophyIndexOriginal.gameObject.activeSelf)
		{
			trophyIndexOriginal.gameObject.SetActive(false);
		}

		// Same stacking as the record rows, using trophyIndexHeight.
		for(int i=0; i<trophyIndexList.Count;i++)
		{
			tempVec = trophyIndexList[i].transform.localPosition;
			tempVec.y = trophyIndexOriginal.transform.localPosition.y-(i*trophyIndexHeight);
			trophyIndexList[i].transform.localPosition = tempVec;
		}
	}

	/// <summary>
	/// Same clone-and-place steps as AddRecordIndex.
	/// </summary>
	void AddTrophyIndex(string titleText, bool trophyFlag)
	{
		GameObject go = Instantiate(trophyIndexOriginal.gameObject) as GameObject;
		TrophyIndex tr = go.GetComponent<TrophyIndex>();
		tr.transform.parent = trophyIndexOriginal.transform.parent;
		tr.transform.localPosition = trophyIndexOriginal.transform.localPosition;
		tr.transform.localScale = trophyIndexOriginal.transform.localScale;
		tr.titleText.text = titleText;
		// Earned trophies stay full white; unearned ones are white at 30% alpha, so they look
		// faded.
		tr.trophy.color = trophyFlag ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.3f);
		trophyIndexList.Add(tr);
	}

	#endregion trophy

	#endregion event
}
