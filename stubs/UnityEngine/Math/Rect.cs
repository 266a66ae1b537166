// Stand-in for the Unity engine: Rect, a 2D rectangle from a corner (x, y) and a size.
namespace UnityEngine
{
	/// <summary>
	/// No == or != is declared and ToString is not overridden, so comparing two rects with == does
	/// not compile here, unlike Unity, which defines exact equality operators and prints the four
	/// fields.
	/// </summary>
	public struct Rect
	{
		private float m_x;
		private float m_y;
		private float m_width;
		private float m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public Rect(Vector2 position, Vector2 size)
		{
			m_x = position.x;
			m_y = position.y;
			m_width = size.x;
			m_height = size.y;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		/// <summary>Setting a side keeps the opposite side in place.</summary>
		public float xMin { get { return m_x; } set { float old = xMax; m_x = value; m_width = old - m_x; } }
		public float yMin { get { return m_y; } set { float old = yMax; m_y = value; m_height = old - m_y; } }
		public float xMax { get { return m_x + m_width; } set { m_width = value - m_x; } }
		public float yMax { get { return m_y + m_height; } set { m_height = value - m_y; } }

		public Vector2 position
		{
			get { return new Vector2(m_x, m_y); }
			set { m_x = value.x; m_y = value.y; }
		}

		public Vector2 size
		{
			get { return new Vector2(m_width, m_height); }
			set { m_width = value.x; m_height = value.y; }
		}

		public Vector2 center
		{
			get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); }
			set { m_x = value.x - m_width / 2f; m_y = value.y - m_height / 2f; }
		}

		public Vector2 min
		{
			get { return new Vector2(xMin, yMin); }
			set { xMin = value.x; yMin = value.y; }
		}

		public Vector2 max
		{
			get { return new Vector2(xMax, yMax); }
			set { xMax = value.x; yMax = value.y; }
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}
	}
}
