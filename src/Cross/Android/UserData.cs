/*
 * Reports facts about the device: its id and model come from Unity's SystemInfo, and its country
 * and language from java.util.Locale through Android's Java bridge. The MAC address and SIM
 * country are fixed empty strings, so the SIM-or-language property always falls back to the
 * language.
 */
using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// 端末の情報です。
	/// </summary>
	public static class UserData
	{
		/// <summary>
		/// 端末固有のID
		/// </summary>
		public static string DeviceId
		{
			get { return SystemInfo.deviceUniqueIdentifier; }
		}

		/// <summary>
		/// MACアドレス。取得できない端末では空文字です。
		/// </summary>
		public static string MacAddress
		{
			get { return string.Empty; }
		}

		public static string DeviceModel
		{
			get { return SystemInfo.deviceModel; }
		}

		/// <summary>
		/// 端末のロケールの国コード
		/// </summary>
		public static string CountryCode
		{
			get
			{
				// The using blocks release both Java references once the string is read;
				// getCountry gives the locale's region code, which may be empty.
				using (AndroidJavaClass locale = new AndroidJavaClass("java.util.Locale"))
				using (AndroidJavaObject current = locale.CallStatic<AndroidJavaObject>("getDefault")) {
					return current.Call<string>("getCountry");
				}
			}
		}

		/// <summary>
		/// SIMの国コード。SIMが無い端末では空文字です。
		/// </summary>
		public static string CountryCodeSim
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// SIMの国コード、無ければ端末の言語
		/// </summary>
		public static string CountryCodeSimOrLanguage
		{
			get
			{
				string sim = CountryCodeSim;
				// CountryCodeSim is always empty, so this test never passes and the result is a
				// language code such as "en", not a country code.
				if (!string.IsNullOrEmpty(sim)) {
					return sim;
				}
				using (AndroidJavaClass locale = new AndroidJavaClass("java.util.Locale"))
				using (AndroidJavaObject current = locale.CallStatic<AndroidJavaObject>("getDefault")) {
					return current.Call<string>("getLanguage");
				}
			}
		}

		public static int VersionCode
		{
			get { return ObveZa.MonoBehaviour.WWW.Json.Post.AppVerCode; }
		}

		public static string VersionName
		{
			get { return ObveZa.MonoBehaviour.WWW.Json.Post.AppVer; }
		}
	}
}
