/*
 * Makes this object trail a finger on the screen. When a touch begins, a temporary "Offset" object
 * is created under this object's parent, placed at the touch's world point and made this object's
 * parent. Each frame the offset is lerped toward finishPosition, which follows the finger, so this
 * object moves with it. Once the finger is up and the offset is within 0.01 of the target, the
 * object goes back to its former parent and the offset is destroyed.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.Finger {
	public class Flick : UnityEngine.MonoBehaviour {
		// スワイプ移動
		public Camera mainCamera = null;

		private GameObject offset = null;

		/// <summary>
		/// Multiplies Time.deltaTime to give the lerp factor, so at 60 fps a speed of 10 closes
		/// about 16% of the remaining gap each frame, and a speed of 0 never moves the offset.
		/// </summary>
		public float speed = 0;
		private Vector3 oldPosition;
		private Vector3 finishPosition;

		void Start () {
			
		}

		// Update is called once per frame
		void Update () {
			// Camera.main is used when no camera was assigned, and the check repeats every frame.
			if (mainCamera == null) {
				mainCamera = UnityEngine.Camera.main;
			}
			TouchFlick (0);
		}

		/// <summary>
		/// 指で移動動画カメラをだんだん指定した位置に戻す処理
		/// </summary>
		/// <param name="index">index</param>
		void TouchFlick (int index) {
			// 移動動画カメラは指を離した状態であるときこの処理が入る
			if (offset != null) {
				offset.transform.position = Vector3.Lerp (offset.transform.position , finishPosition , Time.deltaTime * speed);

				// 移動動画カメラは指定した位置にだいたい戻ったかどうか
				if (Input.touchCount < index + 1 && Mathf.Abs (Vector3.Distance (offset.transform.position , finishPosition)) <= 0.01f) {
					// 親を以前の親を戻す
					gameObject.transform.parent = offset.transform.parent;

					// 移動動画カメラを削除
					Destroy (offset);
				}
			}
			
			
			// タッチされているかどうか
			if (Input.touchCount < index + 1) {
				return;
			}
			// タッチされています

			// 出力結果格納用
			Touch mouseTouch = Input.GetTouch (index);

			// Returning to the old parent, then moving the offset, then parenting under it leaves
			// this object's world position unchanged, because setting transform.parent keeps world
			// position; after that, moving the offset carries the object along.
			if (mouseTouch.phase == TouchPhase.Began) {
				// 移動動画カメラが存在していない
				if (offset == null) {
					// 移動動画カメラを捜査しているオブジェクトの親に追加
					offset = new GameObject ("Offset");
					offset.transform.parent = gameObject.transform.parent;
					offset.transform.localPosition = Vector3.zero;
					offset.transform.localScale = Vector3.one;
				}
				// 親を以前の親を戻す
				gameObject.transform.parent = offset.transform.parent;
				// 移動動画カメラの親を指定位置の親として書き換える
				offset.transform.position = mainCamera.ScreenToWorldPoint (mouseTouch.position);

				// 親を書き換える
				gameObject.transform.parent = offset.transform;

				// 指定位置
				finishPosition = mainCamera.ScreenToWorldPoint (mouseTouch.position);
			}

			// A touch whose Began phase this component did not see leaves offset null, so that
			// touch is ignored.
			if (offset == null) {
				return;
			}
			
			// 指でのスワイプ中
			if (mouseTouch.phase == TouchPhase.Moved || mouseTouch.phase == TouchPhase.Stationary) {
				finishPosition = mainCamera.ScreenToWorldPoint (mouseTouch.position);
			}

			// 指が離れた
			else if (mouseTouch.phase == TouchPhase.Canceled || mouseTouch.phase == TouchPhase.Ended) {
				finishPosition = mainCamera.ScreenToWorldPoint (mouseTouch.position);
			}
		}



		/// <summary>
		/// Does the same as TouchFlick for mouse button 0, but it updates the target before lerping
		/// rather than after.
		/// </summary>
		void MouseFlick () {
			// 移動動画カメラを捜査しているオブジェクトの親に追加
			if (Input.GetMouseButtonDown (0)) {
				if (offset == null) {
					offset = new GameObject ("Offset");
					offset.transform.parent = gameObject.transform.parent;
					offset.transform.localPosition = Vector3.zero;
					offset.transform.localScale = Vector3.one;
				}
				// 親を以前の親を戻す
				gameObject.transform.parent = offset.transform.parent;
				// 移動動画カメラの親を指定位置の親として書き換える
				offset.transform.position = mainCamera.ScreenToWorldPoint (Input.mousePosition);

				// 親を書き換える
				gameObject.transform.parent = offset.transform;
			}

			// 移動動画カメラは存在しない
			if (offset == null) {
				return;
			}

			if (Input.GetMouseButton (0)) {
				// 移動動画カメラを指定位置まで移動させる
				finishPosition = mainCamera.ScreenToWorldPoint (Input.mousePosition);
			}
			// 移動動画カメラをだんだん指定した位置に戻す
			offset.transform.position = Vector3.Lerp (offset.transform.position , finishPosition , Time.deltaTime * speed);

			// 移動動画カメラは指定した位置に戻ったかどうか
			if (Input.GetMouseButton (0) == false && Mathf.Abs (Vector3.Distance (offset.transform.position , finishPosition)) <= 0.01f) {
				// 親を以前の親を戻す
				gameObject.transform.parent = offset.transform.parent;

				// 移動動画カメラを削除
				Destroy (offset);
			}
		}
	}
}
