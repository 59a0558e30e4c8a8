/*
 * Drives an event screen with three tabs: event information, a star ranking and a reward list,
 * each filled from a web JSON request. SwitchTab records the chosen tab, hides the other tabs
 * through hideOtherTab, then starts that tab's request. Each success callback parses the reply,
 * builds rows by cloning a hidden template and shows the tab's content; each failure callback
 * shows an error. The static eventId links the tabs: the information reply or CheckEvent sets it,
 * and the ranking and reward requests do not run while it is negative.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class EventRankingManager : MonoBehaviour {

	private const int indexMax = 100;
	/// <summary>
	/// Vertical spacing between ranking rows in local units; row n (from zero) sits n * 90 below
	/// the template.
	/// </summary>
	private const float indexHeight = 90f;

	/// <summary>
	/// Vertical spacing between reward rows, used the same way as indexHeight.
	/// </summary>
	private const float rewardIndexHeight = 105f;

	private Vector3 vecTemp;
	public UISprite howToSprite;
	public UISprite rankSprite;
	public UISprite giftSprite;

	public RankingIndex indexOriginal;
	/// <summary>
	/// Holds the last parsed ranking reply; CreateIndexList reads its entry array.
	/// </summary>
	public RankList rankList;
	private List<RankingIndex> indexList = new List<RankingIndex>();
	public GameObject howToFilter;
	public GameObject giftFilter;
	public GameObject starFilter;

	JsonOperation operation;
	public GameObject rankingListGameObject;
	/// <summary>
	/// Rank taken from the last ranking reply; only values above zero are shown as a number,
	/// anything else is shown as out of range.
	/// </summary>
	public int selfRank = -1;
	/// <summary>
	/// Cap on how many ranking entries are turned into rows, even if the reply holds more.
	/// </summary>
	private int rankMax = 200;
	public UILabel selfRankLabel;
	public GameObject messageWindow;
	public UILabel messageText;
	public GameObject touchFillter;
	public EventInformation EventInfo;
	JsonOperation operationInformation;
	public GameObject informationWindow;
	public UILabel informationLabel;
	public EventReward eventReward;
	JsonOperation operationReward;
	public GameObject rewardWindow;
	public UILabel rewardLabel;
	public RewardIndex rewardIndexOriginal;
	List<RewardIndex> rewardIndexList = new List<RewardIndex>();
	/// <summary>
	/// Static so CheckEvent can run without a scene instance; its callbacks read the reply from
	/// this field.
	/// </summary>
	private static JsonOperation operationCheckEvent;

	/// <summary>
	/// Rebuilds the ranking rows from rankList. Old rows are destroyed first so repeated loads
	/// don't stack copies. The template is activated while cloning so the clones start active, then
	/// hidden again at the end.
	/// </summary>
	public void CreateIndexList () {
		for (int i = 0; i < indexList.Count; i++) {
			indexList[i].gameObject.SetActive (false);
			ObveZa.Basic.GameObject.Destroy (indexList[i].gameObject);
		}
		indexList.Clear ();
		
		if (!indexOriginal.gameObject.activeSelf) {
			indexOriginal.gameObject.SetActive(true);
		}
		Debug.Log ("なっ子" + rankList.EventUserRankDtoList.Length);

		// Takes the smaller of the cap and the reply length, so a reply of 50 entries gives 50
		// rows and one of 300 gives 200.
		int rowMax = Mathf.Min (rankMax, rankList.EventUserRankDtoList.Length);
		for (int i = 0; i < rowMax; i++) {
			// Entries with zero points get no row.
			if (rankList.EventUserRankDtoList[i].userValue == 0) {
				continue;
			}
			GameObject obj = (GameObject)GameObject.Instantiate (indexOriginal.gameObject);
			obj.transform.parent = indexOriginal.transform.parent;
			obj.transform.localPosition = indexOriginal.transform.localPosition;
			obj.transform.localScale = indexOriginal.transform.localScale;
			RankingIndex index = obj.GetComponent<RankingIndex>();
			indexList.Add (index);
			if (rankList.EventUserRankDtoList[i] != null) {
				index.playerName.text = rankList.EventUserRankDtoList[i].userName;
				// The rank text comes from the array position, so a skipped zero-point entry still
				// uses up its number.
				index.rank.text = (i + 1).ToString () + "th";
				index.date.text = string.Empty;
				index.point.text = "★" + rankList.EventUserRankDtoList[i].userValue.ToString ();
				index.country.text = rankList.EventUserRankDtoList[i].countryCode;
				index.countrySprite.spriteName = rankList.EventUserRankDtoList[i].countryCode.ToLower ();
			}
			
			vecTemp = index.transform.localPosition;
			// Position comes from the count of rows actually added, not from i, so skipped entries
			// leave no gap; the third added row lands 180 below the template.
			vecTemp.y = indexOriginal.transform.localPosition.y - (indexList.Count - 1) * indexHeight;
			index.transform.localPosition = vecTemp;
			
		}

		indexOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shared by every instance and by the static CheckEvent; -1 means no current event is known.
	/// </summary>
	public static int eventId = -1;

	// Use this for initialization
	void Awake () {
	}

	void Start () {
		MainManager.instance.AllSpriteTranslationJapanese();
		StartIndexList ();
		StartTab ();
		StartMessageWindow ();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateMessageWindow ();
	}

	void StartIndexList () {
	}

	void StartTab () {
		howToSprite.spriteName = MainManager.instance.GetLanguageIsJapanese (false) ? "ev_how_jp" : "ev_how";
		rankSprite.spriteName = MainManager.instance.GetLanguageIsJapanese (false) ? "ev_rank_jp" : "ev_rank";
		giftSprite.spriteName = MainManager.instance.GetLanguageIsJapanese (false) ? "ev_gift_jp" : "ev_gift";

		if (rewardIndexOriginal.gameObject.activeSelf) {
			rewardIndexOriginal.gameObject.SetActive (false);
		}

		// tabMode starts as Max, so this first call is never skipped and the information request
		// runs on scene start.
		SwitchTab ("HowTo");
	}

	/// <summary>
	/// Max is not a real tab; it marks that no tab has been chosen yet.
	/// </summary>
	enum TabMode {
		HowTo,
		Star,
		Gift,
		Max,
	}
	TabMode tabMode = TabMode.Max;
	/// <summary>
	/// Switching to the tab that is already selected returns without reloading. Otherwise the mode
	/// is set before the request starts, so a failure handler calling back with the same name
	/// returns at once.
	/// </summary>
	void SwitchTab (string tabName) {
		switch (tabName) {
		case "HowTo":
			if (tabMode == TabMode.HowTo) {
				return;
			}
			tabMode = TabMode.HowTo;
			hideOtherTab (howToFilter);
			LoadWebDataInformation ();
			break;
		case "Star":
			if (tabMode == TabMode.Star) {
				return;
			}
			tabMode = TabMode.Star;
			hideOtherTab (starFilter);
			LoadWebDataStar ();
			break;
		case "Gift":
			if (tabMode == TabMode.Gift) {
				return;
			}
			tabMode = TabMode.Gift;
			hideOtherTab (giftFilter);
			LoadWebDataReward ();
			break;
		}
	}

	/// <summary>
	/// The filter of every tab other than mainObject is turned on and that tab's content is hidden.
	/// The selected tab's filter is turned off. Its content is left for the success callback to
	/// show.
	/// </summary>
	void hideOtherTab (GameObject mainObject) {
		if (mainObject != howToFilter) {
			if (!howToFilter.activeSelf) {
				howToFilter.SetActive(true);
			}
			if (informationWindow.activeSelf) {
				informationWindow.SetActive(false);
			}
		}

		if (mainObject != starFilter) {
			if (!starFilter.activeSelf) {
				starFilter.SetActive(true);
			}
			if (rankingListGameObject.activeSelf) {
				rankingListGameObject.SetActive(false);
			}
		}

		if (mainObject != giftFilter) {
			if (!giftFilter.activeSelf) {
				giftFilter.SetActive(true);
			}
			if (rewardWindow.activeSelf) {
				rewardWindow.SetActive(false);
			}
		}

		if (mainObject.activeSelf) {
			mainObject.SetActive (false);
		}
	}

	void LoadWebDataStar () {
		// Without a known event id no request is made and the error message is shown at once.
		if (eventId < 0) {
			LoadWebDataFailure ();
			return;
		}
		
		operation = JsonManager.Create (
			"https://api.game.example/bubble4web/rest/battle/LoadEventUserRank",
			LoadWebDataSuccess,
			LoadWebDataFailure,
			new string[] { "device_id", Global.deviceId, "event_id", eventId.ToString (), "type_id", "4" }
		);
		operation.Start ();
		// Passing true keeps the touch filter on, so a click cannot close the loading message.
		OpenMessageWindow ("Loading...", true);
	}
	
	void LoadWebDataSuccess () {
		// A null parse is routed to the failure path, which leaves the previous rankList in place.
		var result = operation.GetJson<RankList> ();
		if (result == null) {
			LoadWebDataFailure ();
			return;
		}
		rankList = result;
		selfRank = rankList.SelfUserRankDto.userRank;
		if (MainManager.instance.GetLanguageIsJapanese (false)) {
			if (selfRank > 0) {
				selfRankLabel.text = "現在の順位 : [2222FF]" + selfRank + "位";
			} else {
				selfRankLabel.text = "現在の順位 : [2222FF]圏外";
			}
		} else {
			if (selfRank > 0) {
				selfRankLabel.text = "Your rank : [2222FF]" + selfRank;
			} else {
				selfRankLabel.text = "Your rank : [2222FF]out of range";
			}
		}
		if (!rankingListGameObject.activeSelf) {
			rankingListGameObject.SetActive(true);
		}
		// Cleared after the reply is read so the finished request is not held.
		operation = null;
		CreateIndexList ();
		CloseMessageWindow ();
	}
	
	/// <summary>
	/// If the Star tab is still selected, SwitchTab returns at once and only the error shows; if
	/// another tab was chosen while the request ran, this switches back to Star and requests again.
	/// </summary>
	void LoadWebDataFailure () {
		OpenMessageWindow ("Network error", false);
		SwitchTab ("Star");
	}

	void StartMessageWindow () {
		CloseMessageWindow ();
	}

	void UpdateMessageWindow () {
		// A click closes the message only while the touch filter is off, which OpenMessageWindow
		// arranges just for error messages.
		if (!touchFillter.activeSelf && Input.GetMouseButtonUp(0)) {
			CloseMessageWindow ();
		}
	}

	void OpenMessageWindow (string message, bool fillterFlag) {
		if (!messageWindow.activeSelf) {
			messageWindow.SetActive (true);
		}
		// Loading messages pass true and errors pass false; the filter is toggled only when it
		// differs.
		if (touchFillter.activeSelf != fillterFlag) {
			touchFillter.SetActive (fillterFlag);
		}
		messageText.text = message;
	}

	/// <summary>
	/// Turns the touch filter back on after hiding the message, so the next OpenMessageWindow
	/// starts from that state.
	/// </summary>
	void CloseMessageWindow () {
		if (messageWindow.activeSelf) {
			messageWindow.SetActive (false);
		}
		if (!touchFillter.activeSelf) {
			touchFillter.SetActive (true);
		}
	}

	void LoadWebDataInformation () {
		operationInformation = JsonManager.Create (
			"https://api.game.example/bubble4web/rest/battle/LoadCurrentEvent",
			LoadWebDataInformationSuccess,
			LoadWebDataInformationFailure,
			new string[] { "device_id", Global.deviceId }
		);
		operationInformation.Start ();
		OpenMessageWindow ("Loading...", true);
	}

	void LoadWebDataInformationSuccess () {
		var result = operationInformation.GetJson<EventInformation> ();
		if (result == null) {
			LoadWebDataInformationFailure ();
			return;
		}
		EventInfo = result;
		operationInformation = null;
		CloseMessageWindow ();
		if (MainManager.instance.GetLanguageIsJapanese (false)) {
			// A null description drops its heading, and C# concatenates the null as empty, but the
			// two line breaks after it are still added.
			informationLabel.text =
				EventInfo.EventInfoBean.eventName + "\n\n" +
					"◆イベント期間:\n" +
					EventInfo.EventInfoBean.ttlStartDatetime + " ～ " + EventInfo.EventInfoBean.ttlEndDatetime + "\n\n" +
					(EventInfo.EventInfoBean.description01 == null ? string.Empty : "◆説明:\n") + EventInfo.EventInfoBean.description01 + "\n\n" +
					(EventInfo.EventInfoBean.description02 == null ? string.Empty : "◆ルール:\n") + EventInfo.EventInfoBean.description02 + "\n\n" +
					(EventInfo.EventInfoBean.description03 == null ? string.Empty : "◆注意事項:\n") + EventInfo.EventInfoBean.description03 + "\n\n"
					;
		} else {
			informationLabel.text =
				EventInfo.EventInfoBean.eventNameEn + "\n\n" +
					"Event period:\n" +
					EventInfo.EventInfoBean.ttlStartDatetime + " ～ " + EventInfo.EventInfoBean.ttlEndDatetime + "\n\n" +
					(EventInfo.EventInfoBean.description01En == null ? string.Empty : "◆Information:\n") + EventInfo.EventInfoBean.description01En + "\n\n" +
					(EventInfo.EventInfoBean.description02En == null ? string.Empty : "◆Rule:\n") + EventInfo.EventInfoBean.description02En + "\n\n" +
					(EventInfo.EventInfoBean.description03En == null ? string.Empty : "◆Notes:\n") + EventInfo.EventInfoBean.description03En + "\n\n"
			;
		}
		if (!informationWindow.activeSelf) {
			informationWindow.SetActive(true);
		}
		// Set last, so the ranking and reward tabs can load only after an information reply has
		// arrived.
		eventId = EventInfo.EventInfoBean.eventId;
	}
	
	void LoadWebDataInformationFailure () {
		OpenMessageWindow ("Network error", false);
		SwitchTab ("HowTo");
	}

	void LoadWebDataReward () {
		if (eventId < 0) {
			LoadWebDataRewardFailure ();
			return;
		}
		// Old reward rows are removed before the request, so a failed load leaves the list empty
		// instead of stale.
		for (int i = 0; i < rewardIndexList.Count; i++) {
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear ();
		operationReward = JsonManager.Create (
			"https://api.game.example/bubble4web/rest/battle/LoadEventRewards",
			LoadWebDataRewardSuccess,
			LoadWebDataRewardFailure,
			new string[] { "device_id", Global.deviceId, "event_id", eventId.ToString () }
		);
		operationReward.Start ();
		OpenMessageWindow ("Loading...", true);
	}

	void LoadWebDataRewardSuccess () {
		var result = operationReward.GetJson<EventReward> ();
		if (result == null) {
			LoadWebDataRewardFailure ();
			return;
		}
		eventReward = result;
		operationReward = null;
		CloseMessageWindow ();
		CreateRewardIndex (eventReward);
		if (!rewardWindow.activeSelf) {
			rewardWindow.SetActive(true);
		}
	}

	void LoadWebDataRewardFailure () {
		OpenMessageWindow ("Network error", false);
		SwitchTab ("Gift");
	}

	void CreateRewardIndex (EventReward data) {
		// English labels read like "Rank.1 ～ 10" and Japanese ones like "1位 ～ 10位"; the prefix and
		// suffix are chosen once for the whole list.
		string rank = MainManager.instance.GetLanguageIsJapanese (false) ? string.Empty : "Rank.";
		string rankSuffix = MainManager.instance.GetLanguageIsJapanese (false) ? "位" : string.Empty;

		for (int i = 0; i < data.EventRewardBeanList.Length; i++) {
			RewardIndex obj = (RewardIndex)GameObject.Instantiate (rewardIndexOriginal);
			obj.transform.parent = rewardIndexOriginal.transform.parent;
			obj.transform.localScale = rewardIndexOriginal.transform.localScale;
			// Offsets by the count already added, so the third reward row sits 210 below the
			// template.
			obj.transform.localPosition = rewardIndexOriginal.transform.localPosition + Vector3.down * rewardIndexHeight * rewardIndexList.Count;
			// The template was hidden in StartTab, so each clone has to be turned on here.
			obj.gameObject.SetActive (true);
			
			obj.id = data.EventRewardBeanList[i].id;
			obj.presentType = data.EventRewardBeanList[i].presentCatId;
			obj.elementVolume = data.EventRewardBeanList[i].presentVolume;
			obj.getCountLabel.text = obj.elementVolume.ToString ();
			// The two bounds of the entry's range form the rank span shown to the player.
			obj.getRankLabel.text = rank + data.EventRewardBeanList[i].ptNeededStart + rankSuffix + " ～ " + data.EventRewardBeanList[i].ptNeededEnd + rankSuffix;
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				obj.itemNameLabel.text = data.EventRewardBeanList[i].description;
			} else {
				obj.itemNameLabel.text = data.EventRewardBeanList[i].descriptionEn;
			}
			switch ((BuyButton.Category)obj.presentType) {
			case BuyButton.Category.StarBubble:
				obj.icon.spriteName = "block_26_1";
				break;
			case BuyButton.Category.ContinueTicket:
				obj.icon.spriteName = "ball";
				break;
			case BuyButton.Category.LifeUp:
				obj.icon.spriteName = "life";
				break;
			case BuyButton.Category.LifeLimitPlus:
				obj.icon.spriteName = "add_life";
				break;
			case BuyButton.Category.BombBubble:
				obj.icon.spriteName = "block_18_1";
				break;
			case BuyButton.Category.AllColorBubble:
				obj.icon.spriteName = "block_19_1";
				break;
			case BuyButton.Category.SameColorBubble:
				obj.icon.spriteName = "block_22_1";
				break;
			case BuyButton.Category.Diamond_1:
				obj.icon.spriteName = "diamond";
				break;
			case BuyButton.Category.StageUnlock:
				obj.icon.spriteName = "frame_6_1";
				break;
			case BuyButton.Category.DifficultStageUnlock:
				obj.icon.spriteName = "frame_6_6";
				break;
			case BuyButton.Category.WednesdayEventStageUnlock:
				obj.icon.spriteName = "frame_6_7";
				break;
			// An unknown category keeps the template's icon and replaces the item name with a
			// not-supported notice.
			default:
				obj.itemNameLabel.text = MainManager.instance.GetLanguageIsJapanese (false) ? "バージョン未対応" : "Version not supported";
				break;
			}

			rewardIndexList.Add (obj);
		}
	}

	void TouchBackButton () {
		SceneManager.instance.Load ("StageSelect000");
	}

	/// <summary>
	/// Fetches the current event without needing the screen open; only eventId is updated.
	/// </summary>
	public static void CheckEvent () {
		operationCheckEvent = JsonManager.Create (
			"https://api.game.example/bubble4web/rest/battle/LoadCurrentEvent",
			CheckEventSuccess,
			CheckEventFailure,
			new string[] { "device_id", Global.deviceId }
		);
		operationCheckEvent.Start ();
	}

	static void CheckEventSuccess () {
		var result = operationCheckEvent.GetJson<EventInformation> ();
		// A null parse returns early, which leaves eventId and operationCheckEvent as they were.
		if (result == null) {
			return;
		}
		EventInformation EventInfo = result;
		operationCheckEvent = null;
		eventId = EventInfo.EventInfoBean.eventId;
	}
	
	static void CheckEventFailure () {
		// Resets eventId so the ranking and reward tabs show an error instead of requesting.
		eventId = -1;
	}

	/// <summary>
	/// These nested classes are marked serializable with public fields, shaped to receive the JSON
	/// replies through GetJson&lt;T&gt;.
	/// </summary>
	[System.Serializable]
	public class RankList {
		public SelfRank SelfUserRankDto;
		[System.Serializable]
		public class SelfRank {
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public int userValue;
		}
		public EventUserRankList [] EventUserRankDtoList;
		[System.Serializable]
		public class EventUserRankList {
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public int userValue;
		}
	}

	[System.Serializable]
	public class EventInformation {
		public EventInfoDto EventInfoBean;
		[System.Serializable]
		public class EventInfoDto {
			public int eventId;
			public string eventName;
			public int rankingType01;
			public int rankingType02;
			public int rankingType03;
			public string eventStartDatetime;
			public string eventEndDatetime;
			public string ttlStartDatetime;
			public string ttlEndDatetime;
			public string description01;
			public string description02;
			public string description03;
			public int rewardFlag;
			public int activeFlag;
			public string eventNameEn;
			public string description01En;
			public string description02En;
			public string description03En;
		}
	}

	[System.Serializable]
	public class EventReward {
		public EventRewardDto [] EventRewardBeanList;
		[System.Serializable]
		public class EventRewardDto {
			public int id;
			public string eventId;
			public int rankingCatId;
			public int rankingStatus01;
			/// <summary>
			/// Shown as the start of the rank span on each reward row.
			/// </summary>
			public int ptNeededStart;
			public int ptNeededEnd;
			public int presentCatId;
			public int presentId;
			public int presentVolume;
			public string description;
			public string descriptionEn;
		}
	}
}
