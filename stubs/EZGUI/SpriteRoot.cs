// Stand-in for EZ GUI / SpriteManager 2: the sprite classes below the controls (SpriteRoot, SpriteBase, AutoSpriteBase, PackedSprite).
using UnityEngine;

/// <summary>
/// A flat sprite: its size, colour, offset from its transform and whether it is hidden.
/// </summary>
public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Vector3 offset;
	public Color color = Color.white;

	[SerializeField] bool m_hidden;
	[SerializeField] Camera m_renderCamera;

	/// <summary>
	/// The camera that shows the sprite: the one set, else the UI camera (the UIManager's).
	/// </summary>
	public Camera renderCamera
	{
		get { return m_renderCamera != null ? m_renderCamera : UIManager.instance.GetComponent<Camera>(); }
		set { m_renderCamera = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	/// <summary>
	/// The sprite's centre in world space: its transform's position moved by its offset.
	/// </summary>
	public Vector3 GetCenterPoint()
	{
		return transform.position + offset;
	}

	/// <summary>
	/// Hides or shows the sprite; a hidden sprite turns its renderer off.
	/// </summary>
	public void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = !tf;
		}
	}

	public bool IsHidden()
	{
		return m_hidden;
	}

	/// <summary>
	/// Takes the look of another sprite: size, offset, colour and hidden state.
	/// </summary>
	public virtual void Copy(SpriteRoot s)
	{
		width = s.width;
		height = s.height;
		offset = s.offset;
		color = s.color;
		Hide(s.IsHidden());
	}
}

public abstract class SpriteBase : SpriteRoot
{
}

public abstract class AutoSpriteBase : SpriteBase
{
}

/// <summary>
/// A sprite cut from a packed atlas.
/// </summary>
public class PackedSprite : AutoSpriteBase
{
	/// <summary>
	/// The sprite's mesh; hiding it hides the sprite.
	/// </summary>
	public SpriteRoot spriteMesh
	{
		get { return this; }
	}
}
