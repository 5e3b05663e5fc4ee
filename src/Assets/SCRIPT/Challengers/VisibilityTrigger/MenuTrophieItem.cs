/*
 * Lays out one trophy row from a Trophie. It sets the icon and, for unlocked trophies, the
 * localized title, description and artist texts. It then sizes the background to fit and matches
 * the click collider to it. Init and UpdateContent return the row height plus spacing, so a caller
 * can stack rows. GetTrophieSpritePosition turns the icon's local position into one relative to
 * the enclosing menu or anchor.
 */
using UnityEngine;

public class MenuTrophieItem : MonoBehaviour
{
	/// <summary>
	/// The minimum vertical gap between the bottom of the title block and the top of the artist
	/// block.
	/// </summary>
	private float minOffsetBetweenTopAndBottomTexts = 30.0f;
	/// <summary>
	/// Padding added above and below the content when the background height is set, so 2 × 20 in
	/// total.
	/// </summary>
	private float bgOffset = 20.0f;
	/// <summary>
	/// Spacing added to the returned height between stacked rows.
	/// </summary>
	private float interTrophiesOffset = 30.0f;
	
	public Trophie trophie;
	public UISprite trophieSprite;
	public UISprite bgSprite;
	public BoxCollider colliderZone;
	public GameObject unlockedTexts;
	public GameObject lockedText;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel artistLabel;

	/// <summary>
	/// Stores the trophy and lays out the row. It returns the height to use for stacking, as
	/// computed by UpdateContent.
	/// </summary>
	public float Init(Trophie _trophie)
	{
		trophie = _trophie;
		return UpdateContent();
	}

	public float UpdateContent()
	{
		switch (trophie.statusLocked)
		{
			case (PlayerParameters.EStatusLocked.Unlocked):
			{
				// The name is built from picture and category. For example, picture "3" with
				// category "gold" gives "iconTrophy3_gold".
				trophieSprite.spriteName = "iconTrophy"+ trophie.picture + "_" + trophie.category;
				// Resizes the sprite to its native pixel size, so the height read next is the
				// icon's real height.
				trophieSprite.MakePixelPerfect();
				float iconHeight = trophieSprite.transform.localScale.y;

				NGUITools.SetActive(lockedText, false);
				titleLabel.text = Localization.instance.Get("trophie_" + trophie.trophieName + "_name");
				descriptionLabel.text = Localization.instance.Get("trophie_" + trophie.trophieName + "_description");
				artistLabel.text = Localization.instance.Get("trophie_" + trophie.trophieName + "_artist");

				float titleHeight = NGUIMath.CalculateRelativeWidgetBounds(titleLabel.transform.parent).size.y;
				float artistHeight = NGUIMath.CalculateRelativeWidgetBounds(artistLabel.transform.parent).size.y;
				// Both candidates are negative, and Min takes the lower one. With a title 40 high,
				// an artist block 20 high and a gap of 30, the first is -90. With an icon 120
				// high, the second is -120. The artist block is placed at -120, so it never sits
				// above the bottom of the icon.
				artistLabel.transform.parent.localPosition = new UnityEngine.Vector3(artistLabel.transform.parent.localPosition.x, Mathf.Min(-titleHeight - artistHeight - minOffsetBetweenTopAndBottomTexts, -iconHeight), 0.0f);

				float textsHeight = NGUIMath.CalculateRelativeWidgetBounds(unlockedTexts.transform).size.y;
				// The background fits whichever is taller. An icon 120 high against texts 100 high
				// gives 120 + 40 = 160.
				float theMaxHeight = Mathf.Max(iconHeight, textsHeight);
				bgSprite.transform.localScale = new UnityEngine.Vector3(bgSprite.transform.localScale.x,
				                                                        +theMaxHeight + 2.0f*bgOffset,
				                                                        1.0f);
				unlockedTexts.transform.localPosition = new UnityEngine.Vector3(unlockedTexts.transform.localPosition.x, textsHeight / 2.0f, 0.0f);

				// The collider takes the background's scale, so the whole row is clickable.
				colliderZone.size = bgSprite.transform.localScale;
				break;
			}
			case (PlayerParameters.EStatusLocked.Locked):
			{
				// Locked and Secret trophies lay out the same way. They show the empty icon and no
				// texts, and the row cannot be clicked.
				trophieSprite.spriteName = "iconTrophyEmpty";
				NGUITools.SetActive(unlockedTexts, false);
				colliderZone.enabled = false;

				bgSprite.transform.localScale = new UnityEngine.Vector3(bgSprite.transform.localScale.x,
				                                                        + trophieSprite.transform.localScale.y + 2.0f*bgOffset,
				                                                        1.0f);
				break;
			}
			case (PlayerParameters.EStatusLocked.Secret):
			{
				trophieSprite.spriteName = "iconTrophyEmpty";
				NGUITools.SetActive(unlockedTexts, false);
				colliderZone.enabled = false;

				bgSprite.transform.localScale = new UnityEngine.Vector3(bgSprite.transform.localScale.x,
				                                                        + trophieSprite.transform.localScale.y + 2.0f*bgOffset,
				                                                        1.0f);
				break;
			}
		}

		// For a background 160 high this returns 190.
		return bgSprite.transform.localScale.y+interTrophiesOffset;
	}

	public void OnMe()
	{
	}

	/// <summary>
	/// Adds local positions up the parent chain. It stops at the first ancestor that has a
	/// MenuScene or UIAnchor, and that ancestor's own position is not added. The chain must contain
	/// such an object, or parent becomes null and the loop throws.
	/// </summary>
	public Vector3 GetTrophieSpritePosition()
	{
		Vector3 position = trophieSprite.transform.localPosition;
		for (Transform parent = trophieSprite.transform.parent; (parent.gameObject.GetComponent<MenuScene>() == null) &&
		                                                         (parent.gameObject.GetComponent<UIAnchor>() == null);
		     parent = parent.parent)
		{
			position = position + parent.localPosition;
		}
		return position;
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
