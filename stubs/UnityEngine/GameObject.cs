// Stand-in for the Unity engine: GameObject, the holder of a transform and its components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		/// <summary>True for a view loaded by Resources.Load: it lives outside the scene until instantiated.</summary>
		internal bool m_isAsset;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_isAsset = isAsset;
			Transform tr = new Transform();
			tr.m_gameObject = this;
			m_components.Add(tr);
			if (!isAsset) Engine.Register(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_isAsset) return false;
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_activeSelf) return false;
				}
				return true;
			}
		}

		/// <summary>The old engine name for SetActive / activeSelf.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			if (activeInHierarchy != wasActive) Engine.ActiveChanged(this, !wasActive);
		}

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		public Component GetComponent(Type type)
		{
			return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			return m_components.FirstOrDefault(c => c.GetType().Name == type && !c.m_destroyed);
		}

		public T[] GetComponents<T>() { return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return transform.SelfAndDescendants()
				.Where(t => includeInactive || t.gameObject.activeInHierarchy || m_isAsset)
				.SelectMany(t => t.gameObject.m_components)
				.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>
		/// This stub checks every object up the parent chain whether or not it is active, unlike
		/// Unity, which by default returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Engine.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Message(this, methodName, new[] { value }, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Message(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Message(this, methodName, new[] { value }, false, options); }
		public void BroadcastMessage(string methodName) { Engine.Message(this, methodName, null, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.Message(this, methodName, new[] { parameter }, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Message(this, methodName, null, true, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.Message(this, methodName, new[] { parameter }, true, options); }

		/// <summary>
		/// Finds an active object by name, or by a path such as "BG_LAYER/TITLE_TEXT" matched against the
		/// end of its hierarchy path ("/A/B" must start at a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.transform.PathMatches(name)) return go;
			}
			return null;
		}
	}
}
