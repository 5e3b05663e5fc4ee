/*
 * Stops and hides the spark animation when OnBombExplode is raised for this sprite's parent
 * object.
 */
using UnityEngine;

public class BombSparkAnimatedSprite : MonoBehaviour {
	public tk2dAnimatedSprite animSprite { get; set;}
	
	public void Start() {
		animSprite = GetComponent<tk2dAnimatedSprite>();
		
		GameEventManager.OnBombExplode += OnBombExplode;
	}
	
	void OnDestroy() {
		GameEventManager.OnBombExplode -= OnBombExplode;
	}
	
	void OnBombExplode(GameObject go) {
		// Explosions of other objects are ignored.
		if(go == this.transform.parent.gameObject) {
			animSprite.Stop();
			renderer.enabled = false;
		}
	}
}
