/*
 * Holds a permission dialog's title, message and button text for one SystemLanguage. The values
 * are set once in the constructor and can then only be read. [SerializeField] lets Unity serialize
 * the protected fields.
 */
using UnityEngine;

namespace JALNEDOR
{
	[System.Serializable]
	public class RuntimePermissionsDialog
	{
		public RuntimePermissionsDialog(SystemLanguage language, string title, string messsge, string button)
		{
			_language = language;

			_title = title;
			_messsge = messsge;
			_button = button;
		}

		[SerializeField]
		protected SystemLanguage _language;

		public SystemLanguage SystemLanguage
		{
			get { return _language; }
		}

		[SerializeField]
		protected string _title;

		public string Title
		{
			get { return _title; }
		}

		[SerializeField]
		protected string _messsge;

		public string Messsge
		{
			get { return _messsge; }
		}

		[SerializeField]
		protected string _button;

		public string Button
		{
			get { return _button; }
		}
	}
}
