/*
 * Shows a trophy icon from a named atlas and, once launched, moves it along a gravity arc every
 * frame. Init loads the atlas prefab from Resources, sets a bottom pivot and pixel-perfect size,
 * then halves the child sprite's scale, which GetSize and GetHeight report. Launch starts the
 * flight, and Update moves the sprite until it falls below y -2000.
 */
using UnityEngine;

public class TrophieSprite : MonoBehaviour {

	private bool isFlying = false;
	/// <summary>
	/// Velocity in units per second before the 600 multiplier; Update keeps changing y during
	/// flight.
	/// </summary>
	public Vector2 celerity = new Vector2(2f, 4f);


	public void Init (string spriteName, string atlasName) {	
		UISprite Sprite = GetComponentInChildren<UISprite>();
		Object atlasPrefab = Resources.Load(atlasName, typeof(GameObject));
		Sprite.atlas = ((GameObject)atlasPrefab).GetComponent<UIAtlas>();
		Sprite.spriteName = spriteName;
		Sprite.pivot = UIWidget.Pivot.Bottom;
		Sprite.MakePixelPerfect();
		Sprite.transform.localScale *= .5f;
	}

	public Vector3 GetSize() {
		return GetComponentInChildren<UISprite>().transform.localScale;
	}

	public float GetHeight() {
		return GetComponentInChildren<UISprite>().transform.localScale.y;
	}
	public void SetToTopGUILayer() {
		int topGUILayer = LayerMask.NameToLayer("TopGUI");
		this.gameObject.layer = topGUILayer;
		this.GetComponentInChildren<UISprite>().gameObject.layer = topGUILayer;
	}

	public void Launch() {

		isFlying = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isFlying) {
			float gravity = -9.81f;
			float deltaTime = Time.deltaTime;

			// Example: celerity (2, 4) and deltaTime 0.02 move x by 24 and y by 600 × (0.08 −
			// 0.001962) ≈ 46.8.
			transform.localPosition = new Vector3(transform.localPosition.x + 600f * (celerity.x * deltaTime)
			                                      , transform.localPosition.y + 600f * (celerity.y * deltaTime + gravity * deltaTime * deltaTime / 2)
			                                      , 0);

			celerity = new Vector2(celerity.x
			                       , celerity.y + gravity * deltaTime);

			// Flight only stops here; the object is not destroyed.
			if(transform.localPosition.y < -2000) {
				// object has fallen out of screen, treat it as being destroyed
				isFlying = false;
			}
		}
	}

}
