// Stand-in for UnityEngine.AudioClip: a sound asset. There is no sound data here, so a blank clip lasts 0 seconds.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length = 0f;
	}
}
