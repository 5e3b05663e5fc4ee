// Stand-in for 2D Toolkit's tk2dAnimatedSprite: plays clips of its library over frames; a clip that is not
// in the library is added to it as a blank clip of one second. When a non-looping clip ends,
// animationCompleteDelegate is raised with the sprite and the clip id.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dSpriteAnimation anim;
	public int clipId = 0;
	public AnimationCompleteDelegate animationCompleteDelegate;

	bool mPlaying = false;
	float mClipTime = 0f;

	public bool Playing
	{
		get { return mPlaying; }
	}

	tk2dSpriteAnimation Library
	{
		get
		{
			if (anim == null)
			{
				anim = gameObject.AddComponent<tk2dSpriteAnimation>();
			}
			return anim;
		}
	}

	public int GetClipIdByName(string name)
	{
		tk2dSpriteAnimationClip[] clips = Library.clips;
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				return i;
			}
		}
		// Here an unknown name adds a blank clip and returns its index; 2D Toolkit returns -1
		// instead.
		tk2dSpriteAnimationClip blank = new tk2dSpriteAnimationClip();
		blank.name = name;
		tk2dSpriteAnimationClip[] grown = new tk2dSpriteAnimationClip[clips.Length + 1];
		clips.CopyTo(grown, 0);
		grown[clips.Length] = blank;
		Library.clips = grown;
		return clips.Length;
	}

	// Plays the current clip from its start.
	public void Play()
	{
		Play(clipId);
	}

	public void Play(string name)
	{
		Play(GetClipIdByName(name));
	}

	public void Play(int id)
	{
		if (Library.clips.Length == 0)
		{
			GetClipIdByName("");
		}
		clipId = Mathf.Clamp(id, 0, Library.clips.Length - 1);
		mClipTime = 0f;
		mPlaying = true;
		ShowFrame();
	}

	public void Stop()
	{
		mPlaying = false;
	}

	void ShowFrame()
	{
		tk2dSpriteAnimationClip clip = Library.clips[clipId];
		if (clip.frames.Length == 0)
		{
			return;
		}
		int frame = (int)(mClipTime * clip.fps);
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			frame %= clip.frames.Length;
		}
		frame = Mathf.Clamp(frame, 0, clip.frames.Length - 1);
		if (clip.frames[frame] != null)
		{
			spriteId = clip.frames[frame].spriteId;
		}
	}

	void Update()
	{
		if (!mPlaying)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = Library.clips[clipId];
		mClipTime += Time.deltaTime;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && mClipTime >= clip.length)
		{
			mClipTime = clip.length;
			mPlaying = false;
			ShowFrame();
			if (animationCompleteDelegate != null)
			{
				animationCompleteDelegate(this, clipId);
			}
			return;
		}
		ShowFrame();
	}
}
