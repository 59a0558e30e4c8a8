/*
 * Holds one HTTP request: its url, optional form fields, callbacks, the WWW object and a cached
 * deserialized result. The constructor stores the callbacks and turns the parameter strings into
 * the post dictionary and a WWWForm. Start sends a GET without a form or a POST with one, and
 * hands the operation to JsonManager.ConnectThread, which later sets isComplete and mode. GetJson
 * reads the finished response, checks that it looks like a JSON object, deserializes it with
 * JsonFx and caches the result. SampleJson creates one request and polls its mode every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json {
	public class JsonOperation {
		/// <summary>
		/// Null until Start, which creates it and so sends the request.
		/// </summary>
		public UnityEngine.WWW www = null;
		public WWWForm form = null;
		public string url = null;
		/// <summary>
		/// Field values kept by key; form is rebuilt from this dictionary every time fields change.
		/// </summary>
		public Dictionary<string , string> post = null;
		/// <summary>
		/// None before Start, Connect while waiting, then Success or Failure as set by
		/// ConnectThread.
		/// </summary>
		public Mode mode = Mode.None;
		
		/// <summary>
		/// Caches the first successful deserialization, which later GetJson calls return cast to
		/// their requested T.
		/// </summary>
		public object json = null;

		public List<Action> success = null;
		public List<Action> failure = null;
		
		/// <summary>
		/// 接続が終了しているかどうか
		/// </summary>
		public bool isComplete = false;
		
		/// <summary>
		/// Stays null when the constructor rejects its inputs, which makes Start only log.
		/// </summary>
		private JsonManager manager = null;

		#region コンストラクタ
		/// <summary>
		/// On a null manager or an empty url the constructor logs and returns early, leaving an
		/// object with no url and no manager rather than throwing.
		/// </summary>
		public JsonOperation (JsonManager manager , string url , Action success , Action failure , params string[] parameter) {
			if(manager == null) {
				Debug.Log ("JsonManagerの参照がありません。");
				return;
			}

			if (string.IsNullOrEmpty (url)) {
				Debug.Log ("urlが設定されていません。");
				return;
			}
			
			this.manager = manager;
			this.url = url;
			if (success != null) {
				this.success = new List<Action> ();
				this.success.Add (success);
			}
			if (failure != null) {
				this.failure = new List<Action> ();
				this.failure.Add (failure);
			}
			// With no parameters form stays null, which Start treats as a GET.
			if (ObveZa.Basic.Collection.IsNullOrEmpty (parameter) == false) {
				DictionaryToWWWForm (ref form , ref post , parameter);
			} else {
				form = null;
			}
		}
		#endregion

		
		#region 非同期通信
		/// <summary>
		/// 接続開始
		/// </summary>
		public void Start () {
			// Each call creates a new WWW and a second coroutine, which is why SampleJson calls
			// Start only while mode is None.
			if(manager == null) {
				Debug.Log ("JsonManagerの参照がありません。");
				return;
			}

			// formの中身が存在するかどうかでGETかPOSTかを変更する
			if (form == null) {
				www = new UnityEngine.WWW (url);
			} else {
				www = new UnityEngine.WWW (url , form);
			}
			manager.StartCoroutine (manager.ConnectThread (this , success , failure));
			mode = Mode.Connect;

		}
		/// <summary>
		/// 通信が終了した時に実行するActionを登録する。
		/// </summary>
		/// <param name="list">list</param>
		/// <param name="colllection">コレクション</param>
		/// <returns>リストが登録された際、null以外のコレクションを登録する。</returns>
		List<Action> AddAction (List<Action> list , params Action[] collection) {
			// Null entries are dropped and an empty list is replaced by a new one, so callers must
			// keep the returned list.
			if (ObveZa.Basic.Collection.IsNullOrEmpty (collection)) {
				return list;
			}
			if (ObveZa.Basic.Collection.IsNullOrEmpty (list)) {
				list = new List<Action> ();
			}
			for (int i = 0 ; i < collection.Length ; i++) {
				if(collection[i] == null) {
					continue;
				}
				list.Add (collection[i]);
			}
			return list;
		}
		/// <summary>
		/// 通信成功時に実行するactionを登録する。
		/// </summary>
		/// <param name="success">target</param>
		void AddSuccess (params Action[] success) {
			this.success = AddAction (this.success , success);
		}

		/// <summary>
		/// 通信失敗時に実行するactionを登録する
		/// </summary>
		/// <param name="failure">target</param>
		void AddFailure (params Action[] failure) {
			this.failure = AddAction (this.failure , failure);
		}
		#endregion
		#region URLパラメータ
		/// <summary>
		/// WWWFormに空以外のパラメーターを渡して登録する
		/// </summary>
		/// <param name="parameter">空以外</param>
		public void AddWWWForm (params string[] parameter) {
			// Merges into post and rebuilds the whole form; once Start has built the WWW, later
			// changes do not reach the request already sent.
			if (ObveZa.Basic.Collection.IsNullOrEmpty (parameter)) {
				return;
			}
			DictionaryToWWWForm (ref form , ref post , parameter);
		}
		/// <summary>
		/// WWWFormに登録されているデータを削除する
		/// </summary>
		/// <param name="parameter">空以外</param>
		public void RemoveAtWWWForm (params string[] parameter) {
			if (ObveZa.Basic.Collection.IsNullOrEmpty (parameter)) {
				return;
			}
			if (post == null) {
				return;
			}
			for (int i = 0 ; i < parameter.Length ; i++) {
				if (string.IsNullOrEmpty (parameter[i])) {
					continue;
				}
				// Keys whose stored value is null are left in the dictionary.
				if (post.ContainsKey (parameter[i]) == false || post[parameter[i]] == null) {
					continue;
				}
				post.Remove (parameter[i]);
			}
			// Rebuilds the form from what is left, adding no pair.
			DictionaryToWWWForm (ref form , ref post , string.Empty);
		}

		/// <summary>
		/// パラメーターを順番通りに格納する
		/// </summary>
		/// <param name="form">WWWForm</param>
		/// <param name="post">WWWForm内に登録した値</param>
		/// <param name="paramater">パラメーター値</param>
		void DictionaryToWWWForm (ref WWWForm form , ref Dictionary<string , string> post , params string[] paramater) {
			if (ObveZa.Basic.Collection.IsNullOrEmpty (paramater)) {
				Debug.Log ("formが設定されていません。");
				return;
			}

			post = ObveZa.Basic.Collection.CollectionToDictionary (ref post , paramater);
			form = new WWWForm ();

			// The form is rebuilt from every entry in post, and a null value is sent as an empty
			// field.
			foreach (string key in post.Keys) {
				if (post[key] == null) {
					form.AddField (key , string.Empty);
				} else {
					form.AddField (key , post[key]);
				}
			}
		}
		#endregion

		#region JSON
		/// <summary>
		/// RESTでjson形式でデータが降ってきているかどうか
		/// </summary>
		public bool IsJason () {
			// A response passes only when its first character is { and its last is }, so text
			// starting with [ is rejected.
			if (www == null) {
				return false;
			}

			// 受け取った中身があるかどうか
			if (string.IsNullOrEmpty (www.text)) {
				return false;
			}

			// 受け取った中身の形式がJSONかどうか
			if (ObveZa.Basic.String.SubstringLeft (www.text , 1) != "{" || ObveZa.Basic.String.SubstringRight (www.text , 1) != "}") {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Jsonから構造体にデータを渡して、データの中身を取得する
		/// </summary>
		/// <param name="T">Jsonの構造体</param>
		public T GetJson<T> () {
			if (www == null) {
				return default (T);
			}

			if (www.isDone == false) {
				return default (T);
			}

			// 受け取った中身があるかどうか
			if (string.IsNullOrEmpty (www.text)) {
				return default (T);
			}

			// default(T) is returned until the download is done and the text passes IsJason.
			if (IsJason () == false) {
				return default (T);
			}

			if (json != null) {
				return (T)json;
			}

			// A failed parse is only logged; json stays null, so a reference type gets null back
			// and the next call tries to parse again.
			try {
				json = JsonFx.Json.JsonReader.Deserialize<T> (www.text);
			}
			catch {
				Debug.Log ("FormatException: Input string was not in the correct format");
			}
			return (T)json;
		}
		#endregion

		/// <summary>
		/// URLとデータを受け渡してコンソールに表示する
		/// </summary>
		public void DebugLog () {
			// URLの中身が存在するかどうか
			if (www == null) {
				Debug.Log ("wwwの参照がありません。");
				return;
			}

			Debug.Log (www.url);

			// 通信のエラーが発生しているかどうか
			if (string.IsNullOrEmpty (www.error)) {
				Debug.Log (www.text);
			} else {
				Debug.Log (www.error);
			}

			// データの登録がされているかどうか
			if (post == null) {
				return;
			}

			foreach (string key in post.Keys) {
				Debug.Log (ObveZa.Basic.String.Append (key , " : " , post[key]));
			}
		}

		/// <summary>
		/// JSONでの接続過程を表したもの
		/// </summary>
		public enum Mode {
			None,
			Connect,
			Success,
			Failure,
		}
	}
}

/// <summary>
/// sampleのために作成した明らかに使わないだろうクラス
/// </summary>
public class SampleJson : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Set back to null after Success or Failure so that Update stops polling.
	/// </summary>
	public ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation = null;

	void Start () {
		operation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create (
			"https://api.example/rest/user/updateUserStatus" , 
			"device_id" , "123456789" , "country_code" , "JP" , "user_name" , "キャラメル・ハニー・パンケーキ");
	}
	void Update () {
		if (operation == null) {
			return;
		}

		Debug.Log (ObveZa.Basic.String.Append ("mode : " , operation.mode.ToString ()));
		if (operation.mode == ObveZa.MonoBehaviour.WWW.Json.JsonOperation.Mode.None) {
			operation.Start ();
		}

		if (operation.mode == ObveZa.MonoBehaviour.WWW.Json.JsonOperation.Mode.Failure) {
			operation = null;
			return;
		}

		if (operation.mode == ObveZa.MonoBehaviour.WWW.Json.JsonOperation.Mode.Success) {
			//SampleJsonの中のUpdateUserStatusが取得できるかどうか
			if (operation.GetJson<UpdateUserStatus> () == null) {
				return;
			}
			
			//中身の確認
			Debug.Log (operation.GetJson<UpdateUserStatus> ().user_id);
			Debug.Log (operation.GetJson<UpdateUserStatus> ().deviceId);
			Debug.Log (operation.GetJson<UpdateUserStatus> ().status);
			Debug.Log (operation.GetJson<UpdateUserStatus> ().eof);
			operation = null;
			return;
		}
	}

	// 始めに送る情報を先に定義しておく
	[Serializable]
	public class UpdateUserStatus {
		public int user_id;
		public string deviceId;
		public bool status;
		public bool eof;
	}
}
