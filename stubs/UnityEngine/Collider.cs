// Stand-in for Unity's colliders: Collider (base), BoxCollider, SphereCollider, CapsuleCollider.
// Each gives a world box (its local shape through the transform; a capsule counts as its box) that Physics tests.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool mEnabled = true;
		public bool isTrigger = false;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		// The Rigidbody on this object or the nearest parent carrying one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		// World-space axis-aligned box around the collider.
		public Bounds bounds
		{
			get { return WorldBox(LocalCenter(), LocalSize()); }
		}

		internal virtual Vector3 LocalCenter()
		{
			return Vector3.zero;
		}

		internal virtual Vector3 LocalSize()
		{
			return Vector3.zero;
		}

		private Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				b.Encapsulate(transform.TransformPoint(center + corner));
			}
			return b;
		}

		internal bool IsLive()
		{
			return this && enabled && gameObject.activeInHierarchy;
		}

		// Ray against the collider's world box (slab test); a ray starting inside hits at distance 0.
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			// The ray is tested against the world axis-aligned box around the collider. A rotated
			// BoxCollider is therefore hit anywhere in its enclosing box in this stub, while Unity
			// tests the turned box itself.
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max, o = ray.origin, d = ray.direction;
			float tMin = 0f, tMax = maxDistance;
			int hitAxis = -1;
			float hitSign = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1E-09f)
				{
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis];
				float t2 = (hi[axis] - o[axis]) / d[axis];
				float sign = -1f;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					sign = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					hitAxis = axis;
					hitSign = sign;
				}
				if (t2 < tMax)
				{
					tMax = t2;
				}
				if (tMin > tMax)
				{
					return false;
				}
			}
			Vector3 normal = Vector3.zero;
			if (hitAxis >= 0)
			{
				normal[hitAxis] = hitSign;
			}
			hit.point = ray.GetPoint(tMin);
			hit.distance = tMin;
			hit.normal = hitAxis >= 0 ? normal : -d;
			hit.collider = this;
			return true;
		}

		// Does the collider touch the sphere (world box against sphere)?
		internal virtual bool Overlaps(Vector3 position, float radius)
		{
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			Vector3 closest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
			return (closest - position).sqrMagnitude <= radius * radius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return Vector3.one * (radius * 2f);
		}

		private float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius();
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float q = oc.sqrMagnitude - r * r;
			if (q > 0f && b > 0f)
			{
				return false;
			}
			float disc = b * b - q;
			if (disc < 0f)
			{
				return false;
			}
			// A ray whose origin is inside the sphere (q <= 0) still hits here, at distance 0 with
			// its normal against the ray. Unity's raycasts do not detect a collider that contains
			// their origin.
			float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			if (t > maxDistance)
			{
				return false;
			}
			hit.point = ray.GetPoint(t);
			hit.distance = t;
			hit.normal = q > 0f ? (hit.point - c).normalized : -ray.direction;
			hit.collider = this;
			return true;
		}

		internal override bool Overlaps(Vector3 position, float radius)
		{
			float r = WorldRadius() + radius;
			return (transform.TransformPoint(center) - position).sqrMagnitude <= r * r;
		}
	}

	// A capsule along the local Y axis; Physics tests it as its box.
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f);
		}
	}
}
