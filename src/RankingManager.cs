/*
 * Drives a ranking screen that lists players by star total or by points. Start hides the message
 * window, selects the star ranking and calls SwitchTab, which updates the tab flags, toggles the
 * tab and period objects and starts a JSON request for that ranking. On success the reply becomes
 * rankList, the player's own rank is shown in star mode, and CreateIndexList rebuilds the rows by
 * cloning indexOriginal. On failure an error is shown and the star tab is forced. The same screen
 * edits the saved user name and picks the scene the back button loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Basic.Data;

public class RankingManager : MonoBehaviour
{
	#region variable

	/// <summary>
	/// Scratch copy of a row's localPosition, since a transform's position y cannot be set in
	/// place.
	/// </summary>
	Vector3 vecTemp;

	//index.
	const int indexMax = 100;
	public RankingIndex indexOriginal;
	List<RankingIndex> indexList = new List<RankingIndex>();
	/// <summary>
	/// Vertical gap between rows in local units; row n, counted from 0, sits this many units times
	/// n below the template.
	/// </summary>
	const float indexHeight = 90.0f;

	//scroll.
	public UIPanel dragPanel;

	//net.
	public RankList rankList;

	//tab.
	public GameObject localFilter;
	public GameObject worldFilter;
	public GameObject starFilter;
	public GameObject yesterdayFilter;
	public GameObject todayFilter;
	public GameObject allFillter;
	/// <summary>
	/// Sent to the server as its int value: All 0, Today 1, Yesterday 2.
	/// </summary>
	Period period;
	public GameObject periodGameobject;
	/// <summary>
	/// When set, CreateIndexList builds rows from saved scores instead of the downloaded list.
	/// </summary>
	bool localFlag;
	bool starRankingFlag;

	JsonOperation operation;

	//self rank.
	public GameObject selfRankGameObject;
	public UILabel selfRankLabel;
	int selfRank = -1;
	
	//appear.
	public GameObject messageWindow;
	public UILabel messageText;

	//fillter.
	public GameObject touchFillter;

	//input.
	public UIInput uiInput;
	#endregion variable
	#region update

	void Awake()
	{
		MainManager.instance.AllSpriteTranslationJapanese();
	}

	void Start()
	{
		StartIndexList();
		StartTab();
		StartMessageWindow();
		StartUserName();
	}

	void Update ()
	{
		UpdateMessageWindow();
	}

	#endregion update
	#region event

	void StartIndexList()
	{
	}

	/// <summary>
	/// Destroys every row from the last build first, so repeated loads do not stack rows.
	/// </summary>
	public void CreateIndexList()
	{
		int i;
		for(i=0;i<indexList.Count;i++)
		{
			ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
		}
		indexList.Clear();

		// The template is made active so its clones start active; it is hidden again once the rows
		// exist.
		if(!indexOriginal.gameObject.activeSelf)
		{
			indexOriginal.gameObject.SetActive(true);
		}

		// Local mode replaces rankList with saved scores in stored order; rankNo here counts from
		// 0.
		if(localFlag)
		{
			rankList = new RankList();
			List<Tbl_Score> db = SaveData.instance.GetScore();
			rankList.rankList = new RankList.Rank[db.Count];
			for(i=0;i<db.Count;i++)
			{
				rankList.rankList[i] = new RankList.Rank();
				rankList.rankList[i].countryCode = db[i].CountryCode;
				rankList.rankList[i].insertTime = db[i].InsertTime;
				rankList.rankList[i].point = db[i].Score;
				rankList.rankList[i].userName = db[i].Name;
				rankList.rankList[i].rankNo = i;
			}
		}

		// Star rankings show a value as ★12, point rankings as 12pt.
		string star = starRankingFlag ? "★" : string.Empty;
		string pt = starRankingFlag ? string.Empty : "pt";

		for(i=0;i<rankList.rankList.Length;i++)
		{
			// Zero-point entries get no row but still use up a rank number, because the label uses
			// i+1: if the second entry is zero, the next shown row is labelled 3th.
			if(rankList.rankList[i].point == 0)
			{
				continue;
			}

			GameObject go = Object.Instantiate(indexOriginal.gameObject) as GameObject;
			// The parent is set before copying local position and scale, so those values are taken
			// relative to the shared parent.
			go.transform.parent = indexOriginal.transform.parent;
			go.transform.localPosition = indexOriginal.transform.localPosition;
			go.transform.localScale = indexOriginal.transform.localScale;

			RankingIndex index = go.GetComponent<RankingIndex>();
			indexList.Add(index);
			if(rankList.rankList[i] != null)
			{
				index.playerName.text = rankList.rankList[i].userName;
				index.rank.text = (i+1).ToString()+"th";
				index.date.text = rankList.rankList[i].insertTime;
				index.point.text = star+rankList.rankList[i].point.ToString()+pt;
				index.country.text = rankList.rankList[i].countryCode;
				// The flag sprite is looked up by the lower-cased country code.
				index.countrySprite.spriteName = rankList.rankList[i].countryCode.ToLower();
			}

			vecTemp = index.transform.localPosition;
			// Uses the count after Add, so skipped entries leave no gap: the third shown row sits
			// 180 below the template.
			vecTemp.y = indexOriginal.transform.localPosition.y-((indexList.Count-1)*indexHeight);
			index.transform.localPosition = vecTemp;
		}
		indexOriginal.gameObject.SetActive(false);
	}	

	/// <summary>
	/// Starts on the Today period and the star ranking. The empty name matches no case, so
	/// SwitchTab only applies this state and loads.
	/// </summary>
	void StartTab()
	{
		period = Period.Today;
		starRankingFlag = true;
		SwitchTab(string.Empty);
	}

	void SwitchTab(string tabName)
	{
		// Each case returns early when its tab is already current, which avoids a reload. Period
		// tabs are ignored in local mode.
		switch(tabName)
		{
			// Local keeps the current star or world choice, so the request below still runs. Its
			// success handler then builds rows from saved scores.
			case "Local":
				if(localFlag)
				{
					return;
				}
				localFlag = true;
				break;

			case "Star":
				if(starRankingFlag && !localFlag)
				{
					return;
				}
				starRankingFlag = true;
				localFlag = false;
				break;

			case "World":
				if(!starRankingFlag && !localFlag)
				{
					return;
				}
				starRankingFlag = false;
				localFlag = false;
				break;

			case "Yesterday":
				if(localFlag || (period == Period.Yesterday))
				{
					return;
				}
				period = Period.Yesterday;
				break;

			case "Today":
				if(localFlag || (period == Period.Today))
				{
					return;
				}
				period = Period.Today;
				break;

			case "All":
				if(localFlag || (period == Period.All))
				{
					return;
				}
				period = Period.All;
				break;
		}

		// Star mode hides starFilter, shows worldFilter and hides the period group. World mode
		// does the reverse and also hides the self-rank line.
		if(starRankingFlag)
		{
			if(starFilter.activeSelf)
			{
				starFilter.SetActive(false);
			}
			if(!worldFilter.activeSelf)
			{
				worldFilter.SetActive(true);
			}
			if(periodGameobject.activeSelf)
			{
				periodGameobject.SetActive(false);
			}
		}
		else
		{
			if(!starFilter.activeSelf)
			{
				starFilter.SetActive(true);
			}
			if(worldFilter.activeSelf)
			{
				worldFilter.SetActive(false);
			}
			if(!periodGameobject.activeSelf)
			{
				periodGameobject.SetActive(true);
			}
			if(selfRankGameObject.activeSelf)
			{
				selfRankGameObject.SetActive(false);
			}
		}

		// Each period object is hidden only while the world ranking shows that period. Otherwise
		// it is shown, which includes all of star mode.
		if(!starRankingFlag && (period == Period.Yesterday))
		{
			if(yesterdayFilter.activeSelf)
			{
				yesterdayFilter.SetActive(false);
			}
		}
		else
		{
			if(!yesterdayFilter.activeSelf)
			{
				yesterdayFilter.SetActive(true);
			}
		}

		if(!starRankingFlag && (period == Period.Today))
		{
			if(todayFilter.activeSelf)
			{
				todayFilter.SetActive(false);
			}
		}
		else
		{
			if(!todayFilter.activeSelf)
			{
				todayFilter.SetActive(true);
			}
		}

		if(!starRankingFlag && (period == Period.All))
		{
			if(allFillter.activeSelf)
			{
				allFillter.SetActive(false);
			}
		}
		else
		{
			if(!allFillter.activeSelf)
			{
				allFillter.SetActive(true);
			}
		}

		if(!starRankingFlag)
		{
			LoadWebData();
		}
		else
		{
			LoadWebDataStar();
		}
	}
	#region data

	void LoadWebData()
	{
		// The reply goes to LoadWebDataSuccess or LoadWebDataFailure. The loading message leaves
		// touchFillter active, so a tap cannot close it.
		operation = JsonManager.Create
		(
			"https://ranking.example/rest/battle/loadRankingList",
			LoadWebDataSuccess, LoadWebDataFailure,
			"device_id", Global.deviceId,
			"country_code", Global.country,
			"period", ((int)period).ToString(),
			"sort_type", "2"
		);
		operation.Start();
		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// Same as LoadWebData but sends no period.
	/// </summary>
	void LoadWebDataStar()
	{
		operation = JsonManager.Create
		(
			"https://ranking.example/rest/battle/loadStarRankingList", 
			LoadWebDataSuccess, LoadWebDataFailure,
			"device_id", Global.deviceId,
			"country_code", Global.country,
			"sort_type", "2"
		);
		operation.Start();
		OpenMessageWindow("Loading...", true);
	}

	void LoadWebDataSuccess()
	{
		// A reply that does not parse as RankList is handled as a failure, and the old rows stay.
		if(operation.GetJson<RankList>() == null)
		{
			LoadWebDataFailure();
			return;
		}

		rankList = operation.GetJson<RankList>();
		selfRank = rankList.selfRank;

		// Own rank appears only in star mode. It shows as a number only when selfRank is above 0
		// and the player has at least one stage star; otherwise the out-of-range text is used.
		if(starRankingFlag)
		{
			// MainManager's language check picks the Japanese or English text.
			if(MainManager.instance.GetLanguageIsJapanese(false))
			{
				if((selfRank > 0) && (WorldManager.getStageStarsNumAll() > 0))
				{
					selfRankLabel.text = "現在の順位 : [2222FF]"+selfRank+"位";
				}
				else
				{
					selfRankLabel.text = "現在の順位 : [2222FF]圏外";
				}
			}
			else
			{
				if((selfRank > 0) && (WorldManager.getStageStarsNumAll() > 0))
				{
					selfRankLabel.text = "Your rank : [2222FF]"+selfRank;
				}
				else
				{
					selfRankLabel.text = "Your rank : [2222FF]out of range";
				}
			}
			if(!selfRankGameObject.activeSelf)
			{
				selfRankGameObject.SetActive(true);
			}
		}

		// Cleared before the rebuild; a later tab switch creates a new operation.
		operation = null;

		CreateIndexList();
		CloseMessageWindow();

		// Sets the panel's clip center y to 15 and moves the panel to zero, so each rebuilt list
		// is shown from the same starting place.
		dragPanel.clipRange = new Vector4(dragPanel.clipRange.x, 15.0f, dragPanel.clipRange.z, dragPanel.clipRange.w);
		dragPanel.transform.localPosition = Vector3.zero;
	}

	void LoadWebDataFailure()
	{
		// Forcing the star tab makes a failed world load fall back to one star request. If the
		// star tab is already current, SwitchTab returns at once, so failures do not repeat.
		OpenMessageWindow("Network error", false);
		SwitchTab("Star");
	}
	#endregion data

	#region message window

	void StartMessageWindow()
	{
		CloseMessageWindow();
	}

	/// <summary>
	/// A mouse-button release closes the window only while touchFillter is inactive.
	/// OpenMessageWindow sets that state for messages opened with fillterFlag false, such as the
	/// network error.
	/// </summary>
	void UpdateMessageWindow()
	{
		if(touchFillter.activeSelf == false)
		{
			if(Input.GetMouseButtonUp(0))
			{
				CloseMessageWindow();
			}
		}
	}

	void OpenMessageWindow(string message, bool fillterFlag)
	{
		if(messageWindow.activeSelf == false)
		{
			messageWindow.SetActive(true);
		}
		if(touchFillter.activeSelf != fillterFlag)
		{
			touchFillter.SetActive(fillterFlag);
		}
		messageText.text = message;
	}

	void CloseMessageWindow()
	{
		if(messageWindow.activeSelf == true)
		{
			messageWindow.SetActive(false);
		}
		// Closing always leaves touchFillter active, so taps close nothing until a message is
		// opened with fillterFlag false.
		if(touchFillter.activeSelf == false)
		{
			touchFillter.SetActive(true);
		}
	}
	#endregion message window

	#region user name

	void StartUserName()
	{
		uiInput.text = SaveData.instance.data.userName;
	}

	/// <summary>
	/// Writes the input text into save data, saves it, then calls MainManager.InitUserStatus.
	/// </summary>
	public void SaveUserName()
	{
		SaveData.instance.data.userName = uiInput.text;
		SaveData.instance.Save();
		MainManager.instance.InitUserStatus();
	}
	#endregion user name
	#region back

	void TouchBackButton()
	{
		// Loads stage select when MainManager.stageSelectToRankingFlag is set, and the title scene
		// otherwise.
		if(MainManager.instance.stageSelectToRankingFlag)
		{
			SceneManager.instance.Load("StageSelect000");
		}
		else
		{
			SceneManager.instance.Load("Title");
		}
	}
	#endregion back
	#endregion event
	#region class

	[System.Serializable]
	public class RankList
	{
		public Rank[] rankList;
		public int selfRank;

		[System.Serializable]
		public class Rank
		{
			public int rankNo;
			public int point;
			public string userName;
			public string countryCode;
			public string insertTime;
		}
	}
	#endregion class
	#region enum

	enum Period
	{
		All,
		Today,
		Yesterday,
	}
	#endregion enum
}
