using System.Globalization;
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
		/// 端末の地域設定の国コード（大文字2文字）
		/// </summary>
		public static string CountryCode
		{
			get { return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToUpper(); }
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
				return string.IsNullOrEmpty(sim) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : sim;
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
