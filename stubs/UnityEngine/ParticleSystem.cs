// Stand-in for UnityEngine.ParticleSystem (Unity 4 Shuriken). No particles exist; it keeps whether it plays.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private bool mPlaying;

		public bool isPlaying
		{
			get { return mPlaying; }
		}

		public void Play()
		{
			mPlaying = true;
		}

		public void Stop()
		{
			mPlaying = false;
		}
	}
}
