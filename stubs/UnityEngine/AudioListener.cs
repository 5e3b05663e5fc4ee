// Stand-in for UnityEngine.AudioListener: the ear of the scene, with the global volume and pause switches.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause = false;
	}
}
