// Stand-in for UnityEngine.AnimationEvent (a function called by name when an animation's play time passes time).
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}
}
