// Stand-in for the SmartFox 2X client: SFSObject, a map of typed values sent with extension requests and responses.
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		void RemoveElement(string key);
		void PutInt(string key, int val);
		void PutBool(string key, bool val);
		void PutUtfString(string key, string val);
		int GetInt(string key);
		long GetLong(string key);
		string GetUtfString(string key);
		ISFSObject GetSFSObject(string key);
	}

	public class SFSObject : ISFSObject
	{
		readonly Dictionary<string, object> m_data = new Dictionary<string, object>();

		public bool ContainsKey(string key) { return m_data.ContainsKey(key); }
		public void RemoveElement(string key) { m_data.Remove(key); }
		public void PutInt(string key, int val) { m_data[key] = val; }
		public void PutBool(string key, bool val) { m_data[key] = val; }
		public void PutUtfString(string key, string val) { m_data[key] = val; }
		public int GetInt(string key) { return (int)Get(key); }
		public long GetLong(string key) { return (long)Get(key); }
		public string GetUtfString(string key) { return (string)Get(key); }
		public ISFSObject GetSFSObject(string key) { return (ISFSObject)Get(key); }

		/// <summary>The value under key, or null when there is none (a missing number then fails its cast).</summary>
		internal object Get(string key)
		{
			object val;
			m_data.TryGetValue(key, out val);
			return val;
		}

		internal void Put(string key, object val) { m_data[key] = val; }

		internal SFSObject Copy()
		{
			SFSObject copy = new SFSObject();
			foreach (KeyValuePair<string, object> pair in m_data)
			{
				copy.m_data[pair.Key] = pair.Value;
			}
			return copy;
		}
	}
}
