// Stand-in for UnityEngine.Touch and TouchPhase: one finger's state in the current frame.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		int finger;
		Vector2 pos;
		Vector2 delta;
		TouchPhase touchPhase;

		internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			finger = fingerId;
			pos = position;
			delta = deltaPosition;
			touchPhase = phase;
		}

		public int fingerId
		{
			get { return finger; }
		}

		public Vector2 position
		{
			get { return pos; }
		}

		public Vector2 deltaPosition
		{
			get { return delta; }
		}

		public TouchPhase phase
		{
			get { return touchPhase; }
		}

		/// <summary>
		/// Always 1 in this stub; Unity counts quick successive taps.
		/// </summary>
		public int tapCount
		{
			get { return 1; }
		}
	}
}
