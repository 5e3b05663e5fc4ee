/*
 * Shows every localization language as a row, with the current one first, and applies the chosen
 * one on validate. Start rebuilds the rows, LanguageItem clicks reach OnItemClicked, and the base
 * validate handler runs after the language and fonts are switched.
 */
using UnityEngine;

public class LanguagePanel : PopUpPanel {
	
	public GameObject languageItemPrefab;
	
	public GameObject languagesSection;
	
	private LanguageItem selectedLanguageItem;
		
	void Start () {
		LanguageItem[] languages = languagesSection.GetComponentsInChildren<LanguageItem>();
		foreach (LanguageItem language in languages) {
			NGUITools.Destroy(language.gameObject);
		}
		
		float nextY = 0.0f;
		
		// Move current language first.
		TextAsset[] languageList = Localization.instance.languages;
		// i ends at the current language's index, or at the array length if it is not found, in
		// which case nothing moves.
		int i = 0;
		string currentLanguage = Localization.instance.currentLanguage;
		foreach (TextAsset languageSample in languageList) {
			if (languageSample.name.Equals(currentLanguage)) {
				break;
			}
			i++;
		}
		
		// Move it to first place.
		if (i > 0 && i < languageList.Length) {
			TextAsset tempLanguage = languageList[i];
			for (int k = i - 1; k >= 0; k--) {
				languageList[k + 1] = languageList[k];
			}
			languageList[0] = tempLanguage;
		}
		
		foreach (TextAsset language in languageList) {
			GameObject newLanguageItemObj = NGUITools.AddChild(languagesSection, languageItemPrefab);
			LanguageItem newLanguageItem = newLanguageItemObj.GetComponent<LanguageItem>();
			bool canInit = newLanguageItem.Init(language.name);
			// Rows that fail Init are destroyed before taking any height, so the next row fills
			// the gap.
			if (canInit) {
				float height = newLanguageItem.GetHeight();
				newLanguageItemObj.transform.localPosition = new Vector3(0.0f, nextY - height / 2, 0);
				nextY -= height;
			} else {
				NGUITools.Destroy(newLanguageItemObj);
			}
		}
	}
	
	void Update () {
	
	}
	
	public void OnItemClicked(LanguageItem item) {
		LanguageItem[] languages = languagesSection.GetComponentsInChildren<LanguageItem>();
		foreach (LanguageItem language in languages) {
			if (language != item) {
				language.Unselect();
			}
		}
		
		item.Select();
		selectedLanguageItem = item;
	}
	
	/// <summary>
	/// When no row was clicked, the language stays unchanged, but the base handler still runs.
	/// </summary>
	protected override void OnValidateButtonPressed() {
		Debug.Log("Validated!");
		if (selectedLanguageItem != null) {
			Debug.Log("Language chosen: " + selectedLanguageItem.languageName);
			Localization.instance.currentLanguage = selectedLanguageItem.languageName;
			
			// Call font manager so that it redraws the labels in the current font.
			ForeignFontManager.instance.UpdateAfterLanguageChange();
		}
		
		base.OnValidateButtonPressed();
	}
}
