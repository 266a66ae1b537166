// Stand-in for the Unity engine: cameras, renderers, materials, textures, text meshes and lights. Nothing is
// drawn; each keeps what is set on it. Camera projections and text-mesh bounds are computed, since the game
// lays out its screens and wraps its texts with them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Graphics objects keep only what is set on them: a material stores named properties in a
	/// dictionary, a renderer lazily makes one shaderless material, and cameras and text meshes
	/// derive projections and bounds from their transforms and the screen size.
	/// </summary>
	public enum TextAlignment { Left, Center, Right }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Mesh : Object { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalColor(string name, Color color) { }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalVector(string name, Vector4 vec) { }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture { }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing, whereas Unity reuses
		/// pooled temporary textures.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public void MarkRestoreExpected() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Both overloads copy nothing here, unlike Unity, which renders the source into the
		/// destination.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	/// <summary>Keeps its shader and named properties.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			m_props = new Dictionary<string, object>(source.m_props);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		T Get<T>(string name)
		{
			object v;
			return m_props.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public bool HasProperty(string name) { return m_props.ContainsKey(name); }
		public Color GetColor(string name) { return m_props.ContainsKey(name) ? Get<Color>(name) : Color.white; }
		public float GetFloat(string name) { return Get<float>(name); }
		public Vector4 GetVector(string name) { return Get<Vector4>(name); }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_props[name] = value; }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_ST_offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_props[name + "_ST_scale"] = value; }
		public bool SetPass(int pass) { return true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_materials;

		public Material sharedMaterial
		{
			get { return sharedMaterials[0]; }
			set { sharedMaterials[0] = value; }
		}

		Material[] sharedMaterials
		{
			get { return m_materials ?? (m_materials = new[] { new Material((Shader)null) }); }
		}

		public Material material
		{
			// Returns the shared material itself, so changes reach every user of it, whereas Unity
			// gives this renderer its own copy on first access.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { m_materials = value; }
		}

		/// <summary>A text mesh measures its text; anything else is a unit cube at its transform.</summary>
		public Bounds bounds
		{
			get
			{
				TextMesh tm = GetComponent<TextMesh>();
				return tm != null ? tm.Bounds() : new Bounds(transform.position, transform.lossyScale);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality;
	}

	public class Font : Object
	{
		public Action textureRebuildCallback;
	}

	/// <summary>As in the engine, a text mesh comes with the MeshRenderer that draws it.</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public float characterSize = 1f;
		public int fontSize;
		public float lineSpacing = 1f;
		public float offsetZ;
		public Color color = Color.white;
		public Font font;

		/// <summary>Each character is half as wide as a line is high; a line is a tenth of a unit at size 13.</summary>
		internal Bounds Bounds()
		{
			string[] lines = (text ?? "").Split('\n');
			float lineHeight = 0.1f * characterSize * (fontSize > 0 ? fontSize : 13) / 13f;
			Vector3 scale = transform.lossyScale;
			float w = lines.Max(l => l.Length) * lineHeight * 0.5f * scale.x;
			float h = lines.Length * lineHeight * lineSpacing * scale.y;
			int col = (int)anchor % 3;
			int row = (int)anchor / 3;
			Vector3 center = transform.position + new Vector3((1 - col) * w / 2f, (row - 1) * h / 2f, 0f);
			return new Bounds(center, new Vector3(w, h, 0f));
		}
	}

	public class GUIText : Behaviour
	{
		public string text;
		public Material material;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	/// <summary>Projects between screen and world through its transform, as a perspective or orthographic camera.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public bool hdr;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		Vector2 HalfSizeAt(float depth)
		{
			float h = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSizeAt(v.z);
			return new Vector3((v.x / half.x + 1f) * 0.5f * Screen.width, (v.y / half.y + 1f) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSizeAt(position.z);
			Vector3 v = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(orthographic ? near : transform.position, far - near);
		}
	}
}
