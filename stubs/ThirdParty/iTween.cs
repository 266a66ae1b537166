// Stand-in for the iTween tweening library: MoveTo, ValueTo and Stop, stepped by the engine's frames.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
	/// <summary>A Hashtable from name/value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Moves the target to the "x"/"y"/"z" given (the other axes stay), world or local as "islocal" says.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTweenRunner.Launch(target, iTweenRunner.eKind.Move, args);
	}

	/// <summary>Runs a float or Color "from"/"to", sending each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTweenRunner.Launch(target, iTweenRunner.eKind.Value, args);
	}

	/// <summary>Ends every tween running on the target, without their oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTweenRunner runner in target.GetComponents<iTweenRunner>())
		{
			runner.Stop();
		}
	}
}

/// <summary>One running tween, added to its target and stepped in Update.</summary>
internal class iTweenRunner : MonoBehaviour
{
	internal enum eKind
	{
		Move,
		Value
	}

	eKind m_kind;
	Hashtable m_args;
	float m_time;
	float m_elapsed;
	Func<float, float> m_ease;
	bool m_isLocal;
	Vector3 m_fromPosition;
	Vector3 m_toPosition;
	object m_from;
	object m_to;

	internal static void Launch(GameObject target, eKind kind, Hashtable args)
	{
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			lower[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}

		// A new tween of the same kind replaces the ones running on the target.
		foreach (iTweenRunner other in target.GetComponents<iTweenRunner>())
		{
			if (other.m_kind == kind)
			{
				other.Stop();
			}
		}

		iTweenRunner runner = target.AddComponent<iTweenRunner>();
		runner.m_kind = kind;
		runner.m_args = lower;
		runner.m_time = lower.Contains("time") ? Convert.ToSingle(lower["time"]) : 1f;
		runner.m_ease = Ease(lower["easetype"] as string);
		runner.m_isLocal = lower.Contains("islocal") && (bool)lower["islocal"];
		if (kind == eKind.Move)
		{
			runner.m_fromPosition = runner.m_isLocal ? target.transform.localPosition : target.transform.position;
			Vector3 to = runner.m_fromPosition;
			if (lower.Contains("x")) to.x = Convert.ToSingle(lower["x"]);
			if (lower.Contains("y")) to.y = Convert.ToSingle(lower["y"]);
			if (lower.Contains("z")) to.z = Convert.ToSingle(lower["z"]);
			runner.m_toPosition = to;
		}
		else
		{
			runner.m_from = lower["from"];
			runner.m_to = lower["to"];
		}
	}

	internal void Stop()
	{
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		m_elapsed += Time.deltaTime;
		bool done = m_elapsed >= m_time;
		float t = done ? 1f : m_ease(m_elapsed / m_time);
		if (m_kind == eKind.Move)
		{
			Vector3 p = m_fromPosition + (m_toPosition - m_fromPosition) * t;
			if (m_isLocal) transform.localPosition = p;
			else transform.position = p;
		}
		else
		{
			object value = m_from is Color
				? (object)((Color)m_from + ((Color)m_to - (Color)m_from) * t)
				: Convert.ToSingle(m_from) + (Convert.ToSingle(m_to) - Convert.ToSingle(m_from)) * t;
			Send("onupdate", value);
		}
		if (done)
		{
			Stop();
			Send("oncomplete", null);
		}
	}

	/// <summary>Calls the method named under the key on its "...target" object (default: this tween's object).</summary>
	void Send(string key, object value)
	{
		string method = m_args[key] as string;
		if (method == null) return;
		GameObject target = (m_args[key + "target"] as GameObject) ?? gameObject;
		if (value == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The eases the game names; any other name runs linear.</summary>
	static Func<float, float> Ease(string name)
	{
		switch ((name ?? "linear").ToLowerInvariant())
		{
		case "easeinoutsine":
			return t => (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
		case "spring":
			// Overshoots the end and settles on it as the swing dies out.
			return t => 1f - (1f - t) * (1f - t) * Mathf.Cos(2.5f * Mathf.PI * t);
		default:
			return t => t;
		}
	}
}
