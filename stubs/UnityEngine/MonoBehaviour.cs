// Stand-in for the Unity engine: MonoBehaviour with Invoke, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// Progress here is only 0 or 1, and isDone starts as true, while Unity reports values in
		/// between as a load runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	/// <summary>A running coroutine: a stack of enumerators stepped by the frame loop.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_resumeTime;
		internal int m_yieldFrame;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> m_invokes = new List<Engine.Invocation>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			m_coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object result = Engine.CallMethod(this, methodName, value == null ? null : new[] { value });
			return result is IEnumerator e ? StartCoroutine(e) : null;
		}

		/// <summary>
		/// Only the Coroutine overload exists here, while Unity can also stop a coroutine by method
		/// name or by its IEnumerator.
		/// </summary>
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.m_done = true;
			m_coroutines.Remove(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines) co.m_done = true;
			m_coroutines.Clear();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_invokes.Add(new Engine.Invocation { method = methodName, time = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke() { m_invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking() { return m_invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return m_invokes.Exists(i => i.method == methodName); }
	}
}
