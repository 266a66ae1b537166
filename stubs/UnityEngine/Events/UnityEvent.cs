// Stand-in for the Unity engine: UnityEvent, a list of calls run by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		readonly List<Action> m_calls = new List<Action>();

		public void AddListener(Action call) { m_calls.Add(call); }

		public void Invoke()
		{
			foreach (Action call in m_calls.ToArray()) call();
		}
	}
}
