/*
 * Builds and runs HTTP requests as JsonOperation objects through one persistent JsonManager found
 * in the scene. The static Create overloads pass through to the instance's Connect, which only
 * rejects an empty url and then constructs an operation. The request is sent later, when the
 * operation's Start runs ConnectThread as a coroutine on this manager. ConnectThread counts the
 * request as active while it waits, then marks the operation complete, sets its mode from the
 * error and runs the matching callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json {
	public class JsonManager : ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<JsonManager> {
		/// <summary>
		/// Counts the ConnectThread coroutines that are still waiting or running callbacks.
		/// </summary>
		public int connectCount = 0;

		#region static関数
		/// <summary>
		/// 接続中の数をリターンします。
		/// </summary>
		public static int ConnectCount {
			// Returns 0 when no manager exists instead of failing.
			get {
				if(JsonManager.Instance == null) {
					return 0;
				}

				return JsonManager.Instance.connectCount;
			}
		}

		/// <summary>
		/// 接続を開始する前に処理を作成します。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="success">通信が成功されたときの処理</param>
		/// <param name="failure">通信が失敗したときの処理</param>
		/// <param name="parameter">パラメーター</param>
		public static JsonOperation Create (string url , Action success , Action failure , params string[] parameter) {
			// シーンにJsonManagerがアタッチされているかどうか
			if(JsonManager.Instance == null) {
				Debug.Log ("JsonManagerが見つかりませんでした。");
				return null;
			}

			// The returned operation has not started yet, so the caller must call its Start; null
			// comes back when there is no manager or the url is empty.
			return JsonManager.Instance.Connect (url , success , failure , parameter);
		}

		/// <summary>
		/// 接続を開始する前に処理を作成します。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="success">通信が成功されたときの処理</param>
		/// <param name="parameter">パラメーター</param>
		public static JsonOperation Create (string url , Action success , params string[] parameter) {
			if(JsonManager.Instance == null) {
				Debug.Log ("JsonManagerが見つかりませんでした。");
				return null;
			}

			return JsonManager.Instance.Connect (url , success , null , parameter);
		}

		/// <summary>
		/// 接続を開始する前に処理を作成します。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="parameter">パラメーター</param>
		public static JsonOperation Create (string url , params string[] parameter) {
			if(JsonManager.Instance == null) {
				Debug.Log ("JsonManagerが見つかりませんでした。");
				return null;
			}

			return JsonManager.Instance.Connect (url , null , null , parameter);
		}
		#endregion

		#region 非同期通信
		/// <summary>
		/// 接続を開始する前に処理を作成します。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="success">通信が成功されたときの処理</param>
		/// <param name="failure">通信が失敗したときの処理</param>
		/// <param name="parameter">パラメーター</param>
		public JsonOperation Connect (string url , Action success , Action failure , params string[] parameter) {
			// Callers of Create and Connect must handle this null as well as the null from a
			// missing manager.
			if (string.IsNullOrEmpty (url)) {
				Debug.Log ("urlが設定されていません。");
				return null;
			}
			return new JsonOperation (this , url , success , failure , parameter);
		}
		/// <summary>
		/// 接続を開始する前に処理を作成します。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="success">通信が成功されたときの処理</param>
		/// <param name="parameter">パラメーター</param>
		public JsonOperation Connect (string url , Action success , params string[] parameter) {
			return Connect (url , success , null , parameter);
		}
		/// <summary>
		/// 接続を開始する前に処理を作成します。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="parameter">パラメーター</param>
		public JsonOperation Connect (string url , params string[] parameter) {
			return Connect (url , null , null , parameter);
		}
		
		/// <summary>
		/// 接続開始から完了まで非同期で処理
		/// </summary>
		/// <returns>処理中に返る値</returns>
		public IEnumerator ConnectThread (JsonOperation operation , List<Action> success , List<Action> failure) {
			// The finally block lowers the count again even when a callback throws.
			connectCount++;

			try {
				// 通信開始
				yield return operation.www;

				// 完了したかどうか
				operation.isComplete = true;
				// 成功Actionを実行
				if (operation.www.error == null) {
					// Success is decided only by error being null; any error text selects Failure
					// and the failure callbacks.
					operation.mode = JsonOperation.Mode.Success;
					ActionListExecute (success);
				}
				// 失敗Actionを実行
				else {
					operation.mode = JsonOperation.Mode.Failure;
					ActionListExecute (failure);
				}
			}
			finally {
				connectCount--;
			}
		}
		/// <summary>
		/// アクションリストの中身を実行します。
		/// </summary>
		/// <param name="action">空の場合は何もしない。</param>
		void ActionListExecute (List<Action> action) {
			// Null entries are skipped and actions run in list order; if one throws, the later
			// ones do not run.
			if (ObveZa.Basic.Collection.IsNullOrEmpty<Action> (action)) {
				return;
			}
			for(int i = 0 ; i < action.Count ; i++) {
				if(action[i] == null) {
					continue;
                }
				action[i]();
            }
		}
        #endregion
    }
}
