/*
 * Base for one-shot sprite effects parented to a pawn. PlayAnim shows the renderer, starts a tk2d
 * clip and sets the sign of the x scale from mirrorOrientation. The clip's completion callback
 * hides the sprite again. With staticPosition set, PlayAnim records the world position and Update
 * holds the effect there while it is visible.
 */
using UnityEngine;

public class SfxAnimatedSprite : MonoBehaviour { 

	public Pawn pawn
	{
		get;
		set;
	}
	public tk2dAnimatedSprite animSprite
	{
		get;
		set;
	}
	public bool staticPosition
	{
		get;
		set;
	}
	public Vector3 worldPosition
	{
		get;
		set;
	}
	public bool mirrorOrientation
	{
		get;
		set;
	}
	public virtual void Start()
	{
		// Subclasses must call this first, because it resets staticPosition and mirrorOrientation
		// and any flags they set must come after it.
		pawn = transform.parent.gameObject.GetComponent<Pawn>();
		animSprite = GetComponent<tk2dAnimatedSprite>();
		staticPosition = false;
		worldPosition = Vector3.zero;
		mirrorOrientation = false;
	}

	private void OnDisable()
	{
		// Hides the effect whenever its object is disabled.
		StopAnim();
	}

	public virtual void Update()
	{
		if(renderer.enabled && staticPosition)
		{
			transform.position = worldPosition;
		}
	}

	public virtual void PlayAnim(string animName) 
	{
		// A null or empty name does nothing, which is how the None entries in the subclasses' name
		// tables work.
		if (!string.IsNullOrEmpty(animName))
		{
			renderer.enabled = true; 
			animSprite.Play(animName);
			animSprite.animationCompleteDelegate = AnimCompleteDelegate;

			if(staticPosition)
			{
				worldPosition = transform.position;
			}

			if(mirrorOrientation)
			{
				// Only the sign of x changes; the magnitude set elsewhere is kept.
				transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			}
			else
			{
				transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			}
		}
	}

	public virtual void StopAnim() 
	{
		renderer.enabled = false; 
	}

	public virtual void AnimCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		StopAnim();
	}
}
