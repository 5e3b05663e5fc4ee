using UnityEngine;
using System.Collections.Generic;

// Cross promotion popup: shows the title and content of the downloaded cross-promo file.
public class CrossPromoPanel : PopUpPanel
{
	public UILabel titleLabel;
	public UILabel contentLabel;

	public void Init()
	{
		Dictionary<string, object> crossPromoDict = JsonDownloader.instance.crossPromoDict;
		titleLabel.text = (string)crossPromoDict["title"];
		contentLabel.text = (string)crossPromoDict["content"];
	}
}
