/*
 * Drives an event menu: on start it sets the Wednesday button title, locks or skins the
 * event-world button by the size of stageStars, and asks the server for the current event. An
 * event reply stores four time strings and starts a server-time request whose reply decides
 * whether the event buttons are shown and whether the event counts as open. Opening the window
 * requests server time again, fills the Wednesday and event countdown labels from it, and only
 * then sets the window's open flag. The string "non" in eventEndTime marks that no event applies,
 * and the static SaveUserEventData posts a star count without needing an instance.
 */
using UnityEngine;
using System;
using System.IO;

using OrganizedSource;
using OrganizedSource.MonoBehaviourOperation;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.Json;

public class EventWindow : MonoBehaviour {
	public MessageWindow eventWindow;
	public UISprite eventWorldButtonSprite;
	public UISprite eventWindowLogoSprite;
	public GameObject wednesdayButton;
	public GameObject event1Button;
	public GameObject eventWorldButton;
	public GameObject lockSprite;

	/// <summary>
	/// Last server time reply; every date check parses its fields with int.Parse, so a success
	/// handler must set it before InitEventButtonDate or the Between checks run, and a non-numeric
	/// field throws a FormatException.
	/// </summary>
	private ServerDateTime serverDateTime;
	[Serializable]
	public class ServerDateTime{
		public string dt_y;
		public string dt_M;
		public string dt_d;
		public string dt_h;
		public string dt_m;
		public string dt_s;
	}
	private JsonOperation operation;
	/// <summary>
	/// Holds the Wednesday ad flag lookup; a null result hides the Wednesday and event-world
	/// buttons in InitEventButton.
	/// </summary>
	private MainManager.AdList.Ad adFlag;

	/// <summary>
	/// Static, so all instances share it, and each SaveUserEventData call replaces it.
	/// </summary>
	private static JsonOperation userStatusOperation;
	private JsonOperation operationCheckEvent;
	/// <summary>
	/// Event end string from the event reply, or "non" once SetEventNon runs; InitEventButtonDate
	/// needs it to be other than "non" and eventOpenFlag to be true before it unlocks the event
	/// button.
	/// </summary>
	private string eventEndTime = string.Empty;
	private string eventStartTime = string.Empty;
	/// <summary>
	/// The display pair, unlike the pair above, decides in LoadWebDateTimeSuccess2 whether the
	/// event buttons are shown at all.
	/// </summary>
	private string eventDispEndTime = string.Empty;
	private string eventDispStartTime = string.Empty;
	/// <summary>
	/// Set only by LoadWebDateTimeSuccess2 from CheckEventBetween, so it stays false, and the event
	/// button locked, until that reply has arrived.
	/// </summary>
	private bool eventOpenFlag = false;

	// Use this for initialization
	void Start () {

		InitEventButton ();
	}

	// Update is called once per frame
	void Update () {

	}

	void OnClick () {
	}

	void InitEventButton () {
		// Only a null result changes anything here: both the Wednesday and the event-world buttons
		// are hidden.
		adFlag = MainManager.instance.GetAdFlag ((int)MainManager.AdList.Ad.Flag.wednesday);
		if (adFlag != null) {

		} else {
			SetWeekActive (wednesdayButton, false);
			SetWeekActive (eventWorldButton, false);
		}
		
		if (MainManager.instance.GetLanguageIsJapanese ()) {
			wednesdayButton.transform.FindChild ("Title").GetComponent<UILabel> ().text = "水曜限定ステージ！";
		} else {
			wednesdayButton.transform.FindChild ("Title").GetComponent<UILabel> ().text = "Wednesday Stage!";
		}
		
		// With 14 or more entries in stageStars the event-world button and window logo get
		// language-specific sprites; with fewer, the button shows a black frame, its collider is
		// disabled so it cannot be tapped, and the lock sprite is shown.
		if (SaveData.instance.data.stageStars.Count >= 14) {
			if (MainManager.instance.GetLanguageIsJapanese (true)) {
				eventWorldButtonSprite.spriteName = "stage_icon_3_2";
				eventWindowLogoSprite.spriteName = "event_jp";
			} else {
				eventWorldButtonSprite.spriteName = "stage_icon_3";
				eventWindowLogoSprite.spriteName = "event";
			}
		} else {
			eventWorldButtonSprite.spriteName = "frame_9_2";
			eventWorldButtonSprite.color = Color.black;
			eventWorldButtonSprite.GetComponent<BoxCollider>().enabled = false;

			lockSprite.SetActive(true);
		}

		// The event check runs asynchronously; its result arrives later through CheckEventSuccess
		// or CheckEventFailure.
		CheckEvent ();
	}

	/// <summary>
	/// Called only from LoadWebDateTimeSuccess after serverDateTime is set. A button counts as
	/// unlocked with the frame_9_2 icon and an enabled collider, and as locked with the lock icon,
	/// an empty date label and a disabled collider.
	/// </summary>
	void InitEventButtonDate () {
		DateTime nowServerDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                       int.Parse (serverDateTime.dt_M),
		                                       int.Parse (serverDateTime.dt_d));
		
		// On a server-side Wednesday the remaining time is 24 minus the server hour, so dt_h "15"
		// gives "9 hours left" (or the Japanese form).
		if(nowServerDate.DayOfWeek == DayOfWeek.Wednesday){
			if (MainManager.instance.GetLanguageIsJapanese ()) {
				wednesdayButton.transform.FindChild ("Date").GetComponent<UILabel> ().text = "残り" + (24 - int.Parse (serverDateTime.dt_h)) + "時間";
			} else {
				wednesdayButton.transform.FindChild ("Date").GetComponent<UILabel> ().text = (24 - int.Parse (serverDateTime.dt_h)) + " hours left";
			}

			wednesdayButton.transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = "frame_9_2";
			wednesdayButton.GetComponent<BoxCollider>().enabled = true;
		} else {
			wednesdayButton.transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = "lock";
			wednesdayButton.transform.FindChild ("Date").GetComponent<UILabel> ().text = string.Empty;
			wednesdayButton.GetComponent<BoxCollider>().enabled = false;
		}

		// The event countdown is shown only when an event was found and CheckEventBetween reported
		// it open; in every other case the event button is locked.
		if (eventEndTime != "non" && eventOpenFlag) {
			// Reads three two-digit fields at offsets 0, 3 and 6, so the string needs at least 8
			// characters or Substring throws; "12:34:56" would give 12, 34 and 56.
			int eventEndHour = int.Parse (eventEndTime.Substring (0, 2));
			int eventEndMinute = int.Parse (eventEndTime.Substring (3, 2));
			int eventEndSecond = int.Parse (eventEndTime.Substring (6, 2));

			
			DateTime eventEndDate = new DateTime (int.Parse (serverDateTime.dt_y),
			                                      eventEndHour,
			                                      eventEndMinute);
			
			TimeSpan diffTimeSpan = eventEndDate - nowServerDate;
			int diffDay = diffTimeSpan.Days;
			int diffHour = diffTimeSpan.Days * 24 + eventEndSecond - int.Parse (serverDateTime.dt_h);
			string diffHourText = !MainManager.instance.GetLanguageIsJapanese () ? " hours left" : "時間";
			// Once the hour count reaches 24 the label switches to days and shows the TimeSpan's
			// whole days instead, so a diffDay of 3 reads "3 days left".
			if(diffHour >= 24){
				diffHourText = !MainManager.instance.GetLanguageIsJapanese () ? " days left" : "日";
				diffHour = diffDay;
			}

			if (MainManager.instance.GetLanguageIsJapanese ()) {
				event1Button.transform.FindChild ("Date").GetComponent<UILabel> ().text = "残り" + diffHour + diffHourText;
			} else {
				event1Button.transform.FindChild ("Date").GetComponent<UILabel> ().text = diffHour + diffHourText;
			}
			event1Button.transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = "frame_9_2";
			event1Button.GetComponent<BoxCollider>().enabled = true;
		} else {
			event1Button.transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = "lock";
			event1Button.transform.FindChild ("Date").GetComponent<UILabel> ().text = string.Empty;
			event1Button.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Calls SetActive only when the object's own active state differs from the requested one, for
	/// either value of the flag.
	/// </summary>
	void SetWeekActive (GameObject weekObject, bool activeFlag) {
		if (activeFlag) {
			if (!weekObject.activeSelf) {
				weekObject.SetActive (activeFlag);
			}
		} else {
			if (weekObject.activeSelf) {
				weekObject.SetActive (activeFlag);
			}
		}
	}

	/// <summary>
	/// The window does not open here; it opens in LoadWebDateTimeSuccess once the server time reply
	/// has been read.
	/// </summary>
	void OpenEventWindow () {
		LoadWebDateTime ();
	}
	void LoadWebDateTime(){
		operation = JsonManager.Create ("https://lb2.bubblegame.example/bubble4web/rest/battle/loadDateTime",
		                                new System.Action(LoadWebDateTimeSuccess),
		                                new System.Action(LoadWebDateTimeFailure),
										"device_id", Global.deviceId);
		operation.Start ();
	}

	void LoadWebDateTimeSuccess(){
		// A null reply returns early, leaving the window closed and the labels unchanged.
		if (operation.GetJson<ServerDateTime> () == null) {
			return;
		}
		serverDateTime = operation.GetJson<ServerDateTime> ();
		InitEventButtonDate ();
		// Set after the labels are filled so the window opens with current countdowns.
		eventWindow.openFlag = true;
	}
	/// <summary>
	/// A failed request leaves the window closed.
	/// </summary>
	void LoadWebDateTimeFailure(){

	}

	/// <summary>
	/// Posts starNum as user_value04 with the other four values at 0 and the device's local time as
	/// "yyyy-MM-dd HH:mm:ss"; only a success callback is given, and it does nothing.
	/// </summary>
	public static void SaveUserEventData (int starNum) {
		userStatusOperation = JsonManager.Create ("https://lb2.bubblegame.example/bubble4web/rest/battle/insertEventUserScore",
	                                           new System.Action (SaveUserEventDataSuccess),
	                                           "device_id", Global.deviceId,
	                                           "user_value01", 0.ToString (),
	                                           "user_value02", 0.ToString (),
	                                           "user_value03", 0.ToString (),
	                                           "user_value04", starNum.ToString (),
	                                           "user_value05", 0.ToString (),
	                                           "login_datetime", System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss"));
		userStatusOperation.Start ();
	}
	static void SaveUserEventDataSuccess(){

	}

	/// <summary>
	/// Public, so it can be called again; each call replaces operationCheckEvent with a new
	/// request.
	/// </summary>
	public void CheckEvent () {
		operationCheckEvent = JsonManager.Create ("https://lb2.bubblegame.example/bubble4web/rest/battle/LoadCurrentEvent",
		                                new System.Action(CheckEventSuccess),
		                                new System.Action(CheckEventFailure),
		                                "device_id", Global.deviceId);
		operationCheckEvent.Start ();
		
	}
	void CheckEventSuccess(){

		// A null reply, or below a null EventInfoBean, hides the event button and marks the event
		// as "non".
		if (operationCheckEvent.GetJson<EventRankingManager.EventInformation> () == null) {
			SetEventNon();
			return;
		}
		EventRankingManager.EventInformation eventRanking = operationCheckEvent.GetJson<EventRankingManager.EventInformation> ();

		// Cleared once the reply has been read, since the handler does not use it again.
		operationCheckEvent = null;
		if (eventRanking.EventInfoBean == null) {
			SetEventNon();
			return;
		}

		// The ttl pair later drives the open check and the event pair drives visibility; both are
		// cut at fixed offsets. A server-time request starts only for a positive eventId.
		if (eventRanking.EventInfoBean.eventId > 0) {
			eventEndTime = eventRanking.EventInfoBean.ttlEndDatetime;
			eventStartTime = eventRanking.EventInfoBean.ttlStartDatetime;
			eventDispEndTime = eventRanking.EventInfoBean.eventEndDatetime;
			eventDispStartTime = eventRanking.EventInfoBean.eventStartDatetime;
			LoadWebDateTime2();
		}


	}
	void CheckEventFailure(){
		SetEventNon ();
	}

	/// <summary>
	/// Hides only event1Button and sets the "non" marker; eventWorldButton is left as it was.
	/// </summary>
	void SetEventNon () {
		SetWeekActive(event1Button, false);
		eventEndTime = "non";
	}
	void LoadWebDateTime2(){
		operation = JsonManager.Create ("https://lb2.bubblegame.example/bubble4web/rest/battle/loadDateTime",
		                                new System.Action(LoadWebDateTimeSuccess2),
		                                new System.Action(LoadWebDateTimeFailure2),
		                                "device_id", Global.deviceId);
		operation.Start ();
	}
	void LoadWebDateTimeSuccess2(){
		if (operation.GetJson<ServerDateTime> () == null) {
			SetEventNon();
			return;
		}
		serverDateTime = operation.GetJson<ServerDateTime> ();

		// Both checks parse serverDateTime, which must be assigned above first; eventOpenFlag is
		// stored for InitEventButtonDate to use when the window opens.
		eventOpenFlag = CheckEventBetween ();

		if (CheckEventDispBetween ()) {
			// event1Button is activated only in the same step that activates an inactive
			// eventWorldButton.
			if (!eventWorldButton.activeSelf) {
				eventWorldButton.SetActive (true);
				SetWeekActive (event1Button, true);

			}
			if (MainManager.instance.GetLanguageIsJapanese ()) {
				event1Button.transform.FindChild ("Title").GetComponent<UILabel> ().text = "イベントステージ！";
			} else {
				event1Button.transform.FindChild ("Title").GetComponent<UILabel> ().text = "Event Stage!";
			}
		} else {
			SetEventNon();
		}
	}
	void LoadWebDateTimeFailure2(){
		SetEventNon();
	}

	/// <summary>
	/// Builds the start, end and current dates from the ttl strings and server time, then applies
	/// two same-day rejections; it returns true only when the range test passes and neither
	/// rejection applies, and any bad field throws.
	/// </summary>
	bool CheckEventBetween(){//開催中
		int eventEndHour = int.Parse (eventEndTime.Substring (0, 2));
		int eventEndMinute = int.Parse (eventEndTime.Substring (3, 2));
		int eventEndSecond = int.Parse (eventEndTime.Substring (6, 2));
		
		int eventStartHour = int.Parse (eventStartTime.Substring (0, 2));
		int eventStartMinute = int.Parse (eventStartTime.Substring (3, 2));
		int eventStartSecond = int.Parse (eventStartTime.Substring (6, 2));
		
		DateTime eventEndDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                      eventEndHour,
		                                      eventEndMinute);
		
		DateTime eventStartDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                        eventStartHour,
		                                        eventStartMinute);
		
		DateTime nowServerDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                       int.Parse (serverDateTime.dt_M),
		                                       int.Parse (serverDateTime.dt_d));
		
		if (nowServerDate >= eventStartDate && nowServerDate <= eventEndDate) {//期間中
			
			if (eventStartMinute == int.Parse (serverDateTime.dt_d) &&
			    eventStartSecond > int.Parse (serverDateTime.dt_h)) { //同日(始まる前)
				return false;
			} else if (eventEndMinute == int.Parse (serverDateTime.dt_d) &&
			           eventEndSecond <= int.Parse (serverDateTime.dt_h)) {//同日(終わった後)
				return false;
			}

			return true;
		} 
		
		return false;
	}
	/// <summary>
	/// Same steps as CheckEventBetween but over the display strings; its result decides whether the
	/// event buttons are shown or SetEventNon runs.
	/// </summary>
	bool CheckEventDispBetween(){//開催中
		int eventEndHour = int.Parse (eventDispEndTime.Substring (0, 2));
		int eventEndMinute = int.Parse (eventDispEndTime.Substring (3, 2));
		int eventEndSecond = int.Parse (eventDispEndTime.Substring (6, 2));
		
		int eventStartHour = int.Parse (eventDispStartTime.Substring (0, 2));
		int eventStartMinute = int.Parse (eventDispStartTime.Substring (3, 2));
		int eventStartSecond = int.Parse (eventDispStartTime.Substring (6, 2));
		
		DateTime eventEndDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                      eventEndHour,
		                                      eventEndMinute);
		
		DateTime eventStartDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                        eventStartHour,
		                                        eventStartMinute);
		
		DateTime nowServerDate = new DateTime (int.Parse (serverDateTime.dt_y),
		                                       int.Parse (serverDateTime.dt_M),
		                                       int.Parse (serverDateTime.dt_d));
		
		if (nowServerDate >= eventStartDate && nowServerDate <= eventEndDate) {//期間中
			
			if (eventStartMinute == int.Parse (serverDateTime.dt_d) &&
			    eventStartSecond > int.Parse (serverDateTime.dt_h)) { //同日(始まる前)
				return false;
			} else if (eventEndMinute == int.Parse (serverDateTime.dt_d) &&
			           eventEndSecond <= int.Parse (serverDateTime.dt_h)) {//同日(終わった後)
				return false;
			}
			
			return true;
		} 
		
		return false;
	}
}
