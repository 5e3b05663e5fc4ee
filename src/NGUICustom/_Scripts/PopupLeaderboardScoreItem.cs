/*
 * Fills one leaderboard row: the spaced score, a name shortened to fit before the score, a gold
 * tint on the local player's row, and an avatar when the character is known.
 */
using UnityEngine;

public class PopupLeaderboardScoreItem : MonoBehaviour
{
	public GameObject namePart;
	public GameObject scorePart;
	public UISprite characterAvatar;
	/// <summary>
	/// Gap, in the widgets' local units, that must stay free between the measured name and score
	/// widths.
	/// </summary>
	private float blankSpaceBetweenNameAndScore = 20f;

	public void Init(string name, long score, string characterName, bool isMe)
	{
		string strScore = Helper.GetSpacedScore(score);
		scorePart.GetComponentInChildren<UILabel>().text = strScore;
		string strName = name;
		namePart.GetComponentInChildren<UILabel>().text = name;
		if(isMe)
		{
			// Opaque orange-gold (1, 0.8, 0) is set on both labels of the local player's row.
			scorePart.GetComponentInChildren<UILabel>().color = new Color(1f, 0.8f, 0f, 1f);
			namePart.GetComponentInChildren<UILabel>().color = new Color(1f, 0.8f, 0f, 1f);
		}
		
		// reduce the name if it exceeds the limit between the two parts
		while(strName.Length > 5 && NGUIMath.CalculateRelativeWidgetBounds(namePart.transform).size.x + blankSpaceBetweenNameAndScore + NGUIMath.CalculateRelativeWidgetBounds(scorePart.transform).size.x > (scorePart.transform.localPosition.x - namePart.transform.localPosition.x))
		{
			// Each pass drops the last five characters and appends "...", so the name shrinks by
			// two. "ABCDEFGHIJK" (11) becomes "ABCDEF..." (9), then "ABCD..." (7), then "AB..."
			// (5). The length check stops the loop at five characters whatever the width.
			strName = strName.Substring(0, strName.Length - 5) + "...";
			namePart.GetComponentInChildren<UILabel>().text = strName;
		}
		
		// A character name not in charactersDict leaves the avatar sprite as the prefab set it.
		if(PlayerParameters.getInstance().charactersDict.ContainsKey(characterName))
		{
			characterAvatar.spriteName = "challengeAvatar_" + characterName;
			characterAvatar.MakePixelPerfect();
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
