// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity 4). A non-kinematic body moves by its velocity each frame,
// with gravity (Physics.gravity) and drag; falling, it lands on top of static (body-less, non-trigger) colliders.
// The physics step is the frame (FixedUpdate runs once a frame), so forces act over Time.deltaTime.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public bool isKinematic = false;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag = 0f;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					velocity += force / mass * Time.deltaTime;
					break;
				case ForceMode.Acceleration:
					velocity += force * Time.deltaTime;
					break;
				case ForceMode.Impulse:
					velocity += force / mass;
					break;
				case ForceMode.VelocityChange:
					velocity += force;
					break;
			}
		}

		private void FixedUpdate()
		{
			float dt = Time.deltaTime;
			if (isKinematic || dt <= 0f)
			{
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * dt;
			}
			if (drag > 0f)
			{
				velocity *= Mathf.Clamp01(1f - drag * dt);
			}
			if (velocity == Vector3.zero)
			{
				return;
			}
			Vector3 from = transform.position;
			Vector3 to = from + velocity * dt;
			if (to.y < from.y)
			{
				foreach (Collider c in Physics.LiveColliders(Physics.AllLayers))
				{
					if (c.isTrigger || c.attachedRigidbody != null)
					{
						continue;
					}
					Bounds b = c.bounds;
					float top = b.max.y;
					if (from.y >= top && to.y < top && to.x >= b.min.x && to.x <= b.max.x && to.z >= b.min.z && to.z <= b.max.z)
					{
						to.y = top;
						velocity.y = 0f;
					}
				}
			}
			transform.position = to;
		}
	}
}
