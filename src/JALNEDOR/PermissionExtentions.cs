/*
 * Maps Permission values to the device's full permission names and back by adding or removing the
 * shared prefix.
 */
using System;
using System.Collections.Generic;

namespace JALNEDOR
{
	/// <summary>
	/// Converts between Permission and the names the device uses.
	/// </summary>
	public static class PermissionExtentions
	{
		private const string Prefix = "android.permission.";

		public static string[] ToStringArray(List<Permission> permissions)
		{
			string[] names = new string[permissions.Count];
			for (int i = 0; i < permissions.Count; i++)
			{
				names[i] = Prefix + permissions[i];
			}
			return names;
		}

		public static Permission ToPermission(this string name)
		{
			// Takes either form: "android.permission.CAMERA" and "CAMERA" both give CAMERA; a name
			// that is not a member makes Enum.Parse throw.
			return (Permission)Enum.Parse(typeof(Permission), name.StartsWith(Prefix) ? name.Substring(Prefix.Length) : name);
		}
	}
}
