// Stand-in for the Unity engine: the frame loop, the component lifecycle, messages, copying and scene loading.
// The host program calls Frame() and LoadScene(); the rest is reached through the engine's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public string method;
			public float time;
			public float rate;
		}

		/// <summary>Scene name -> what builds it (the host's scene table).</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static string s_pendingScene;
		static float s_fixedTime;

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static List<GameObject> SceneObjects() { return s_objects.Where(o => !o.m_destroyed).ToList(); }

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_components.ToList())
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
				}
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return SceneObjects().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.m_components.OfType<MonoBehaviour>().ToList()).ToList();
		}

		/// <summary>Finds a type by its name in any loaded assembly (views and data assets name their types).</summary>
		public static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) break;
			}
			s_types[name] = t;
			return t;
		}

		// ---- lifecycle ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!req.m_Type0.IsAbstract && go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour) FillSerialized(c);
			c.m_gameObject = go;
			go.m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.activeInHierarchy) Awaken(mb);
			return c;
		}

		/// <summary>
		/// As the engine's serializer does, a script's serialized array, list or [Serializable] object
		/// that its constructor leaves null is made empty (nested ones too, to the engine's depth limit).
		/// </summary>
		static void FillSerialized(object o, int depth = 0)
		{
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.GetValue(o) != null || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					if (ft.IsArray && Serializable(ft)) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && ft != typeof(string) && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft) && Serializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object v = Activator.CreateInstance(ft);
						f.SetValue(o, v);
						if (depth < 7) FillSerialized(v, depth + 1);
					}
				}
			}
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
			{
				if (t != go.transform && !t.gameObject.m_activeSelf) continue;
				foreach (MonoBehaviour mb in t.gameObject.m_components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive) Awaken(mb);
					else if (mb.m_awoken && mb.enabled)
					{
						Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy != wasActive) ActiveChanged(go, !wasActive);
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null) return;
			if (value) Awaken(mb);
			else if (mb.m_awoken) Call(mb, "OnDisable");
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			// A Transform component takes none of the branches below and is left as it is without
			// a word, where Unity refuses to destroy it and logs an error.
			if (go != null)
			{
				// An asset stays and nothing is logged, where Unity refuses to destroy an asset
				// and logs an error.
				if (go.m_isAsset) return;
				List<Transform> all = go.transform.SelfAndDescendants().ToList();
				foreach (Transform t in all)
				{
					foreach (Component c in t.gameObject.m_components.ToList()) DestroyComponent(c);
				}
				if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
				foreach (Transform t in all)
				{
					t.gameObject.m_destroyed = true;
					s_objects.Remove(t.gameObject);
				}
			}
			else if (comp != null && !(comp is Transform))
			{
				DestroyComponent(comp);
				comp.gameObject.m_components.Remove(comp);
			}
			else if (comp == null)
			{
				obj.m_destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				mb.StopAllCoroutines();
				mb.CancelInvoke();
			}
			c.m_destroyed = true;
		}

		// ---- the frame ----

		/// <summary>Runs one frame: FixedUpdate steps, Start, Update, coroutines, Invoke, LateUpdate, end of frame, destroys, scene load.</summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();

			while (s_fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				s_fixedTime += Time.fixedDeltaTime;
				// Only started behaviours get FixedUpdate, and Start runs after these steps, so a
				// script added since the last frame misses this frame's fixed steps; Unity runs
				// Start before a script's first FixedUpdate.
				foreach (MonoBehaviour mb in Behaviours()) if (mb.enabled && mb.m_started) Call(mb, "FixedUpdate");
				Physics.Step();
			}

			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.m_started && mb.enabled && !mb.m_destroyed)
				{
					mb.m_started = true;
					object r = Call(mb, "Start");
					if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
				}
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.enabled && mb.m_started && !mb.m_destroyed) Call(mb, "Update");

			StepCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.enabled && mb.m_started && !mb.m_destroyed) Call(mb, "LateUpdate");
			StepCoroutines(true);

			foreach (KeyValuePair<Object, float> d in s_pendingDestroy.Where(d => d.Value <= Time.time).ToList())
			{
				s_pendingDestroy.Remove(d);
				DestroyNow(d.Key);
			}

			if (s_pendingScene != null)
			{
				string scene = s_pendingScene;
				s_pendingScene = null;
				DoLoadScene(scene);
			}
		}

		/// <summary>Runs frames for the given number of seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.frameStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		static void RunInvokes()
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
				{
					foreach (Invocation inv in mb.m_invokes.ToList())
					{
						if (inv.time > Time.time || mb.m_destroyed) continue;
						if (inv.rate > 0f) inv.time += inv.rate;
						else mb.m_invokes.Remove(inv);
						Call(mb, inv.method);
					}
				}
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Coroutine co in mb.m_coroutines.ToList())
				{
					if (co.m_done || mb.m_destroyed) continue;
					object w = co.m_wait;
					bool ready;
					if (w is WaitForEndOfFrame) ready = endOfFrame;
					else if (endOfFrame || co.m_yieldFrame >= Time.frameCount) ready = false;
					else if (w is WaitForSeconds) ready = Time.time >= co.m_resumeTime;
					else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
					else if (w is Coroutine) ready = ((Coroutine)w).m_done;
					else ready = true;
					if (ready) Step(co);
				}
			}
		}

		/// <summary>Runs a coroutine up to its next yield; nested enumerators run inside it.</summary>
		internal static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				if (co.m_stack.Count == 0)
				{
					co.m_done = true;
					co.m_owner.m_coroutines.Remove(co);
					return;
				}
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_stack.Clear();
					continue;
				}
				if (!moved)
				{
					co.m_stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.m_stack.Push((IEnumerator)current);
					continue;
				}
				co.m_wait = current;
				co.m_yieldFrame = Time.frameCount;
				if (current is WaitForSeconds) co.m_resumeTime = Time.time + ((WaitForSeconds)current).m_seconds;
				return;
			}
		}

		// ---- calling game methods by name ----

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
				if (m != null) break;
			}
			s_methods[key] = m;
			return m;
		}

		/// <summary>Calls a method by name; an exception inside is logged and the frame goes on, as in the engine.</summary>
		internal static object Call(object target, string name, object[] args = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null) m = FindMethod(target.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static object CallMethod(MonoBehaviour target, string name, object[] args) { return Call(target, name, args); }

		internal static void Message(GameObject go, string method, object[] args, bool broadcast, SendMessageOptions options)
		{
			bool received = false;
			IEnumerable<Transform> targets = broadcast ? go.transform.SelfAndDescendants().ToList() : new List<Transform> { go.transform };
			foreach (Transform t in targets)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in t.gameObject.m_components.OfType<MonoBehaviour>().ToList())
				{
					int n = args == null ? 0 : args.Length;
					if (FindMethod(mb.GetType(), method, n) == null && (n == 0 || FindMethod(mb.GetType(), method, 0) == null)) continue;
					received = true;
					object r = Call(mb, method, args);
					if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + method + " has no receiver!");
			}
		}

		/// <summary>Tells every behaviour of the scene, e.g. OnApplicationQuit or OnApplicationPause(true).</summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours()) Call(mb, method, args.Length == 0 ? null : args);
		}

		// ---- Instantiate ----

		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// This is a shallow copy: arrays, lists and plain objects held in fields stay
				// shared with the original, where Unity's Instantiate copies serialized data by
				// value.
				Object clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				clone.name = original.name + "(Clone)";
				return clone;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (root.activeInHierarchy) ActiveChanged(root, true);
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			Transform tr = go.transform;
			tr.localPosition = src.transform.localPosition;
			tr.localRotation = src.transform.localRotation;
			tr.localScale = src.transform.localScale;
			if (parent != null)
			{
				parent.m_children.Add(tr);
				typeof(Transform).GetField("m_parent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tr, parent);
			}
			foreach (Component c in src.m_components.Skip(1))
			{
				if (c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_children) CloneTree(child.gameObject, tr, map);
			return go;
		}

		/// <summary>
		/// Copies what the engine would serialise: for engine components every field, for scripts the public
		/// and [SerializeField] fields. References inside the copied tree point at the copies.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly && !(from is MonoBehaviour);
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engineType && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null stays null in the copy, while Unity's serializer gives a script's null
			// serialized array, list or [Serializable] class field an empty or new value.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object uo = v as Object;
			if (uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			if (depth > 7) return null;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			IList list = v as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(CloneValue(item, map, depth + 1));
				return copy;
			}
			object obj = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, obj, map);
			return obj;
		}

		// ---- scenes ----

		/// <summary>Loads a scene at the end of this frame (at once when no frame is running).</summary>
		public static void LoadScene(string name) { s_pendingScene = name; }

		/// <summary>Loads a scene now: destroys what was not kept, then builds the scene from the table.</summary>
		public static void LoadSceneNow(string name)
		{
			s_pendingScene = null;
			DoLoadScene(name);
		}

		static void DoLoadScene(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
			}
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			Console.WriteLine("[scene] " + name);
			Action build;
			if (Scenes.TryGetValue(name, out build) && build != null) build();
			else Console.WriteLine("[scene] " + name + " has no controller in src: it loads empty");
		}

		/// <summary>Ends the run: OnApplicationQuit on every behaviour, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Raised by Reset: what a stand-in keeps for the run in static fields (listeners of a plugin's static events) goes with it.</summary>
		public static event Action Resetting;

		/// <summary>Destroys every object, kept or not, and clears pending work (a fresh start for a test).</summary>
		public static void Reset()
		{
			if (Resetting != null) Resetting();
			foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) DestroyNow(go);
			s_objects.Clear();
			s_pendingDestroy.Clear();
			s_pendingScene = null;
			s_fixedTime = 0f;
			Time.Restart();
			Input.Reset();
			Application.loadedLevelName = "";
		}
	}
}
