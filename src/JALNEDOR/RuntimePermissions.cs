/*
 * Asks Android for runtime permissions and sends the outcome to one listener. RequestPermissions
 * creates a single persistent GameObject holding this component the first time it is needed. It
 * then replaces the stored listener, removes duplicate permissions and calls a static Java method
 * with the dialog text and the object's name. The Root methods report to whichever listener was
 * stored last, so a newer request takes over the callbacks of an older one. Several of them pass
 * null instead of a list, so listeners must accept null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR
{
	public class RuntimePermissions : MonoBehaviour
	{
		public RuntimePermissions()
		{
		}

		public static void RequestPermissions(IRequestPermissionsEvent iRuntimePermissionsEvent, bool useDialog, string title, string message, string button, params Permission[] permissions)
		{
			// The static instance and its GameObject are kept for later requests.
			// DontDestroyOnLoad keeps them across scene loads.
			if (_instance == null)
			{
				GameObject gameObject = new GameObject("RequestPermissions_");
				gameObject.name += gameObject.GetInstanceID();
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				_instance = gameObject.AddComponent<RuntimePermissions>();
			}

			_instance._iRequestPermissionsEvent = iRuntimePermissionsEvent;

			List<Permission> stringPermissions = new List<Permission>(permissions);
			// Later duplicates are removed while the first occurrence stays in order. For example,
			// [A,B,A,C,B] becomes [A,B,C].
			for (int i = 0, count = stringPermissions.Count; i < count; i++)
			{
				for (int j = stringPermissions.Count - 1; j > i; j--)
				{
					if (stringPermissions[i] == stringPermissions[j])
					{
						stringPermissions.RemoveAt(j);
					}
				}
			}

			AndroidJavaClass clazz = new AndroidJavaClass("com.obveza.runtimepermissions.RuntimePermissions");
			clazz.CallStatic("requestPermissions", new object[] { useDialog, _instance.gameObject.name, title, message, button, PermissionExtentions.ToStringArray(stringPermissions) });
		}

		public void OnNoPermissionsRoot()
		{
			Debug.Log("RuntimePermissions.OnNoPermissionsRoot()");

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			_iRequestPermissionsEvent.Failure(null);
		}

		public void OnAlreadyPermissionsRoot()
		{
			Debug.Log("RuntimePermissions.OnAlreadyPermissionsRoot()");

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			_iRequestPermissionsEvent.Success(null);
		}

		/// <summary>
		/// The result string holds entries separated by Split[0]. Each entry is a permission name
		/// and a code separated by Split[1].
		/// </summary>
		public void OnRequestPermissionsResultRoot(string permissionResult)
		{
			Debug.Log("RuntimePermissions.OnRequestPermissionsResultRoot(string permissionResult) : " + (permissionResult != null ? permissionResult : string.Empty));

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			string[] permissionResults = permissionResult.Split(new string[] { Split[0] }, StringSplitOptions.None);
			if (permissionResults == null || permissionResults.Length == 0)
			{
				_iRequestPermissionsEvent.Failure(null);
				return;
			}

			List<Permission> successPermissionList = new List<Permission>();
			List<Permission> failurePermissionList = new List<Permission>();

			for (int i = 0, count = permissionResults.Length; i < count; i++)
			{
				string[] result = permissionResults[i].Split(new string[] { Split[1] }, StringSplitOptions.None);
				if (result == null || result.Length == 0)
				{
					continue;
				}

				string resultTarget = result[0];

				// An entry without a code keeps -1, so it counts as a failure. Only code 0 counts
				// as success.
				int resultNumber = -1;
				if (result.Length > 1)
				{
					int.TryParse(result[1], out resultNumber);
				}

				if (resultNumber == 0)
				{
					successPermissionList.Add(resultTarget.ToPermission());
				}
				else
				{
					failurePermissionList.Add(resultTarget.ToPermission());
				}
			}

			// A single failed permission is enough to report Failure, with only the failed ones.
			// For example, "A,0;B,-1" gives Failure([B]).
			if (failurePermissionList.Count == 0)
			{
				_iRequestPermissionsEvent.Success(successPermissionList);
			}
			else
			{
				_iRequestPermissionsEvent.Failure(failurePermissionList);
			}
		}

		public void OnRequestPermissionsErrorRoot(string error)
		{
			Debug.Log("RuntimePermissions.OnRequestPermissionsErrorRoot : " + (error != null ? error : string.Empty));

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			_iRequestPermissionsEvent.Failure(null);
		}

		public void OnRequestPermissionsResultErrorRoot(string error)
		{
			Debug.Log("RuntimePermissions.OnRequestPermissionsResultErrorRoot : " + (error != null ? error : string.Empty));

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			_iRequestPermissionsEvent.Failure(null);
		}

		/// <summary>
		/// Split[0] separates the result entries, and Split[1] separates a name from its code.
		/// </summary>
		static readonly string[] Split = new string[] { ";", "," };

		private static RuntimePermissions _instance;

		private IRequestPermissionsEvent _iRequestPermissionsEvent;
	}
}
