// Stand-in for UnityEngine.Space: whether a transform operation is in world or local (self) axes.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
