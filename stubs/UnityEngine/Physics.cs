// Stand-in for the Unity engine: colliders, rigidbodies and ray casts. Ray casts hit only the box colliders
// that exist in the scene; nothing moves by itself. On each fixed step, a trigger box that overlaps another box
// (one of the two with a rigidbody on it or above it) sends OnTriggerEnter, OnTriggerStay and OnTriggerExit
// to both objects, as the engine does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool Cast(Ray ray, float radius, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		/// <summary>The world box around the collider, or null for a shape with no volume here.</summary>
		internal virtual Bounds? WorldBounds() { return null; }

		/// <summary>The rigidbody on the collider's object or above it, as the engine attaches it.</summary>
		internal Rigidbody Body() { return gameObject.GetComponentInParent<Rigidbody>(); }
	}

	/// <summary>A box in the local space of its transform.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Cast(Ray ray, float radius, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - center;
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 scale = transform.lossyScale;
			Vector3 half = size * 0.5f + new Vector3(radius / Mathf.Abs(scale.x), radius / Mathf.Abs(scale.y), radius / Mathf.Abs(scale.z));
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (Mathf.Abs(o[i]) > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) { tMin = t1; axis = i; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (tMax < 0f) return false;
			float t = Mathf.Max(tMin, 0f);
			Vector3 localPoint = o + d * t + center;
			Vector3 localNormal = Vector3.zero;
			localNormal[axis] = d[axis] > 0f ? -1f : 1f;
			hit.point = transform.localToWorldMatrix.MultiplyPoint3x4(localPoint);
			hit.normal = transform.rotation * localNormal;
			hit.distance = Vector3.Distance(ray.origin, hit.point);
			hit.collider = this;
			return true;
		}

		internal override Bounds? WorldBounds()
		{
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			Bounds b = new Bounds(toWorld.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				b.Encapsulate(toWorld.MultiplyPoint3x4(center + Vector3.Scale(corner, size)));
			}
			return b;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}
	}

	public static class Physics
	{
		static List<KeyValuePair<Collider, Collider>> s_contacts = new List<KeyValuePair<Collider, Collider>>();

		/// <summary>The trigger contacts of one fixed step: enters and stays of the overlapping pairs, exits of the pairs that parted.</summary>
		internal static void Step()
		{
			List<Collider> all = new List<Collider>();
			List<Bounds> boxes = new List<Bounds>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in Engine.FindObjects(typeof(Collider)).Cast<Collider>())
			{
				Bounds? box = c.enabled ? c.WorldBounds() : null;
				if (box == null) continue;
				all.Add(c);
				boxes.Add(box.Value);
				bodies.Add(c.Body());
			}
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if ((all[i].isTrigger || all[j].isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Overlap(boxes[i], boxes[j]))
					{
						now.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in now) Touch(pair, s_contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in s_contacts.Except(now).ToList())
			{
				if (pair.Key != null && pair.Value != null) Touch(pair, "OnTriggerExit");
			}
			s_contacts = now;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		static void Touch(KeyValuePair<Collider, Collider> pair, string message)
		{
			Tell(pair.Key, pair.Value, message);
			if (pair.Key != null && pair.Value != null) Tell(pair.Value, pair.Key, message);
		}

		/// <summary>The collider's object hears of the other collider, and so does its rigidbody's object when that is another.</summary>
		static void Tell(Collider self, Collider other, string message)
		{
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.Body();
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		static IEnumerable<RaycastHit> Hits(Ray ray, float radius, float maxDistance, int layerMask)
		{
			foreach (Collider c in Engine.FindObjects(typeof(Collider)).Cast<Collider>())
			{
				RaycastHit hit;
				if (c.enabled && !c.isTrigger && ((1 << c.gameObject.layer) & layerMask) != 0 && c.Cast(ray, radius, out hit) && hit.distance <= maxDistance)
				{
					yield return hit;
				}
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			return Hits(new Ray(origin, direction), 0f, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1)
		{
			return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			return Hits(new Ray(origin, direction), radius, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();
		}
	}
}
