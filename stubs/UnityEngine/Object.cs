// Stand-in for the Unity engine: the base of every engine object (naming, destroying, copying, finding).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_nextId;
		readonly int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;

		public HideFlags hideFlags;

		public virtual string name
		{
			// The name of a destroyed object can still be read and set here, while Unity throws a
			// MissingReferenceException.
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID() { return m_id; }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			// Two distinct destroyed objects compare equal here, while Unity compares them by
			// instance ID, so it finds them unequal.
			if (IsNull(a) && IsNull(b)) return true;
			return false;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return m_destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return m_id; }

		/// <summary>
		/// The short type name is used here, while Unity prints the full name, such as
		/// UnityEngine.GameObject.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of a child object is kept here, while Unity only warns and keeps nothing
			// when the target is not a root GameObject.
			if (go != null) go.transform.Root.gameObject.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Copy(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Copy(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Copy(original, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		/// <summary>The array's element type is the one asked for, so callers may cast it to that array type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type).ToList();
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }
	}
}
