// Stand-in for UnityEngine.Animation (Unity 4's legacy animation player). It plays named clips over frames
// (Time.deltaTime * state.speed), fires the clips' AnimationEvents by SendMessage on its GameObject as play time
// passes them, and stops a clip at its end unless it loops. A name never added is a blank one-second clip made on
// first use; the clips made so are shared by the copies (Instantiate) of one Animation, as a model's clips are.
// CrossFade does not blend: the new clip takes over at once.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		// Blank clips made on first use, shared with every copy of this component (a System box, which
		// Instantiate shares rather than copies).
		private StrongBox<Dictionary<string, AnimationClip>> mMadeClips = new StrongBox<Dictionary<string, AnimationClip>>(new Dictionary<string, AnimationClip>());
		private List<AnimationState> mStates;
		private List<AnimationState> mQueued;
		private int mOwnerId;

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		// The state lists belong to one component: a copy made by Instantiate gets its own (same clips).
		private List<AnimationState> States
		{
			get
			{
				if (mStates == null || mOwnerId != GetInstanceID())
				{
					List<AnimationState> copy = new List<AnimationState>();
					if (mStates != null)
					{
						foreach (AnimationState s in mStates)
						{
							copy.Add(s.Copy(s.name));
						}
					}
					mStates = copy;
					mQueued = new List<AnimationState>();
					mOwnerId = GetInstanceID();
				}
				return mStates;
			}
		}

		private List<AnimationState> Queued
		{
			get
			{
				List<AnimationState> owned = States;
				return mQueued;
			}
		}

		private AnimationState Find(string name)
		{
			foreach (AnimationState s in States)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			return null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = Find(name);
				if (s == null)
				{
					AnimationClip made;
					if (!mMadeClips.Value.TryGetValue(name, out made))
					{
						made = new AnimationClip();
						made.name = name;
						mMadeClips.Value[name] = made;
					}
					s = new AnimationState(name, made);
					States.Add(s);
				}
				return s;
			}
		}

		public IEnumerator GetEnumerator()
		{
			List<AnimationState> all = new List<AnimationState>(States);
			all.AddRange(Queued);
			return all.GetEnumerator();
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				foreach (AnimationState s in Queued)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			if (s != null && s.enabled)
			{
				return true;
			}
			foreach (AnimationState q in Queued)
			{
				if (q.enabled && q.queuedFrom == name)
				{
					return true;
				}
			}
			return false;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s != null)
			{
				s.clip = clip;
				return;
			}
			States.Add(new AnimationState(newName, clip));
		}

		public void RemoveClip(AnimationClip clip)
		{
			foreach (AnimationState s in States.ToArray())
			{
				if (s.clip == clip)
				{
					RemoveClip(s.name);
				}
			}
		}

		public void RemoveClip(string clipName)
		{
			AnimationState s = Find(clipName);
			if (s != null)
			{
				s.removed = true;
				s.enabled = false;
				States.Remove(s);
			}
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		// Plays the default clip.
		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (Find(clip.name) == null)
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		// Stops the other clips of the same layer and the queue; a clip already playing goes on where it is.
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			foreach (AnimationState other in States)
			{
				if (other != s && other.layer == s.layer && other.enabled)
				{
					StopState(other);
				}
			}
			ClearQueue();
			StartState(s);
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		// Plays a copy of the clip once every other clip has stopped.
		public AnimationState PlayQueued(string animation)
		{
			AnimationState source = this[animation];
			AnimationState q = source.Copy(animation + " - Queued Clone");
			q.queuedFrom = animation;
			q.enabled = false;
			q.time = 0f;
			Queued.Add(q);
			if (!isPlaying)
			{
				StartNextQueued();
			}
			return q;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return PlayQueued(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				StopState(s);
			}
			ClearQueue();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				StopState(s);
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
			{
				RewindState(s);
			}
		}

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				RewindState(s);
			}
		}

		private void StartState(AnimationState s)
		{
			s.weight = 1f;
			if (!s.enabled)
			{
				s.enabled = true;
				s.playId++;
				s.fireFromStart = s.time <= 0f;
			}
		}

		private static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.playId++;
		}

		private static void RewindState(AnimationState s)
		{
			s.time = 0f;
			s.fireFromStart = true;
			s.playId++;
		}

		private void ClearQueue()
		{
			foreach (AnimationState q in Queued)
			{
				q.removed = true;
				q.enabled = false;
				q.playId++;
			}
			Queued.Clear();
		}

		private void StartNextQueued()
		{
			if (Queued.Count == 0)
			{
				return;
			}
			AnimationState q = Queued[0];
			q.time = 0f;
			StartState(q);
		}

		private WrapMode EffectiveWrap(AnimationState s)
		{
			return s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
		}

		private void OnEnable()
		{
			if (playAutomatically && clip != null && !isPlaying)
			{
				Play();
			}
		}

		private void Update()
		{
			float dt = Time.deltaTime;
			List<AnimationState> playing = new List<AnimationState>();
			foreach (AnimationState s in States)
			{
				if (s.enabled)
				{
					playing.Add(s);
				}
			}
			foreach (AnimationState q in Queued)
			{
				if (q.enabled)
				{
					playing.Add(q);
				}
			}
			foreach (AnimationState s in playing)
			{
				if (!this)
				{
					return;
				}
				if (s.enabled && !s.removed)
				{
					Advance(s, dt);
				}
			}
			// finished queued copies leave; the next one starts when nothing else plays
			for (int i = Queued.Count - 1; i >= 0; i--)
			{
				AnimationState q = Queued[i];
				if (!q.enabled && q.playId > 0)
				{
					q.removed = true;
					Queued.RemoveAt(i);
				}
			}
			if (!isPlaying)
			{
				StartNextQueued();
			}
		}

		private void Advance(AnimationState s, float dt)
		{
			int id = s.playId;
			float len = s.length;
			float prev = s.time;
			float next = prev + dt * s.speed;
			bool fromStart = s.fireFromStart;
			s.fireFromStart = false;
			s.time = next;
			WrapMode mode = EffectiveWrap(s);
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
			{
				if (len <= 0f || next <= prev)
				{
					return;
				}
				float cycleStart = Mathf.Floor(prev / len) * len;
				float localPrev = prev - cycleStart;
				for (int cycles = 0; cycleStart < next && cycles < 100; cycles++)
				{
					if (!FireEvents(s, id, localPrev, Mathf.Min(next - cycleStart, len), fromStart))
					{
						return;
					}
					cycleStart += len;
					localPrev = 0f;
					fromStart = true;
				}
				return;
			}
			if (!FireEvents(s, id, prev, Mathf.Min(next, len), fromStart))
			{
				return;
			}
			if (next >= len)
			{
				if (mode == WrapMode.ClampForever)
				{
					s.time = len;
				}
				else
				{
					StopState(s);
				}
			}
		}

		// Sends the events of the clip whose time lies in (from, to] ([from, to] when starting); false when a
		// receiver stopped or restarted this state (or destroyed the component) meanwhile.
		private bool FireEvents(AnimationState s, int id, float from, float to, bool includeFrom)
		{
			foreach (AnimationEvent e in s.clip.events)
			{
				bool inRange = (e.time > from || (includeFrom && e.time >= from)) && e.time <= to;
				if (!inRange)
				{
					continue;
				}
				gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
				if (!this || s.playId != id || !s.enabled)
				{
					return false;
				}
			}
			return true;
		}
	}
}
