/*
 * Exposes device and locale details from UserData as static properties, and keeps a fallback
 * device id stored in PlayerPrefs.
 */
using System;
using Cross;
using Cross.Android;
using UnityEngine;

#region Test
public class Test
{
	public const string DEVICE_ID = "123456789";
	public const string COUNTRY = "JP";
}
#endregion

public class Utility : Singleton<Utility>
{
	private const string DeviceIdKey = "Utility.DeviceIdKey";

	#region Properties
	public static bool Japanese
	{
		get
		{
			// Compares the lowercased country code, so "JP" and "jp" both count.
			return CountryCode.ToLower() == "jp";
		}
	}

	public static string AdvertisingId
	{
		get
		{
			return UserData.DeviceModel;
		}
	}

	public static string DeviceId
	{
		get
		{
			// Tries the platform device id, then the MAC address, then the value stored in
			// PlayerPrefs, and returns an empty string if none is set.
			string Id = string.Empty;

			Id = UserData.DeviceId;
			if (!string.IsNullOrEmpty(Id))
				return Id;

			Id = UserData.MacAddress;
			if (!string.IsNullOrEmpty(Id))
				return Id;

			Id = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
			return Id;
		}
		set
		{
			// Saved at once, but the getter returns this value only when both platform ids are
			// empty.
			PlayerPrefs.SetString(DeviceIdKey, value);
			PlayerPrefs.Save();
		}
	}

	public static string DeviceModel
	{
		get
		{
			return UserData.DeviceModel;
		}
	}

	public static string CountryCode
	{
		get
		{
			return UserData.CountryCode;
		}
	}

	public static string CountryCodeSim
	{
		get
		{
			return UserData.CountryCodeSim;
		}
	}

	public static string CountryCodeSimOrLanguage
	{
		get
		{
			return UserData.CountryCodeSimOrLanguage;
		}
	}

	public static int VersionCode
	{
		get
		{
			return UserData.VersionCode;
		}
	}

	public static string VersionName
	{
		get
		{
			return UserData.VersionName;
		}
	}
	#endregion
}
