// Stand-in for the Unity engine: WWW web requests. Nothing is dialled: a request whose address starts with
// a registered prefix is answered by that in-process stand-in; any other fails as an unreachable host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class WWW : IEnumerator, IDisposable
	{
		/// <summary>Address prefix -> stand-in server: (url, posted body or null) -> response text.</summary>
		public static readonly Dictionary<string, Func<string, byte[], string>> Servers = new Dictionary<string, Func<string, byte[], string>>();

		readonly int m_readyFrame;

		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return Time.frameCount >= m_readyFrame; } }

		public WWW(string url) : this(url, null) { }

		/// <summary>The answer is ready on the next frame, as a request is never instant in the engine.</summary>
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			m_readyFrame = Time.frameCount + 1;
			KeyValuePair<string, Func<string, byte[], string>> server = Servers.FirstOrDefault(s => url.StartsWith(s.Key));
			if (server.Value == null)
			{
				error = "Cannot resolve destination host";
				text = "";
			}
			else
			{
				text = server.Value(url, postData);
			}
		}

		public void Dispose() { }

		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return !isDone; }
		void IEnumerator.Reset() { }
	}
}
