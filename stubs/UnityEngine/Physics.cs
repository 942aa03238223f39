// Stand-in for Unity's physics: colliders with world bounds (box, sphere, mesh bounds), Physics.Raycast and
// SphereCast against those bounds (a cast does not hit a collider it starts inside, as in Unity), Rigidbody as
// recorded state. There is no physics simulation.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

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
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		public override Bounds bounds { get { return sharedMesh != null ? Renderer.WorldBounds(transform, sharedMesh.bounds) : base.bounds; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force / (mode == ForceMode.Impulse ? mass : 1f) : force * Time.deltaTime / (mode == ForceMode.Force ? mass : 1f);
		}

		public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.deltaTime / mass; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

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
				Bounds b = c.bounds;
				b.extents += Vector3.one * radius;
				float distance;
				if (!Intersect(b, origin, direction, out distance) || distance <= 0f || distance > maxDistance) continue;
				if (found && distance >= hitInfo.distance) continue;
				found = true;
				Vector3 point = origin + direction * distance;
				hitInfo = new RaycastHit { point = point, distance = distance, collider = c, normal = Normal(b, point) };
			}
			return found;
		}

		static bool Intersect(Bounds b, Vector3 origin, Vector3 dir, out float distance)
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

		static Vector3 Normal(Bounds b, Vector3 p)
		{
			Vector3 d = p - b.center, e = b.extents;
			float x = e.x > 0f ? Mathf.Abs(d.x) / e.x : 0f, y = e.y > 0f ? Mathf.Abs(d.y) / e.y : 0f, z = e.z > 0f ? Mathf.Abs(d.z) / e.z : 0f;
			if (y >= x && y >= z) return new Vector3(0f, Mathf.Sign(d.y), 0f);
			if (x >= z) return new Vector3(Mathf.Sign(d.x), 0f, 0f);
			return new Vector3(0f, 0f, Mathf.Sign(d.z));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Cast(origin, direction, 0f, out h, float.PositiveInfinity, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Cast(origin, direction, 0f, out h, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Cast(origin, direction, 0f, out h, maxDistance, layerMask); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, 0f, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, 0f, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray.origin, ray.direction, 0f, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, radius, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask); }

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask); }
	}
}
