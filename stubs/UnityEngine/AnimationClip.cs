// Stand-in for UnityEngine.AnimationClip. No curves exist here: a clip is blank, one second long,
// lengthened by any event set later than that; it keeps its events sorted by time.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		private float mLength = 1f;
		private readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Default;

		public float length
		{
			get { return mLength; }
		}

		public AnimationEvent[] events
		{
			get { return mEvents.ToArray(); }
			set
			{
				mEvents.Clear();
				foreach (AnimationEvent e in value)
				{
					AddEvent(e);
				}
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			int i = mEvents.Count;
			while (i > 0 && mEvents[i - 1].time > evt.time)
			{
				i--;
			}
			mEvents.Insert(i, evt);
			if (evt.time > mLength)
			{
				mLength = evt.time;
			}
		}
	}
}
