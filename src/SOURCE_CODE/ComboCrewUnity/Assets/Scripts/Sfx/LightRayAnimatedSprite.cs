/*
 * When its parent pawn fires an animation event named LightRay, plays a light-ray sprite and puts
 * meshTexture on every material of the pawn's SkinnedMeshRenderer. A game restart puts the saved
 * textures back. Start must run before any event, since it finds the renderer and subscribes. The
 * textureChanged flag links the swap and the reset.
 */
using UnityEngine;

public class LightRayAnimatedSprite : SfxAnimatedSprite {
	
	public enum AnimType {LightRay, None};
	private static string[] animNames = new string[]{"lightray", string.Empty};

	public AnimType currentAnim {get;set;}
	public SkinnedMeshRenderer skinnedMeshRenderer {get;set;}
	public Texture[] originalTextures {get;set;}
	public Texture meshTexture;

	public float offsetY = -0.5f;
	public bool textureChanged {get;set;}
	
	public override void Start() {
		base.Start();
		transform.localPosition = Vector3.zero;
		StopAnim();

		textureChanged = false;

		GameObject pawnGo = transform.parent.gameObject;
		skinnedMeshRenderer = pawnGo.GetComponentInChildren<SkinnedMeshRenderer>();

		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
		GameEventManager.OnGameRestart += OnGameRestart;
	}

	void OnDestroy() {
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
		GameEventManager.OnGameRestart -= OnGameRestart;
	}
	
	void OnAnimSfxEvent( GameObject gameObject, AnimationEventInfo aei) {
		if(gameObject == this.transform.parent.gameObject) {
			if(aei.triggerName.Equals("LightRay")) {
				//kinda hack to make sure the lightray is correctly positionned. but a better alternative is to avoid running aura sfx anim on boss
				pawn.shouldFlipFacingDirection = !pawn.shouldFlipFacingDirection;
				transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, new Vector3(0f,offsetY,0f));

				// The facing flag is flipped back before mirrorOrientation copies it, so the
				// pawn's own facing ends up unchanged.
				pawn.shouldFlipFacingDirection = !pawn.shouldFlipFacingDirection;				
				mirrorOrientation = pawn.shouldFlipFacingDirection;
				PlayAnim(AnimType.LightRay);
				ChangeMeshTextures();
			}
		}
	}
	
	public void PlayAnim(AnimType animType) {
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}
	
	public override void StopAnim() {
		base.StopAnim();
		currentAnim = AnimType.None;
	}

	private void ChangeMeshTextures() {
		Material[] mats = skinnedMeshRenderer.materials;
		if(originalTextures == null) {
			// The array is sized once from the first material count, so later swaps assume the
			// same count.
			originalTextures = new Texture[mats.Length];
		}

		for(int i=0;i<mats.Length;i++) {
			// Originals are captured only on the first swap. Otherwise a second LightRay event
			// would save meshTexture as the original.
			if(!textureChanged) originalTextures[i] = mats[i].mainTexture;
			mats[i].mainTexture = meshTexture;
		}
		textureChanged = true;
	}

	private void ResetTextures() {
		Material[] mats = skinnedMeshRenderer.materials;
		for(int i=0;i<mats.Length;i++) {
			mats[i].mainTexture = originalTextures[i];
		}
		textureChanged = false;
	}

	private void OnGameRestart() {
		// The guard keeps ResetTextures from reading originalTextures before any swap has filled
		// it.
		if(textureChanged) {
			ResetTextures();
		}
	}
}
