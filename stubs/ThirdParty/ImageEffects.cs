// Stand-in for the Unity Standard Assets image effects (ImageEffectBase, BloomOptimized): settings kept, the image passed through.
using UnityEngine;

/// <summary>Base of a camera image effect: keeps its shader and makes the material from it.</summary>
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;

	Material m_material;

	protected Material material
	{
		get
		{
			if (m_material == null)
			{
				m_material = new Material(shader);
			}
			return m_material;
		}
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDisable()
	{
		if (m_material != null)
		{
			DestroyImmediate(m_material);
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public enum Resolution
		{
			Low
		}

		public enum BlurType
		{
			Standard
		}

		public float threshold;
		public float intensity;
		public float blurSize;
		public Resolution resolution;
		public int blurIterations;
		public BlurType blurType;
		public Shader fastBloomShader;

		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination);
		}
	}
}
