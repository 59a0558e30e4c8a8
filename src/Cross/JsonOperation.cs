using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cross
{
	/// <summary>
	/// One request to the server: posts its fields and keeps the answer.
	/// </summary>
	public class JsonOperation
	{
		public readonly string url;
		public readonly Dictionary<string, string> post = new Dictionary<string, string>();
		public WWW www;

		/// <summary>
		/// fields alternate names and values.
		/// </summary>
		public JsonOperation(string url, params string[] fields)
		{
			this.url = url;
			for (int i = 0; i + 1 < fields.Length; i += 2)
			{
				post[fields[i]] = fields[i + 1];
			}
		}

		/// <summary>
		/// True once the server has answered without an error.
		/// </summary>
		public bool IsSuccess
		{
			get { return www != null && www.isDone && string.IsNullOrEmpty(www.error); }
		}

		/// <summary>
		/// Sends the request and calls finished once it is answered.
		/// </summary>
		public IEnumerator Connect(Action<JsonOperation> finished)
		{
			WWWForm form = new WWWForm();
			foreach (KeyValuePair<string, string> field in post)
			{
				form.AddField(field.Key, field.Value ?? string.Empty);
			}
			www = new WWW(url, form);
			yield return www;
			finished(this);
		}
	}
}
