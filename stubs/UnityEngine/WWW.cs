// Stand-in for Unity's WWW and WWWForm: no network is used; every request, whatever host it names,
// is answered by the in-process stand-in of the game's server (stubs/GameServer).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string name, string value) { fields[name] = value; }
		public void AddField(string name, int value) { fields[name] = value.ToString(); }
	}

	public class WWW : System.IDisposable
	{
		public readonly string url;
		readonly string answer, failure;
		readonly int sentFrame = Host.frameCount;

		/// <summary>The answer arrives with the next frame, as a request over the network would.</summary>
		public bool isDone { get { return Host.frameCount > sentFrame; } }
		public string text { get { return isDone ? answer : string.Empty; } }
		public string error { get { return isDone ? failure : null; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text ?? string.Empty); } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string body, err;
			GameServer.Server.Handle(url, form == null ? new Dictionary<string, string>() : form.fields, out body, out err);
			answer = body ?? string.Empty;
			failure = err;
		}
		public void Dispose() { }
	}
}
