/*
 * Keeps an explosion sprite hidden until OnBombExplode names its parent object, then shows and
 * plays it, and hides it again once the clip completes.
 */
using UnityEngine;

public class BombExplosionAnimatedSprite : MonoBehaviour {
	public tk2dAnimatedSprite animSprite { get; set;}

	public void Start() {
		animSprite = GetComponent<tk2dAnimatedSprite>();
		renderer.enabled = false;
		
		GameEventManager.OnBombExplode += OnBombExplode;
	}

	void OnDestroy() {
		GameEventManager.OnBombExplode -= OnBombExplode;
	}

	void OnAnimSfxEvent( GameObject gameObject, AnimationEventInfo aei) {
		
	}

	void OnBombExplode(GameObject go) {
		if(go == this.transform.parent.gameObject) {
			renderer.enabled = true;
			animSprite.Play();
			// The completion delegate hides the sprite and raises BombExplodeSfxEnd for the
			// parent.
			animSprite.animationCompleteDelegate = AnimCompleteDelegate;
		}
	}

	public void AnimCompleteDelegate(tk2dAnimatedSprite sprite,int clipId) {
		renderer.enabled = false;
		GameEventManager.BombExplodeSfxEnd(this.transform.parent.gameObject);
	}
}
