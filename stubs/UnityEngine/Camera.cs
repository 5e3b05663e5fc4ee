// Stand-in for UnityEngine.Camera (Unity 4). Screen <-> world conversions use plain orthographic math:
// the view is 2 * orthographicSize world units high, centred on the camera's transform, turned by its rotation.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// distance of Unity's default near clip plane, where ScreenPointToRay starts its rays
		private const float nearClipDistance = 0.3f;

		public bool orthographic = false;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth = 0f;
		public int cullingMask = -1;

		// normalized viewport rectangle (0..1 of the screen)
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// First live enabled camera tagged "MainCamera", else the first live enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled || !c.gameObject.activeInHierarchy)
					{
						continue;
					}
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
					if (first == null)
					{
						first = c;
					}
				}
				return first;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.activeInHierarchy)
					{
						list.Add(c);
					}
				}
				return list.ToArray();
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		// world units per screen pixel
		private float UnitsPerPixel()
		{
			Rect p = pixelRect;
			return p.height > 0f ? 2f * orthographicSize / p.height : 0f;
		}

		// Screen position in pixels (z = distance in front of the camera) to world position.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float k = UnitsPerPixel();
			Vector3 local = new Vector3((position.x - p.x - p.width / 2f) * k, (position.y - p.y - p.height / 2f) * k, position.z);
			return transform.position + transform.rotation * local;
		}

		// World position to screen position in pixels (z = distance in front of the camera).
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float k = UnitsPerPixel();
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (k == 0f)
			{
				return new Vector3(p.x + p.width / 2f, p.y + p.height / 2f, local.z);
			}
			return new Vector3(local.x / k + p.x + p.width / 2f, local.y / k + p.y + p.height / 2f, local.z);
		}

		// A ray from the near plane through the screen point, along the camera's view direction.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipDistance));
			return new Ray(origin, transform.rotation * Vector3.forward);
		}
	}
}
