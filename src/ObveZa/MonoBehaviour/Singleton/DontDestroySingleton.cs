/*
 * Gives components a way to exist only once. Instance looks up the first scene object of type T,
 * caches it and logs when none exists. In Awake, a component that is not that instance removes
 * itself. The DontDestroy variant also destroys the duplicate's whole GameObject and keeps the
 * surviving one alive across scene loads.
 */
using System;
using UnityEngine;

namespace ObveZa.MonoBehaviour.Singleton {
	/// <summary>
	/// コンポーネントの持つクラスのインスタンスにアクセスする為の基本クラスです。
	/// </summary>
	public class ComponentSingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour {
		private static T instance;

		/// <summary>
		/// インスタンスを取得します。
		/// </summary>
		public static T Instance {
			get {
				if (ComponentSingleton<T>.instance == null) {
					ComponentSingleton<T>.instance = FindObjectOfType(typeof(T)) as T;

					if(ComponentSingleton<T>.instance == null) {
						Debug.Log (ObveZa.Basic.String.Append( typeof(T).Name , "は存在しません。"));
					}
				}

				return ComponentSingleton<T>.instance;
			}
		}

		protected void Awake () {
			CheckExistInstance();
		}

		protected bool CheckExistInstance () {
			// Reading Instance runs the lookup here, so whichever object FindObjectOfType returns
			// is kept, whatever order the Awake calls come in.
			if (this == ComponentSingleton<T>.Instance) {
				return true;
			}

			Destroy(this);
			return false;
		}
	}

	/// <summary>
	/// ゲームオブジェクトがシーンを跨いでも存在させ続けるクラスのインスタンスにアクセスする為の基本クラスです。
	/// </summary>
	public class DontDestroySingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour {
		private static T instance;

		/// <summary>
		/// インスタンスを取得します。
		/// </summary>
		public static T Instance {
			get {
				if (DontDestroySingleton<T>.instance == null) {
					DontDestroySingleton<T>.instance = FindObjectOfType(typeof(T)) as T;
					
					if(DontDestroySingleton<T>.instance == null) {
						Debug.Log (ObveZa.Basic.String.Append( typeof(T).Name , "は存在しません。"));
					}
				}

				return DontDestroySingleton<T>.instance;
			}
		}

		protected void Awake () {
			if(CheckExistInstance()) {
				DontDestroyOnLoad(this);
			}
		}

		protected bool CheckExistInstance () {
			if (this == DontDestroySingleton<T>.Instance) {
				return true;
			}

			// Destroying the GameObject also removes any other components on the duplicate's
			// object.
			Destroy(base.gameObject);
			Destroy(this);
			return false;
		}
	}
}
