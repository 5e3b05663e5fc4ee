// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame: a named clip of frames
// played at fps; a clip with no art is one blank frame at 1 fps (one second).
public class tk2dSpriteAnimationFrame
{
	public int spriteId = 0;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		LoopSection,
		Once,
		PingPong,
		Single,
	}

	public string name = "";
	public float fps = 1f;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() };
	public WrapMode wrapMode = WrapMode.Once;

	// Play time of the clip in seconds.
	public float length
	{
		get { return (fps > 0f) ? frames.Length / fps : 0f; }
	}
}
