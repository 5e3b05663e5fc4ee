/*
 * Shows a loading message picked by PopUpMainPanel.informationKey, or the generic text when the
 * key is empty, then clears the key and parameter; escape does nothing here.
 */
using UnityEngine;

public class LoadingPanel : PopUpPanel
{
	public UILabel explanationLabel;
	
	// Use this for initialization
	void Start ()
	{	
		// key exists?
		if (string.IsNullOrEmpty(PopUpMainPanel.informationKey) == false)
		{
			explanationLabel.text = Localization.instance.Get("pop_up_loading_" + PopUpMainPanel.informationKey + "_content");
		}
		else
		{
			explanationLabel.text = Localization.instance.Get("pop_up_loading_content");
		}
		
		PopUpMainPanel.informationKey = string.Empty;
		PopUpMainPanel.informationParam = string.Empty;
	}
	
	public override void OnEscape ()
	{
	}

}
