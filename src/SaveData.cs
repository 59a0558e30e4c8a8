/*
 * Keeps the game's save data in one shared component backed by a database through oRMAccess, plus
 * a few dialog settings in PlayerPrefs. The first SaveData to wake becomes instance, and later
 * copies remove themselves. A static flag makes InitGlobal and InitData run once per process.
 * InitGlobal fills Global fields; InitData loads integer and string rows, keyed by the two index
 * enums, into a fresh Data, fills the per-mode star lists through LoadStage and raises chanceMax
 * to at least 5. Save writes every field back under the same enum ids and runs on application
 * quit; Commit is a separate call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObveZa.Basic.Data;
using Cross.MonoBehaviour;

public class SaveData : MonoBehaviour
{
	/// <summary>
	/// 「次からは表示しない」とみなす回数
	/// </summary>
	public const int NoSumMax = 5;

	// DBに接続するメソッド群
	public ORMAccess oRMAccess;

	// 実際に使用するセーブデータインスタンスを持つモノビヘイビアのインスタンス
	public static SaveData instance;

	/// <summary>
	/// 実際に使用するデータ
	/// </summary>
	public Data data;

	public StageStarsData stageStarsData;

	// DBとやり取りするデータ
	private List<Tbl_Stage> listStage;

	/// <summary>
	/// Turning either flag off makes Load or Save return at once.
	/// </summary>
	public bool loadFlag = true;
	public bool saveFlag = true;

	/// <summary>
	/// 付与間隔
	/// </summary>
	public float addChanceTime = 30 * 60;

	/// <summary>
	/// 起動時の初期化を一度だけ行うためのフラグ
	/// </summary>
	static bool initFlag = true;

	/// <summary>
	/// PlayerPrefs key names; the two dialog keys get the dialog index appended.
	/// </summary>
	public static readonly string dialoginsentiveParam = "dialog_insenttiveparam";

	public static readonly string dialogOkIdListKey = "dialog_ok_id_list_Key";
	public static readonly string dialogNoIdListKey = "dialog_no_id_list_Key";

	void Awake()
	{
		// instance must be set before InitData, because Load writes through SaveData.instance.
		AwakeInstance ();

		// 起動時初期化
		if (initFlag) 
		{
			InitGlobal ();
			InitData ();

			initFlag = false;
		}
	}

	void Start ()
	{
	}

	void Update ()
	{
	}
	void OnApplicationQuit()
	{
		// Writes every field on quit, so in-memory changes such as the login bonus counters are
		// kept.
		Save();
	}

	/// <summary>
	/// AwakeInstance
	/// </summary>
	void AwakeInstance () 
	{
		if (instance == null) 
		{
			instance = this;
		} 
		else
		{
			// Only this component is destroyed, not its GameObject.
			Destroy (this);
		}
	}

	/// <summary>
	/// データ初期化
	/// </summary>
	void InitData ()
	{
		Load ();

		// 最大数は5個を下回ってはならない
		if (data.chanceMax < 5) 
		{
			data.chanceMax = 5;
		} 
	}


	/// <summary>
	/// Each value is the row id in the integer table, and total is the row count that Save loops
	/// to. Reordering or inserting members changes which row holds which field.
	/// </summary>
	public enum tbl_data_int_index
	{
		user_id,
		loginTotal,
		chancePoint,
		continuePoint,
		continueLoginTotal,
		totalLoginDay,
		muteFlag,
		notificationFlag,
		starBubblePoint,
		chanceMax,
		allColorBubblePoint,
		bombBubblePoint,
		sameColorBubblePoint,
		diamondPoint,
		reflectionPoint,
		unityAdsHeartNum,
		unityAdsDaily,
		total
	}
	
	/// <summary>
	/// Same scheme for the string table.
	/// </summary>
	public enum tbl_data_str_index
	{
		deviceId,
		userName,
		playTime,
		addChanceTimer,
		logoutTime,
		total
	}
	/// <summary>
	/// 読み込み
	/// </summary>
	private void Load()
	{
		// Returning early leaves data as it already is.
		if (loadFlag == false)
		{
			return;
		}

		// DBへの接続がなかったら。
		if (oRMAccess == null)
			return;

		// A fresh Data starts with its defaults, so a missing row keeps its default, such as 5 for
		// chancePoint and chanceMax or "Player" for userName. This local hides the field of the
		// same name.
		Data data = new Data();
		List<Tbl_Data_Int> listInt = oRMAccess.GetDataInt();
		for (int i = 0; i < listInt.Count; i++) 
		{
			// Rows whose id matches no case are ignored.
			switch (listInt [i].Id) {
			case (int)tbl_data_int_index.user_id:
				data.user_id = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.loginTotal:
				data.loginTotal = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.chancePoint:
				data.chancePoint = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.continuePoint:
				data.continuePoint = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.continueLoginTotal:
				data.continueLoginTotal = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.totalLoginDay:
				data.totalLoginDay = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.muteFlag:
				// Stored inverted: 0 means muted and any other value means not muted. Save writes
				// 0 for true and 1 for false, and notificationFlag follows the same rule.
				if (listInt [i].Data == 0) {
					data.muteFlag = true;
				} else {
					data.muteFlag = false;
				}
				break;
			case (int)tbl_data_int_index.notificationFlag:
				if (listInt [i].Data == 0) {
					data.notificationFlag = true;
				} else {
					data.notificationFlag = false;
				}
				break;
			case (int)tbl_data_int_index.starBubblePoint:
				data.starBubblePoint = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.chanceMax:
				data.chanceMax = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.allColorBubblePoint:
				data.allColorBubblePoint = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.bombBubblePoint:
				data.bombBubblePoint = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.sameColorBubblePoint:
				data.sameColorBubblePoint = listInt [i].Data;
				break;
			case (int)tbl_data_int_index.diamondPoint:
				data.diamondPoint = listInt [i].Data;
				break;
            case (int)tbl_data_int_index.reflectionPoint:
                data.reflectionPoint = listInt [i].Data;
                break;
            case (int)tbl_data_int_index.unityAdsHeartNum:
                data.unityAdsHeartNum = listInt [i].Data;
                break;
            case (int)tbl_data_int_index.unityAdsDaily:
                data.unityAdsDaily = listInt [i].Data;
                break;
			}
		}
				
		List<Tbl_Data_Str> listStr = oRMAccess.GetDataStr();
		for (int i = 0; i < listStr.Count; i++) 
		{
			switch (listStr [i].Id) {
			case (int)tbl_data_str_index.deviceId:
				data.deviceId = listStr [i].Data;
				break;
			case (int)tbl_data_str_index.userName:
				data.userName = listStr [i].Data;
				break;
			case (int)tbl_data_str_index.playTime:
				// These parse the text that Save writes with ToString; text that does not parse
				// throws and ends Load before the rest runs.
				data.playTime = Double.Parse(listStr [i].Data);
				break;
			case (int)tbl_data_str_index.addChanceTimer:
				data.addChanceTimer = float.Parse(listStr [i].Data);
				break;
			case (int)tbl_data_str_index.logoutTime:
				// Ticks written by Save at the moment it ran.
				data.logoutTime = long.Parse(listStr [i].Data);
				break;
			}
		}

		// 本体に反映
		if (data != null) 
		{
			// Replaces the whole object, so references held to the earlier Data no longer see
			// updates.
			SaveData.instance.data = data;
		}

		// 保存データにデバイスIDがあれば使用する
		if (instance != null && instance.data != null && instance.data.deviceId != null && instance.data.deviceId.Length > 0) 
		{
			Global.deviceId = instance.data.deviceId;
		}

		// Fresh lists, so LoadStage appends into empty ones and earlier contents are dropped.
		instance.data.stageStars = new List<int>();
		instance.stageStarsData = new StageStarsData ();
		LoadStage ();

        Debug.Log("deviceId = " + Global.deviceId);
        Debug.Log("country = " + Global.country);


	}

	public void LoadStage()
	{

		// Game modes 0 to 3 fill stageStars, difficult, wednesday and eventStage1 in that order,
		// each appending Stage_Data in the order the rows come back.
		listStage = oRMAccess.GetStageList (0);
		for (int i = 0; i < listStage.Count; i++) 
		{
			instance.data.stageStars.Add (listStage[i].Stage_Data);
		}

		listStage = oRMAccess.GetStageList (1);
		for (int i = 0; i < listStage.Count; i++) 
		{
			instance.stageStarsData.difficult.Add (listStage[i].Stage_Data);
		}

		listStage = oRMAccess.GetStageList (2);
		for (int i = 0; i < listStage.Count; i++) 
		{
			instance.stageStarsData.wednesday.Add (listStage[i].Stage_Data);
		}
		listStage = oRMAccess.GetStageList (3);
		for (int i = 0; i < listStage.Count; i++) 
		{
			instance.stageStarsData.eventStage1.Add (listStage[i].Stage_Data);
		}
	}

	/// <summary>
	/// Writes one stage row right away, independent of Save.
	/// </summary>
	public void StageSave(int gameMode, int stage, int data)
	{
		// DBとの接続があれば
		if (oRMAccess != null) 
		{
			oRMAccess.UpdateStage (gameMode, stage, data);
		}
	}

	/// <summary>
	/// Save
	/// </summary>
	public void Save ()
	{
		Save (true);
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void Save (bool commitFlag)
	{		
		if (saveFlag == false)
		{
			return;
		}
		// DBとの接続があれば
		if (oRMAccess != null) 
		{
			// Walks every id from 0 up to total and writes the field that id maps to, so every
			// integer row is rewritten on each save.
			for (int i = 0; i < (int)tbl_data_int_index.total; i++) 
			{
				switch (i) {
				case (int)tbl_data_int_index.user_id:
					oRMAccess.UpdateDataInt (i, instance.data.user_id);
					break;
				case (int)tbl_data_int_index.loginTotal:
					oRMAccess.UpdateDataInt (i, instance.data.loginTotal);
					break;
				case (int)tbl_data_int_index.chancePoint:
					oRMAccess.UpdateDataInt (i, instance.data.chancePoint);
					break;
				case (int)tbl_data_int_index.continuePoint:
					oRMAccess.UpdateDataInt (i, instance.data.continuePoint);
					break;
				case (int)tbl_data_int_index.continueLoginTotal:
					oRMAccess.UpdateDataInt (i, instance.data.continueLoginTotal);
					break;
				case (int)tbl_data_int_index.totalLoginDay:
					oRMAccess.UpdateDataInt (i, instance.data.totalLoginDay);
					break;
				case (int)tbl_data_int_index.muteFlag:
					// Inverse of the mapping in Load: true is stored as 0.
					if (instance.data.muteFlag == true) {
						oRMAccess.UpdateDataInt (i, 0);
					} else {
						oRMAccess.UpdateDataInt (i, 1);
					}
					break;
				case (int)tbl_data_int_index.notificationFlag:
					if (instance.data.notificationFlag == true) {
						oRMAccess.UpdateDataInt (i, 0);
					} else {
						oRMAccess.UpdateDataInt (i, 1);
					}
					break;
				case (int)tbl_data_int_index.starBubblePoint:
					oRMAccess.UpdateDataInt (i, instance.data.starBubblePoint);
					break;
				case (int)tbl_data_int_index.chanceMax:
					oRMAccess.UpdateDataInt (i, instance.data.chanceMax);
					break;
				case (int)tbl_data_int_index.allColorBubblePoint:
					oRMAccess.UpdateDataInt (i, instance.data.allColorBubblePoint);
					break;
				case (int)tbl_data_int_index.bombBubblePoint:
					oRMAccess.UpdateDataInt (i, instance.data.bombBubblePoint);
					break;
				case (int)tbl_data_int_index.sameColorBubblePoint:
					oRMAccess.UpdateDataInt (i, instance.data.sameColorBubblePoint);
					break;
				case (int)tbl_data_int_index.diamondPoint:
					oRMAccess.UpdateDataInt (i, instance.data.diamondPoint);
					break;
                case (int)tbl_data_int_index.reflectionPoint:
                    oRMAccess.UpdateDataInt (i, instance.data.reflectionPoint);
                    break;
                case (int)tbl_data_int_index.unityAdsHeartNum:
                    oRMAccess.UpdateDataInt (i, instance.data.unityAdsHeartNum);
                    break;
                case (int)tbl_data_int_index.unityAdsDaily:
                    oRMAccess.UpdateDataInt (i, instance.data.unityAdsDaily);
                    break;
				}
			}
			for (int i = 0; i < (int)tbl_data_str_index.total; i++) 
			{
				switch (i) {
				case (int)tbl_data_str_index.deviceId:
					oRMAccess.UpdateDataStr (i, instance.data.deviceId);
					break;
				case (int)tbl_data_str_index.userName:
					oRMAccess.UpdateDataStr (i, instance.data.userName);
					break;
				case (int)tbl_data_str_index.playTime:
					oRMAccess.UpdateDataStr (i, instance.data.playTime.ToString());
					break;
				case (int)tbl_data_str_index.addChanceTimer:
					oRMAccess.UpdateDataStr (i, instance.data.addChanceTimer.ToString());
					break;
				case (int)tbl_data_str_index.logoutTime:
					// Records the current time in ticks rather than data.logoutTime, so each save
					// stamps the moment it ran.
					oRMAccess.UpdateDataStr (i, System.DateTime.Now.Ticks.ToString());
					break;
				}
			}
		}
	}

	/// <summary>
	/// データベースをコミット
	/// </summary>
	public void Commit ()
	{
		// Save does not commit by itself; this call flushes pending database work.
		Serialize.Commit ();

	}
	public List<Tbl_Score> GetScore()
	{
		return oRMAccess.GetDataScore ();
	}
	public void SaveScore(int score)
	{
		oRMAccess.UpdateDataScore(score);
	}


	/// <summary>
	/// セーブデータ
	/// </summary>
	[System.Serializable]
	public class Data 
	{
	  // ユーザーID
		public int   user_id;

		// 端末ID
		public string   deviceId;

		// ユーザー名
		public string userName = "Player";

		/// <summary>
		/// 星の数リスト
		/// [0 ～ Last]
		/// </summary>
		public List<int> stageStars;

		/// <summary>
		/// Load and Save leave this list alone, so here it lives only in memory.
		/// </summary>
		public List<RankingManager.RankList.Rank> localScoreList = new List<RankingManager.RankList.Rank>();

		/// <summary>
		/// ハートのポイント
		/// </summary>
		public int   chancePoint = 5;

		/// <summary>
		/// Kept at 5 or more by InitData.
		/// </summary>
		public int   chanceMax = 5;

		/// <summary>
		/// ゲームプレイ時間
		/// </summary>
		public double   playTime;

		/// <summary>
		/// ログイン累計
		/// </summary>
		public int   loginTotal;

		/// <summary>
		/// 付与を残り時間
		/// </summary>
		public float addChanceTimer;

		/// <summary>
		/// サウンドミュート
		/// </summary>
		public bool  muteFlag;

		/// <summary>
		/// 通知設定
		/// </summary>
		public bool  notificationFlag;

		/// <summary>
		/// 終了したときの時間
		/// </summary>
		public long logoutTime;

		/// <summary>
		/// コンティニューのポイント
		/// </summary>
		public int continuePoint;

		/// <summary>
		/// 連続ログインのトータル
		/// </summary>
		public int continueLoginTotal;

		/// <summary>
		/// 累計ログインの日数
		/// </summary>
		public int totalLoginDay;

		/// <summary>
		/// 星型泡を持ってるベス
		/// </summary>
		public int starBubblePoint = 0;

		/// <summary>
		/// レインボー泡を持ってるかベス
		/// </summary>
		public int allColorBubblePoint = 0;

		/// <summary>
		/// 爆弾泡を持ってるかベス
		/// </summary>
		public int bombBubblePoint = 0;

		/// <summary>
		/// 色消し泡を持ってるかベス
		/// </summary>
		public int sameColorBubblePoint = 0;

		/// <summary>
		/// ダイヤモンドポイント
		/// </summary>
		public int diamondPoint = 0;

        /// <summary>
        /// リフレクションポイント
        /// </summary>
        public int reflectionPoint = 0;

		/// <summary>
		/// 広告でゲットしたハートの数。
		/// </summary>
		public int unityAdsHeartNum;

		/// <summary>
		/// 一日の広告合計
		/// </summary>
		public int unityAdsDaily;
	}

	/// <summary>
	/// ステージ一覧の星の数
	/// </summary>
	[System.Serializable]
	public class StageStarsData 
	{
		/// <summary>
		/// ステージモード
		/// </summary>
		public List<int> difficult = new List<int>();
		/// <summary>
		/// 水曜挑戦モード
		/// </summary>
		public List<int> wednesday = new List<int>();
		/// <summary>
		/// イベントステージ
		/// </summary>
		public List<int> eventStage1 = new List<int>();
	}

	/// <summary>
	/// Stored in PlayerPrefs rather than the database, and reads 0 when never set.
	/// </summary>
	public int incentiveParam
	{
		set
		{
			PlayerPrefs.SetInt(dialoginsentiveParam, value);
		}
		get
		{
			return PlayerPrefs.GetInt(dialoginsentiveParam,0);
		}
	}
	
	public void SaveDialogOkIdList(int index, bool flag)
	{
		// Stored as 1 for true and 0 for false.
		if (!PlayerPrefs.HasKey (dialogOkIdListKey + index)) 
		{
			PlayerPrefs.SetInt(dialogOkIdListKey + index, 0);
		}
		PlayerPrefs.SetInt(dialogOkIdListKey + index, flag ? 1 : 0);
	}
	
	public bool GetDialogOkIdList(int index)
	{
		// A missing key is created as 0, so an unseen index returns false; any value of 1 or more
		// returns true.
		if (!PlayerPrefs.HasKey (dialogOkIdListKey + index)) 
		{
			PlayerPrefs.SetInt(dialogOkIdListKey + index, 0);
		}
		return PlayerPrefs.GetInt(dialogOkIdListKey + index) < 1 ? false : true;		
	}
	
	public void SaveDialogNoIdList(int index)
	{
		// Increments the per-dialog count, starting from 0.
		PlayerPrefs.SetInt(dialogNoIdListKey + index, GetDialogNo(index) + 1);
	}
	
	public bool GetDialogNoIdList(int index)
	{
		// With NoSumMax at 5, the fifth SaveDialogNoIdList call for an index turns this true.
		return PlayerPrefs.GetInt(dialogNoIdListKey + index, 0) < SaveData.NoSumMax ? false : true;
	}


	public int GetDialogNo(int index)
	{
		return PlayerPrefs.GetInt(dialogNoIdListKey + index, 0);
	}

	/// <summary>
	/// 広告で表示するために使うGlobalオブジェクト宣言をしてます。
	/// </summary>
	void InitGlobal()
	{
		// 保存クラスと通信クラス変数を統一
		Global.mono = this;
        // LoginBonus lowercases this code before sending it.
        Global.country = Cross.Android.UserData.CountryCode;

        Debug.Log("deviceId = " + Global.deviceId);
        Debug.Log("country = " + Global.country);

	}
}
