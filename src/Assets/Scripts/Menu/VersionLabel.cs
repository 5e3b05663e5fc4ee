/*
 * Fills the attached UILabel with the version string inserted into a localized template. It sets
 * the text at start and again whenever the language changes.
 */
using UnityEngine;

public class VersionLabel : MonoBehaviour {
	#region MonoBehaviour
	void Start () {
		string version = Tweakables.GetVersionString();

		GetComponent<UILabel>().text = string.Format(Localization.instance.Get("options_version_label"),version);

        ForeignFontManager.instance.LanguageChanged += LanguageChanged;
	}

	void OnDestroy () {
        ForeignFontManager.instance.LanguageChanged -= LanguageChanged;
	}

    /// <summary>
    /// Reformats with the template of the new language, because the template text differs per
    /// language.
    /// </summary>
    void LanguageChanged () {
        string version = Tweakables.GetVersionString();

        GetComponent<UILabel>().text = string.Format(Localization.instance.Get("options_version_label"),version);
    }
	#endregion
}
