/*
 * Fills an information pop-up from two statics on PopUpMainPanel. The key selects the localization
 * entries pop_up_information_<key>_title, _content and _validate, and a non-empty param is
 * formatted into the content text.
 */
using UnityEngine;

public class InformationPanel : PopUpPanel {
	
	public UILabel titleLabel;
	public UILabel contentLabel;
	public UILabel validateLabel;
		
	void Start () {
		// Localize.
		titleLabel.text = Localization.instance.Get("pop_up_information_" + PopUpMainPanel.informationKey + "_title");
		if (string.IsNullOrEmpty(PopUpMainPanel.informationParam)) {
			contentLabel.text = Localization.instance.Get("pop_up_information_" + PopUpMainPanel.informationKey + "_content");
		} else {
			contentLabel.text = string.Format(Localization.instance.Get("pop_up_information_" + PopUpMainPanel.informationKey + "_content"),
			                                  PopUpMainPanel.informationParam);
		}
		validateLabel.text = Localization.instance.Get("pop_up_information_" + PopUpMainPanel.informationKey + "_validate");
		
		// Both statics are cleared after use so the next information pop-up does not reuse them.
		PopUpMainPanel.informationKey = string.Empty;
		PopUpMainPanel.informationParam = string.Empty;
	}
}
