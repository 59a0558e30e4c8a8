/*
 * Shows the player's present list and present history in a scrolling panel. Start localizes the
 * tab labels, hides the template row, stores the panel's position and clip range, and requests the
 * present list. GetList and GetHistory both destroy the current rows and reset the panel before
 * sending their requests; their success handlers build rows with CreateIndex and then shrink the
 * clip range for short lists. History rows are greyed with no claim button, while a list result
 * also shows or hides the new label and open button by whether any row exists.
 */
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using ObveZa.MonoBehaviour.WWW;

public class GiftWinodw : MonoBehaviour 
{
	/// <summary>
	/// Vertical spacing between rows, used both to place rows and to size the clip range.
	/// </summary>
	private const float indexHeight = 105f;

	/// <summary>
	/// Captured in Start and restored before every reload, so a previous scroll position does not
	/// carry over.
	/// </summary>
	private Vector3 draggablePanelDefaultPosition;
	private Vector4 draggablePanelDefaultClipRange;
	public UIPanel draggablePanel;
	public UIPanel dragCollider;
	public UILabel giftTabLabel;
	public UILabel recordTabLabel;
	public GiftIndex indexOriginal;
	/// <summary>
	/// Rows made by CreateIndex; each reload destroys and clears them before requesting new data.
	/// </summary>
	private List<GiftIndex> indexList = new List<GiftIndex>();
	
	JsonOperation jsonOperation;
	public UILabel newLabel;
	
	public GameObject openButton;

	[Serializable]
	public class Data 
	{
		private int page_max;
		public Present[] present_list;
		
		[Serializable]
		public class Present 
		{
			public int id;
			public int userId;
			public int senderId;
			public int presentType;
			public int elementId;
			public int elementVolume;
			public int isPending;
			public string insertDatetime;
			public string presentGetTime;
			public string userMessage;
		}
	}

	void Start () 
	{
		giftTabLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "GIFT" : "プレゼント";
		recordTabLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "RECORD" : "りれき";

		if(indexOriginal.gameObject.activeSelf == true)
		{
			indexOriginal.gameObject.SetActive(false);
		}
		draggablePanelDefaultPosition = draggablePanel.transform.localPosition;
		draggablePanelDefaultClipRange = draggablePanel.clipRange;
	
		GetList();
	}

	void Update()
	{
	}
	
	void GetList()
	{
		for(int i = 0; i < indexList.Count; i++)
		{
			Destroy(indexList[i].gameObject);
		}
		indexList.Clear();

		// The SpringPanel is disabled so it cannot keep moving the panel after the position is
		// reset below.
		if(draggablePanel.GetComponent<SpringPanel>() != null)
		{
			draggablePanel.GetComponent<SpringPanel>().enabled = false;
		}

		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipRange = draggablePanelDefaultClipRange;
	
		jsonOperation = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/user/requestPresentList",
		                                   new Action(GetListSuccess),
		                                   "device_id", Global.deviceId);
	
		jsonOperation.Start();
	}

	void GetListSuccess()
	{
		Data data = jsonOperation.GetJson<Data>();
		CreateIndex(data);

		UpdatePanelClipRange();
		UpdateDragCollider();
		
		for(int i = 0; i < indexList.Count; i++)
		{
			// Unclaimed presents have no claim time to show, so that label is cleared.
			indexList[i].getTimeLabel.text = string.Empty;
		}

		// With no rows the new label and open button are both hidden; with any row both are shown.
		bool indexExistance = indexList.Count > 0;
		if(newLabel.gameObject.activeSelf != indexExistance)
		{
			newLabel.gameObject.SetActive(indexExistance);
		}
		
		if(openButton.activeSelf != indexExistance)
		{
			openButton.SetActive(indexExistance);
		}
	}
	
	void GetHistory()
	{
		for(int i = 0; i < indexList.Count; i++)
		{
			Destroy(indexList[i].gameObject);
		}
		indexList.Clear();

		if(draggablePanel.GetComponent<SpringPanel>() != null)
		{
			draggablePanel.GetComponent<SpringPanel>().enabled = false;
		}
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipRange = draggablePanelDefaultClipRange;

		jsonOperation = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/user/requestPresentHistory", 
		                                   new Action(GetHistorySuccess),
		                                   "device_id", Global.deviceId);
		
		jsonOperation.Start();
	}

	void GetHistorySuccess()
	{
		Data data = jsonOperation.GetJson<Data>();
		CreateIndex(data);
		
		for(int i = 0; i < indexList.Count; i++)
		{
			// History rows are greyed with their claim button removed, and the insert time is
			// cleared.
			indexList[i].Hide();
			indexList[i].insertTimeLabel.text = string.Empty;
		}

		UpdatePanelClipRange();
		UpdateDragCollider();
	}

	private void CreateIndex(Data data)
	{
		// Null data or a null list adds no rows, so the callers see the empty list left by the
		// reset.
		if(data == null || data.present_list == null) {
			return;
		}
		
		for(int i = 0; i < data.present_list.Length; i++)
		{
			GiftIndex index = Instantiate(indexOriginal) as GiftIndex;
			index.transform.parent = indexOriginal.transform.parent;
			index.transform.localScale = indexOriginal.transform.localScale;
			// Each row is offset by the number of rows already made, so the third row (count 2)
			// sits 210 units below the template.
			index.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
			index.gameObject.SetActive(true);
			index.textLabel.text = data.present_list[i].userMessage;
			index.insertTimeLabel.text = data.present_list[i].insertDatetime;
			index.getTimeLabel.text = data.present_list[i].presentGetTime;
			index.id = data.present_list[i].id;
			index.presentType = data.present_list[i].presentType;
			index.elementId = data.present_list[i].elementId;
			index.elementVolume = data.present_list[i].elementVolume;
			index.getCountLabel.text = index.elementVolume.ToString();
			switch ((BuyButton.Category)index.presentType) 
			{
			case BuyButton.Category.StarBubble:
				index.icon.spriteName = "block_26_1";
				break;
			case BuyButton.Category.LifeLimitPlus:
				index.icon.spriteName = "add_life";
				break;
			case BuyButton.Category.BombBubble:
				index.icon.spriteName = "block_18_1";
				break;
			case BuyButton.Category.AllColorBubble:
				index.icon.spriteName = "block_19_1";
				break;
			case BuyButton.Category.SameColorBubble:
				index.icon.spriteName = "block_22_1";
				break;
			case BuyButton.Category.ContinueTicket:
				index.icon.spriteName = "ball";
				break;
			case BuyButton.Category.LifeUp:
				index.icon.spriteName = "life";
				break;
			case BuyButton.Category.StageUnlock:
				index.icon.spriteName = "frame_6_1";
				break;
			case BuyButton.Category.DifficultStageUnlock:
				index.icon.spriteName = "frame_6_6";
				break;
			case BuyButton.Category.Diamond_1:
				index.icon.spriteName = "diamond";
				break;
			case BuyButton.Category.WednesdayEventStageUnlock:
				index.icon.spriteName = "frame_6_7";
				break;
			// An unknown present type replaces the message with a not-supported text and destroys
			// the claim button, so the row cannot be claimed.
			default:
				index.textLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "Version not supported" : "バージョン未対応";
				Destroy(index.getButton.gameObject);
				break;
			}

			indexList.Add(index);
		}
	}
	
	private void UpdatePanelClipRange()
	{
		// With fewer than 5 rows the height becomes 105n+30 and the centre -52.5n+15, so 2 rows
		// give centre -90 and height 240; 5 or more keep the default range restored before the
		// request.
		if(indexList.Count < 5)
		{
			draggablePanel.clipRange = new Vector4(
				draggablePanel.clipRange.x,
				indexHeight * indexList.Count * -0.5f + 15f,
				draggablePanel.clipRange.z,
				indexHeight * indexList.Count + 30f
			);
		}
	}
	
	private void UpdateDragCollider()
	{
	}
	
	/// <summary>
	/// Hides the new label before reloading the present list.
	/// </summary>
	private void ClickOpenButton()
	{
		if(newLabel.gameObject.activeSelf)
		{
			newLabel.gameObject.SetActive(false);
		}
		GetList();
	}
}
