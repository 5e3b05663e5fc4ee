// Stand-in for UnityEngine.AudioSource (Unity 4). No sound is made: it keeps its settings and its play state;
// a sound plays for its clip's length in real time (scaled by pitch), a looping one until stopped; AudioListener.pause holds it.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop = false;
		public bool mute = false;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume = false;
		public bool ignoreListenerPause = false;

		// play position of the main clip, in seconds
		public float time;

		private bool mPlaying;
		private bool mPaused;
		// remaining seconds of each PlayOneShot sound
		private List<float> mOneShots = new List<float>();
		private int mOwnerId;

		public bool isPlaying
		{
			get { return mPlaying || OneShots.Count > 0; }
		}

		private List<float> OneShots
		{
			get
			{
				if (mOwnerId != GetInstanceID())
				{
					mOneShots = new List<float>();
					mOwnerId = GetInstanceID();
				}
				return mOneShots;
			}
		}

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			if (!mPaused)
			{
				time = 0f;
			}
			mPaused = false;
			mPlaying = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
			{
				OneShots.Add(clip.length);
			}
		}

		public void Stop()
		{
			mPlaying = false;
			mPaused = false;
			time = 0f;
			OneShots.Clear();
		}

		public void Pause()
		{
			if (mPlaying)
			{
				mPlaying = false;
				mPaused = true;
			}
		}

		private void Awake()
		{
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}

		private void Update()
		{
			if (AudioListener.pause && !ignoreListenerPause)
			{
				return;
			}
			float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
			List<float> shots = OneShots;
			for (int i = shots.Count - 1; i >= 0; i--)
			{
				shots[i] -= dt;
				if (shots[i] <= 0f)
				{
					shots.RemoveAt(i);
				}
			}
			if (!mPlaying || clip == null)
			{
				mPlaying = false;
				return;
			}
			time += dt;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					time %= clip.length;
				}
				else if (!loop)
				{
					mPlaying = false;
					time = 0f;
				}
			}
		}
	}
}
