/*
 * A shop list entry that shows an item's localized name and unfolds on click to show its localized
 * description. Opening makes the background sprite and collider taller to fit the measured
 * description, slides the description container down and turns the arrow. Closing through OnClick
 * or Unselect tweens these back. While closed, the description container sits under detailPanel.
 * After opening it is moved under this object, either by Update once the tween time has passed, or
 * at once by ActivateImmediatly and UpdateItemHeight. Init must run before the others so that
 * itemName is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseItem : MenuScrollViewItem {
	#region exposed members
	public UISprite backgroundSprite;
	public UISprite detailArrow;
	public UILabel itemNameLabel;
	public UILabel detailLabel;
	
	public GameObject detailLabelContainer;
	public GameObject detailPanel;
	public GameObject checkSprite;
	public BoxCollider bgCollider;
	
	/// <summary>
	/// Static, so it is shared by all items: the length in seconds of every open and close tween,
	/// and the delay before Update moves the container under this object.
	/// </summary>
	public static float stateChangeDuration = 0.2f;
	public string itemName;
	#endregion
	
	#region private members
	private bool isOpen = false;
	private float transitionTimer = 0f;
	/// <summary>
	/// Local Y of the description container when closed. When open it sits 5 plus the description
	/// height lower.
	/// </summary>
	private float baseDetaillabelContainerHeight = -145f;
	#endregion
	
	#region MonoBehaviour
	void Start () {
	
	}
	#endregion
	
	#region public methods
	public virtual void Init (string purchase) {
		this.itemName = purchase;
		// The item entry comes from the shop dictionary of the shop type currently selected in
		// MenuManager. The cast below expects purchase to be a key whose value is a Dictionary.
		var itemsDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.getInstance().selectedShopType);
		Dictionary<string,object> item = (Dictionary<string,object>) itemsDictionary[itemName];
		
		itemNameLabel.text = Localization.instance.Get("shop_"+this.itemName+"_name");
		
		// The check mark stays visible only for a unique item the player already owns. For
		// anything else it is hidden by zeroing its alpha, and Check can fade it back in.
		if(!(bool) item["unique"] || PlayerParameters.getInstance().GetItemAmount(this.itemName)==0) {
			checkSprite.GetComponent<UISprite>().alpha=0;
		}
	}
	
	public virtual void OnClick ()
	{
		if (!isOpen) {
			isOpen = true;
			
			detailLabel.text = Localization.instance.Get("shop_"+this.itemName+"_description");
			// The description is measured after its text is set, so the size reflects this item's
			// text.
			Vector3 detailLabelSize = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size;
			float yDetailLabelSize = detailLabelSize.y;
			
			
			// Example: base height 100 and description height 40 give a background of 150, and the
			// container moves to -145 - 5 - 40 = -190.
			float newHeight = baseBackgroundSpriteHeight + 10f + yDetailLabelSize;
			TweenScale.Begin(backgroundSprite.gameObject, stateChangeDuration, new Vector3(backgroundSprite.transform.localScale.x, newHeight, 1f));
			TweenPosition.Begin(detailLabelContainer, stateChangeDuration, new Vector3(detailLabelContainer.transform.localPosition.x, (baseDetaillabelContainerHeight-5f-yDetailLabelSize), 0f));
			TweenRotation.Begin(detailArrow.gameObject, stateChangeDuration, Quaternion.Euler(new Vector3(0f,0f,90f)));
			
            itemNameLabel.color = Tweakables.shopSelectedItemTextColor;
			
			float colliderSizeY = bgCollider.size.y;
			// The collider's object is scaled by newHeight over the collider's own height so the
			// click area follows the background. With size.y 100 and newHeight 150 the scale is
			// 1.5.
			bgCollider.gameObject.transform.localScale = new Vector3(1,(newHeight/colliderSizeY),1);
			
			ShopDetailScene parentScene = (ShopDetailScene) GameObject.FindObjectOfType(typeof(ShopDetailScene));
			parentScene.OnItemClicked(this);
			
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ShopMenuItemUnfold);
			
			// Arms Update to move the container under this object once the tween ends. Real time
			// is used, so a changed time scale does not delay it.
			transitionTimer = Time.realtimeSinceStartup + stateChangeDuration;
		} else {
			isOpen = false;
			TweenScale.Begin(backgroundSprite.gameObject, stateChangeDuration, new Vector3(backgroundSprite.transform.localScale.x, baseBackgroundSpriteHeight, 1f));
			TweenPosition.Begin(detailLabelContainer, stateChangeDuration, new Vector3(detailLabelContainer.transform.localPosition.x, baseDetaillabelContainerHeight, 0f));
			TweenRotation.Begin(detailArrow.gameObject, stateChangeDuration, Quaternion.Euler(new Vector3(0f,0f,180f)));
			
			bgCollider.gameObject.transform.localScale = new Vector3(1,1,1);
			
			// On closing, the container goes back under detailPanel at once. ParentHasChanged
			// follows every such move.
			detailLabelContainer.transform.parent = detailPanel.transform;
			detailLabel.ParentHasChanged();
			
			ShopDetailScene parentScene = (ShopDetailScene) GameObject.FindObjectOfType(typeof(ShopDetailScene));
			parentScene.OnItemClicked(this);
			
			// The timer is armed here too, but Update only acts while isOpen is true, so nothing
			// is moved after a close.
			transitionTimer = Time.realtimeSinceStartup + stateChangeDuration;
		}
	}

	/// <summary>
	/// Gives the same open layout as OnClick, but set directly without tweens, sound or scene
	/// notification, and moves the container under this object at once.
	/// </summary>
	public void ActivateImmediatly() {
		detailLabel.text = Localization.instance.Get("shop_"+this.itemName+"_description");
        Vector3 detailLabelSize = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size;
        float yDetailLabelSize = detailLabelSize.y;
        
        float newHeight = baseBackgroundSpriteHeight + 10f + yDetailLabelSize;
        backgroundSprite.transform.localScale = new Vector3(backgroundSprite.transform.localScale.x, newHeight, 1f);
        detailLabelContainer.transform.localPosition = new Vector3(detailLabelContainer.transform.localPosition.x, (baseDetaillabelContainerHeight-5f-yDetailLabelSize), 0f);
        detailArrow.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,90f));
        
        itemNameLabel.color = Tweakables.shopSelectedItemTextColor;
        
        float colliderSizeY = bgCollider.size.y;
        bgCollider.gameObject.transform.localScale = new Vector3(1,(newHeight/colliderSizeY),1);
        
		detailLabelContainer.transform.parent = this.gameObject.transform;
		detailLabel.ParentHasChanged();
        isOpen = true;


	}
	/// <summary>
	/// Recomputes the open layout from the current description size. Does nothing while closed.
	/// </summary>
	public void UpdateItemHeight() {
		if(isOpen) {
	        Vector3 detailLabelSize = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size;
	        float yDetailLabelSize = detailLabelSize.y;
	        
	        float newHeight = baseBackgroundSpriteHeight + 10f + yDetailLabelSize;
	        backgroundSprite.transform.localScale = new Vector3(backgroundSprite.transform.localScale.x, newHeight, 1f);
	        detailLabelContainer.transform.localPosition = new Vector3(detailLabelContainer.transform.localPosition.x, (baseDetaillabelContainerHeight-5f-yDetailLabelSize), 0f);
	        
	        float colliderSizeY = bgCollider.size.y;
	        bgCollider.gameObject.transform.localScale = new Vector3(1,(newHeight/colliderSizeY),1);
	        
			detailLabelContainer.transform.parent = this.gameObject.transform;
			detailLabel.ParentHasChanged();
		}
	}
	
	/// <summary>
	/// Returns the same height that opening gives the background, so the list can space items by
	/// their current state.
	/// </summary>
	public override float GetHeight() {
		if(isOpen) {
			Vector3 detailLabelSize = NGUIMath.CalculateRelativeWidgetBounds(detailLabelContainer.transform).size;
	        float yDetailLabelSize = detailLabelSize.y;
	        
			return baseBackgroundSpriteHeight + 10f + yDetailLabelSize;
		}
		return baseBackgroundSpriteHeight;
	}
	
	/// <summary>
	/// Closes like OnClick's close branch, but without notifying the scene, and it also resets the
	/// name color to white.
	/// </summary>
	public override void Unselect() {
		isOpen = false;
		TweenScale.Begin(backgroundSprite.gameObject, stateChangeDuration, new Vector3(backgroundSprite.transform.localScale.x, baseBackgroundSpriteHeight, 1f));
        TweenPosition.Begin(detailLabelContainer, stateChangeDuration, new Vector3(detailLabelContainer.transform.localPosition.x, baseDetaillabelContainerHeight, 0f));
        TweenRotation.Begin(detailArrow.gameObject, stateChangeDuration, Quaternion.Euler(new Vector3(0f,0f,180f)));
        bgCollider.gameObject.transform.localScale = new Vector3(1,1,1);
        detailLabelContainer.transform.parent = detailPanel.transform;
        detailLabel.ParentHasChanged();
        itemNameLabel.color = new Color(1f,1f,1f,1f);
	}
	
	public void Desactivate() {
		// Takes the first UIButtonMessage found on this object or its children, and greys the
		// background.
		UIButtonMessage button = GetComponentInChildren<UIButtonMessage>();
		button.enabled = false;
		backgroundSprite.color = new Color(0.5f,0.5f,0.5f,1f);
	}
	
	public void Check() {
		TweenColor.Begin(checkSprite, 0.2f, new Color(1f,1f,1f,1f));
	}
	#endregion
	#region private methods
	void Update () {
		// Acts once per opening, because the timer is reset to zero until OnClick arms it again.
		if(isOpen && transitionTimer>0f && transitionTimer<Time.realtimeSinceStartup) {
			transitionTimer=0f;
			detailLabelContainer.transform.parent = this.gameObject.transform;
			detailLabel.ParentHasChanged();
		}
	}
	#endregion
}
