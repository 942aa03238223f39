// Stand-in for Unity's physics: colliders with world bounds (box, sphere, mesh bounds), Physics.Raycast and
// SphereCast against those bounds (a cast does not hit a collider it starts inside, as in Unity) or, for a mesh
// collider, against its mesh's front faces; Rigidbody as recorded state. There is no physics simulation.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Hit(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point, out Vector3 normal)
		{
			Bounds b = bounds;
			// A sphere cast is tested as this box grown by the radius on every axis, so near an
			// edge or corner it hits sooner than Unity's exact sphere sweep would.
			b.extents += Vector3.one * radius;
			point = normal = Vector3.zero;
			if (!Physics.Intersect(b, origin, direction, out distance) || distance <= 0f) return false;
			point = origin + direction * distance;
			normal = Physics.Normal(b, point);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// A rotated box is hit on the axis-aligned world box around it, while Unity tests the
		/// oriented box itself.
		/// </summary>
		public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, size)); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				// The sphere is hit as the cube around it, so rays passing near that cube's
				// corners register hits that Unity would miss.
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds { get { return sharedMesh != null ? Renderer.WorldBounds(transform, sharedMesh.bounds) : base.bounds; } }

		// the mesh's triangles, met in its own space; the point is where the sphere touches the face
		internal override bool Hit(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 point, out Vector3 normal)
		{
			if (sharedMesh == null) return base.Hit(origin, direction, radius, out distance, out point, out normal);
			point = normal = Vector3.zero;
			Bounds b = bounds;
			b.extents += Vector3.one * radius;
			if (!Physics.Intersect(b, origin, direction, out distance)) return false;
			Vector3 s = transform.lossyScale, o = transform.InverseTransformPoint(origin);
			Vector3[] face;
			float r = radius / Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			if (!sharedMesh.Raycast(o, transform.InverseTransformPoint(origin + direction) - o, r, out distance, out face)) return false;
			Vector3 a = transform.TransformPoint(face[0]);
			normal = Vector3.Cross(transform.TransformPoint(face[1]) - a, transform.TransformPoint(face[2]) - a).normalized;
			point = origin + direction * distance - normal * radius;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Unity gives the transform of the attached Rigidbody when there is one; this stub always
		/// gives the collider's.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled) list.Add(col);
				}
			}
			return list;
		}

		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float distance;
				Vector3 point, normal;
				if (!c.Hit(origin, direction, radius, out distance, out point, out normal) || distance > maxDistance) continue;
				if (found && distance >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { point = point, distance = distance, collider = c, normal = normal };
			}
			return found;
		}

		internal static bool Intersect(Bounds b, Vector3 origin, Vector3 dir, out float distance)
		{
			float near = 0f, far = float.MaxValue;
			Vector3 min = b.min, max = b.max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = Axis(origin, axis), d = Axis(dir, axis), lo = Axis(min, axis), hi = Axis(max, axis);
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				near = Mathf.Max(near, t1);
				far = Mathf.Min(far, t2);
			}
			distance = near;
			return near <= far;
		}

		static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		internal static Vector3 Normal(Bounds b, Vector3 p)
		{
			Vector3 d = p - b.center, e = b.extents;
			float x = e.x > 0f ? Mathf.Abs(d.x) / e.x : 0f, y = e.y > 0f ? Mathf.Abs(d.y) / e.y : 0f, z = e.z > 0f ? Mathf.Abs(d.z) / e.z : 0f;
			if (y >= x && y >= z) return new Vector3(0f, Mathf.Sign(d.y), 0f);
			if (x >= z) return new Vector3(Mathf.Sign(d.x), 0f, 0f);
			return new Vector3(0f, 0f, Mathf.Sign(d.z));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask); }
	}
}
