/*
 * Backs one row of the language list. Init shows the language's own name in that language's font,
 * marks the row selected if it is the current language, and reports whether the label got a usable
 * size. Update applies the font and name once more a frame after Init. Click hands the row to the
 * LanguagePanel, which manages the selection.
 */
using UnityEngine;

public class LanguageItem : MonoBehaviour {
	
	public UILabel nameLabel;
	public string languageName;
	public bool isSelected = false;
	
	/// <summary>
	/// Frame countdown for the second pass. Init sets it to 1, so the next Update reaches 0 and
	/// applies the font and name again; at 0 nothing further happens.
	/// </summary>
	private int shouldUpdateFont = 2;
	
	public bool Init(string _languageName) {
		languageName = _languageName;
		
		if (Localization.instance.currentLanguage.Equals(languageName)) {
			Select();
		}
		
		nameLabel.font = ForeignFontManager.instance.GetFontForLanguage(languageName);
		string translatedLanguageName = Localization.instance.Get("original_language_" + languageName);
		nameLabel.text = translatedLanguageName;
		
		shouldUpdateFont = 1;
		
		Vector3 labelSize = NGUIMath.CalculateRelativeWidgetBounds(nameLabel.transform.parent).size;
		Vector3 scale = nameLabel.transform.localScale;
		// Returns false when the label's bounds have no width or equal the label's own scale;
		// LanguagePanel destroys rows that return false.
		if (labelSize.x <= 0 || (labelSize.x == scale.x && labelSize.y == scale.y)) {
			return false;
		}
		return true;
	}
		
	void Start () {
		
	}
	
	void Update () {
		if (shouldUpdateFont > 0) {
			shouldUpdateFont--;
			if (shouldUpdateFont == 0) {
				UpdateFontAndLanguageName();
			}
		}
	}
	
	private void UpdateFontAndLanguageName() {
		nameLabel.font = ForeignFontManager.instance.GetFontForLanguage(languageName);
		string translatedLanguageName = Localization.instance.Get("original_language_" + languageName);
		nameLabel.text = translatedLanguageName;
	}
	
	public void Click() {
		LanguagePanel panel = (LanguagePanel) FindObjectOfType(typeof(LanguagePanel));
		panel.OnItemClicked(this);
	}
	
	public void Select() {
		nameLabel.color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		imgButton.normalSprite = "friendBg_down";
		imgButton.hoverSprite = "friendBg_down";
		
		imgButton.target.spriteName = "friendBg_down";
		imgButton.target.MakePixelPerfect();
		
		isSelected = true;
	}
	
	public void Unselect() {
		nameLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		imgButton.normalSprite = "friendBg";
		imgButton.hoverSprite = "friendBg";
		
		imgButton.target.spriteName = "friendBg";
		imgButton.target.MakePixelPerfect();
		
		isSelected = false;
	}
	
	public float GetHeight() {
		UIImageButton imgButton = this.GetComponent<UIImageButton>();
		
		return imgButton.target.transform.localScale.y;
	}
}
