// Stand-in for UnityEngine.AnimationState: the play state of one clip inside an Animation component.
// Like Unity's tracked references it tests false once removed from its Animation.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		private string mName;
		private AnimationClip mClip;

		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;

		internal bool removed;
		internal bool fireFromStart;
		internal int playId;
		internal string queuedFrom;

		internal AnimationState(string name, AnimationClip clip)
		{
			mName = name;
			mClip = clip;
			wrapMode = clip.wrapMode;
		}

		internal AnimationState Copy(string newName)
		{
			AnimationState s = new AnimationState(newName, mClip);
			s.time = time;
			s.speed = speed;
			s.weight = weight;
			s.enabled = enabled;
			s.wrapMode = wrapMode;
			s.layer = layer;
			s.fireFromStart = fireFromStart;
			s.queuedFrom = queuedFrom;
			return s;
		}

		public string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public AnimationClip clip
		{
			get { return mClip; }
			internal set { mClip = value; }
		}

		public float length
		{
			get { return mClip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public static implicit operator bool(AnimationState state)
		{
			return state != null && !state.removed;
		}
	}
}
