// Stand-in for the Unity engine: Resources.Load from the Resources/ folder of the project.
// A file is found by its path without extension; its extension says what it is:
//   .prefab  a view: one object a line, children indented (tab or two spaces) under their parent:
//            NAME [inactive] : Component, Component(field=value; field=value)
//            "GameObject(tag=..; layer=..)" and "Transform(localPosition=x,y,z)" set the object itself.
//            Values: numbers, true/false, enum names (A|B for flags), "x,y,z" vectors and colours,
//            a|b|c for arrays and lists, a name or path in the same view for object references.
//   .asset   a data asset: JSON filled into the public and [SerializeField] fields of its type (the
//            type Load asks for, or the "$type" member), as the engine's JsonUtility does; a reference to
//            an engine object (a prefab, a component on one, a texture) is the Resources path of that asset.
//   .txt .xml .json .csv .bytes  a TextAsset;  .png .jpg .tga  a Texture2D;  .wav .ogg .mp3  an AudioClip
//            (one second long, or as long as a WAV header says);
//   .mat  a Material. Art and sound files are blank placeholders. A missing file gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static string s_root;

		/// <summary>The Resources folder: GAME_RESOURCES_DIR, else the nearest Resources/ above the program or the working folder.</summary>
		public static string Root
		{
			get
			{
				if (s_root != null) return s_root;
				s_root = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				{
					for (DirectoryInfo d = new DirectoryInfo(start); s_root == null && d != null; d = d.Parent)
					{
						if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) s_root = Path.Combine(d.FullName, "Resources");
					}
				}
				return s_root ?? (s_root = "Resources");
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string baseName = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == baseName).OrderBy(f => f))
			{
				Object asset;
				if (!s_cache.TryGetValue(file, out asset))
				{
					asset = LoadFile(file, systemTypeInstance);
					if (asset == null) continue;
					asset.name = baseName;
					s_cache[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static Object LoadFile(string file, Type wanted)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": return LoadView(file);
				case ".asset": return LoadData(File.ReadAllText(file), wanted);
				case ".txt": case ".xml": case ".json": case ".csv": case ".bytes": return new TextAsset { text = File.ReadAllText(file) };
				case ".png": case ".jpg": case ".tga": return new Texture2D();
				case ".wav": case ".ogg": case ".mp3": return new AudioClip { length = ClipLength(file) };
				case ".mat": return new Material((Shader)null);
			}
			return null;
		}

		/// <summary>
		/// A blank clip lasts one second, or as long as the header of a silent WAV file says: its data
		/// size over its byte rate (the sound data itself may be left out).
		/// </summary>
		static float ClipLength(string file)
		{
			byte[] header = File.ReadAllBytes(file);
			if (header.Length < 44 || header[0] != 'R' || header[1] != 'I') return 1f;
			return (float)BitConverter.ToInt32(header, 40) / BitConverter.ToInt32(header, 28);
		}

		// ---- data assets ----

		/// <summary>Public and [SerializeField] fields, as JsonUtility sees them; engine value types keep their own members.</summary>
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				if (objectType.Assembly == typeof(Object).Assembly) return base.GetSerializableMembers(objectType);
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				{
					members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsDefined(typeof(NonSerializedAttribute))));
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				if (member is FieldInfo) p.Readable = p.Writable = true;
				return p;
			}
		}

		/// <summary>An engine object in a data asset is named by its Resources path.</summary>
		class AssetPathConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				string path = (string)reader.Value;
				if (string.IsNullOrEmpty(path)) return null;
				if (!typeof(Component).IsAssignableFrom(objectType)) return Load(path, objectType);
				GameObject go = Load<GameObject>(path);
				return go != null ? go.GetComponent(objectType) : null;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteValue(((Object)value).name); }
		}

		static readonly JsonSerializerSettings s_json = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			Converters = { new StringEnumConverter(), new AssetPathConverter() },
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		static Object LoadData(string json, Type wanted)
		{
			JObject data = JObject.Parse(json);
			Type type = data["$type"] != null ? Engine.FindType((string)data["$type"]) : wanted;
			data.Remove("$type");
			if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
			JsonConvert.PopulateObject(data.ToString(), asset, s_json);
			return asset;
		}

		// ---- views ----

		static GameObject LoadView(string file)
		{
			GameObject root = null;
			List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
			List<Action> fieldSets = new List<Action>();
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Replace("\t", "  ");
				if (line.Trim().Length == 0 || line.Trim().StartsWith("#")) continue;
				int indent = line.Length - line.TrimStart().Length;
				line = line.Trim();
				int colon = line.IndexOf(" : ", StringComparison.Ordinal);
				string name = colon < 0 ? line : line.Substring(0, colon);
				bool inactive = name.EndsWith(" [inactive]");
				if (inactive) name = name.Substring(0, name.Length - " [inactive]".Length);

				GameObject go = new GameObject(name.Trim(), true);
				go.m_activeSelf = !inactive;
				while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
				if (stack.Count > 0) go.transform.Attach(stack[stack.Count - 1].Value.transform);
				else if (root == null) root = go;
				stack.Add(new KeyValuePair<int, GameObject>(indent, go));

				if (colon >= 0)
				{
					foreach (string spec in SplitTop(line.Substring(colon + 3), ','))
					{
						AddSpec(go, spec.Trim(), fieldSets, () => root);
					}
				}
			}
			foreach (Action set in fieldSets) set();
			return root;
		}

		static void AddSpec(GameObject go, string spec, List<Action> fieldSets, Func<GameObject> root)
		{
			int open = spec.IndexOf('(');
			string typeName = open < 0 ? spec : spec.Substring(0, open).Trim();
			object target;
			if (typeName == "GameObject") target = go;
			else if (typeName == "Transform") target = go.transform;
			else
			{
				Type type = Engine.FindType(typeName);
				if (type == null) throw new InvalidDataException("Unknown component type in view: " + typeName);
				target = go.GetComponent(type) ?? go.AddComponent(type);
			}
			if (open < 0) return;
			string body = spec.Substring(open + 1, spec.LastIndexOf(')') - open - 1);
			foreach (string assignment in SplitTop(body, ';'))
			{
				int eq = assignment.IndexOf('=');
				if (eq < 0) continue;
				string field = assignment.Substring(0, eq).Trim();
				string value = Unquote(assignment.Substring(eq + 1).Trim());
				fieldSets.Add(() => SetMember(target, field, value, root()));
			}
		}

		static IEnumerable<string> SplitTop(string s, char separator)
		{
			int depth = 0, start = 0;
			bool quoted = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '"' && (i == 0 || s[i - 1] != '\\')) quoted = !quoted;
				else if (!quoted && c == '(') depth++;
				else if (!quoted && c == ')') depth--;
				else if (!quoted && depth == 0 && c == separator)
				{
					yield return s.Substring(start, i - start);
					start = i + 1;
				}
			}
			if (start < s.Length) yield return s.Substring(start);
		}

		static string Unquote(string v)
		{
			return v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"' ? v.Substring(1, v.Length - 2).Replace("\\\"", "\"").Replace("\\n", "\n") : v;
		}

		static void SetMember(object target, string name, string value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(name, flags);
				if (f != null)
				{
					f.SetValue(target, Parse(value, f.FieldType, root));
					return;
				}
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Parse(value, p.PropertyType, root));
					return;
				}
			}
			throw new InvalidDataException("No field " + name + " on " + target.GetType().Name);
		}

		static object Parse(string v, Type t, GameObject root)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			if (t == typeof(string)) return v;
			if (t.IsEnum) return Enum.Parse(t, v.Replace('|', ','));
			if (t.IsPrimitive) return Convert.ChangeType(v, t, c);
			float[] n = t.IsValueType ? v.Split(',').Select(x => float.Parse(x, c)).ToArray() : null;
			if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
			if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
			if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			if (t == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
			if (t.IsArray)
			{
				string[] items = v.Length == 0 ? new string[0] : v.Split('|');
				Array arr = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(Parse(items[i], t.GetElementType(), root), i);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (string item in v.Length == 0 ? new string[0] : v.Split('|')) list.Add(Parse(item, t.GetGenericArguments()[0], root));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				Transform found = root.transform.SelfAndDescendants().FirstOrDefault(x => x.PathMatches(v));
				if (found == null) return Load(v, t);
				if (t == typeof(GameObject)) return found.gameObject;
				return found.gameObject.GetComponent(t);
			}
			throw new InvalidDataException("Cannot read " + t.Name + " from a view");
		}
	}
}
