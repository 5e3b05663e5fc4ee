// Stand-in for 2D Toolkit's tk2dSpriteAnimation: the component holding a library of clips.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}
