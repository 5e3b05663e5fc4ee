/*
 * Scroll list row that shows a localized unlock condition with a fixed height.
 */
using UnityEngine;

public class PurchaseItemUnlockSeparator : MenuScrollViewItem {
	#region exposed members
	public UILabel descriptionLabel;
	#endregion
	
	#region MonoBehaviour
	void Start () {
	
	}
	
	void Update () {
	
	}
	#endregion
	
	#region public methods
	/// <summary>
	/// The perks count is inserted into the localized template as text.
	/// </summary>
	public void Init (int perksCondition) {
		descriptionLabel.text = string.Format(Localization.instance.Get("shop_perks_unlock_separator"),perksCondition.ToString());
	}
	
	/// <summary>
	/// The row height is the base background height, whatever the label text.
	/// </summary>
	public override float GetHeight() {
		return baseBackgroundSpriteHeight;
	}
	#endregion
}
