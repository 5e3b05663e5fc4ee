/*
 * A skin row in the skins list that reuses the PurchaseItem row layout. Init fills it from a
 * SkinInfo and the saved lock status, and clicks are forwarded to SkinsScene rather than the shop.
 */
using UnityEngine;


public class SkinItem : PurchaseItem {

	public UISprite avatarSprite;
	public string character;
	public SkinInfo skinInfo;

	public PlayerParameters.EStatusLocked statusLocked;
	
	/// <summary>
	/// The check mark shows only for the character's current skin. Lock status comes from saved
	/// data, with the skin's initial status as the default. Secret rows are greyed and lose their
	/// background collider object, while Locked and Normal rows get their up sprites.
	/// </summary>
	public void Init(SkinInfo _skinInfo, string _character)
	{
		character = _character;
		skinInfo = _skinInfo;
		
		itemName = skinInfo.name;
		
		itemNameLabel.text = Localization.instance.Get("skins_" + itemName + "_name");
		detailArrow.alpha = 0;

		avatarSprite.spriteName = "Avatar_"+character;

		if (PlayerParameters.getInstance ().GetCurrentSkinForCharacter (character).Equals (itemName)) {
			checkSprite.GetComponent<UISprite> ().alpha = 1;
		} else {
			checkSprite.GetComponent<UISprite> ().alpha = 0;
		}

		bgCollider.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		statusLocked = PlayerParameters.getInstance ().GetStatusLockedForSkin(itemName,skinInfo.initialStatusLocked);
		
		if (statusLocked == PlayerParameters.EStatusLocked.Secret) {
			NGUITools.SetActive(bgCollider.gameObject, false);
			this.backgroundSprite.color = new Color(0.5f,0.5f,0.5f,1f);

		} else if (statusLocked == PlayerParameters.EStatusLocked.Locked) {
			this.backgroundSprite.spriteName = "btMoveLocked_Up";
			
		} else if (statusLocked == PlayerParameters.EStatusLocked.Normal) {
			this.backgroundSprite.spriteName = "btMove_Up";
		}
	}
	
	/// <summary>
	/// Highlights the label and switches Normal or Locked rows to the pressed sprite, while Secret
	/// rows keep theirs. It then hands the row to the SkinsScene found in the scene.
	/// </summary>
	public override void OnClick ()
	{
		itemNameLabel.color = Tweakables.shopSelectedItemTextColor;
		
		if (statusLocked == PlayerParameters.EStatusLocked.Normal) {
			this.backgroundSprite.spriteName = "btMove_Down";
		}else if (statusLocked == PlayerParameters.EStatusLocked.Locked) {
			this.backgroundSprite.spriteName = "btMoveLocked_Down";
		}
		

		SkinsScene skinsScene = (SkinsScene)FindObjectOfType(typeof(SkinsScene));
		skinsScene.OnItemClicked(this);
	}
	
	/// <summary>
	/// Reverses OnClick: the label turns white again and the row gets the up sprite for its status.
	/// </summary>
	public override void Unselect ()
	{
		itemNameLabel.color = new Color(1f, 1f, 1f, 1f);
		
		if (statusLocked == PlayerParameters.EStatusLocked.Normal) {
			this.backgroundSprite.spriteName = "btMove_Up";
		}else if (statusLocked == PlayerParameters.EStatusLocked.Locked) {
			this.backgroundSprite.spriteName = "btMoveLocked_Up";
		}
	}
}
