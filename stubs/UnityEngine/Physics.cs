// Stand-in for UnityEngine.Physics (Unity 4): ray casts and sphere overlaps against the world boxes/spheres
// of live enabled colliders (see Collider.cs); gravity used by Rigidbody.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static List<Collider> LiveColliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.IsLive() && (layerMask & (1 << c.gameObject.layer)) != 0)
				{
					list.Add(c);
				}
			}
			return list;
		}

		// Nearest hit along the ray within distance, on the layers of layerMask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders(layerMask))
			{
				RaycastHit hit;
				if (c.Raycast(ray, distance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// Every hit along the ray, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				RaycastHit hit;
				if (c.Raycast(ray, distance, out hit))
				{
					hits.Add(hit);
				}
			}
			// Unity gives no set order for these hits, so callers that count on nearest first here
			// may not get it there.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// Colliders touching the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				if (c.Overlaps(position, radius))
				{
					result.Add(c);
				}
			}
			return result.ToArray();
		}
	}
}
