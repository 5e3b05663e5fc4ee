/*
 * Builds a trophy entry by instancing the "TrophieSprite" resource under this object. The sprite
 * is set up according to the trophy's lock status, and for unlocked trophies the collider is sized
 * to the sprite. The height returned lets a caller stack entries. OnMe reports a click to the
 * scene's TrophiesScene.
 */
using UnityEngine;

public class NewMenuTrophieItem : MonoBehaviour
{
	public Trophie trophie;
	public BoxCollider colliderZone;
	public TrophieSprite trophieSprite;

	public NewMenuTrophieItem () { }

	public float Init (Trophie _trophie)
	{
		trophie = _trophie;
		return UpdateContent();
	}

	/// <summary>
	/// Each call instances a new sprite child and does not remove the previous one.
	/// </summary>
	public float UpdateContent ()
	{
		GameObject tSprite = (GameObject)Resources.Load("TrophieSprite");
		GameObject trophyObject = NGUITools.AddChild(this.gameObject, tSprite);
		trophieSprite = trophyObject.GetComponent<TrophieSprite>();

		switch (trophie.statusLocked)
		{
		case (PlayerParameters.EStatusLocked.Unlocked):
		{
			string trophyName = "iconTrophy"+ trophie.picture + "_" + trophie.category;

			trophieSprite.Init(trophyName, trophie.atlasName);
			colliderZone.size = trophieSprite.GetSize();
			// The collider's centre is raised by half the sprite's height, so the collider spans
			// from the item's origin up to the top of the sprite.
			colliderZone.center = new Vector3(0, trophieSprite.GetHeight() / 2, colliderZone.center.z);
			break;
		}
		case (PlayerParameters.EStatusLocked.Locked):
		{
			trophieSprite.Init("iconTrophyEmpty", "TrophiesItemAtlas");
			// The empty icon comes from a fixed atlas and is shown at double scale. This is done
			// by scaling its UISprite child.
			trophieSprite.GetComponentInChildren<UISprite>().transform.localScale *= 2;
			break;
		}
		case (PlayerParameters.EStatusLocked.Secret):
		{
			trophieSprite.Init("iconTrophyEmpty", "TrophiesItemAtlas");
			trophieSprite.GetComponentInChildren<UISprite>().transform.localScale *= 2;
			break;
		}
		}
		
		return trophieSprite.GetHeight();
	}

	public void OnMe()
	{
		// Finds the first TrophiesScene in the scene and passes this item to it as the clicked
		// entry.
		TrophiesScene refToTrophieScene = (TrophiesScene) FindObjectOfType(typeof(TrophiesScene));
		refToTrophieScene.OnTrophieClicked(this);
	}
	
	/// <summary>
	/// Same walk as in MenuTrophieItem. It adds parents' local positions until it reaches a
	/// MenuScene or UIAnchor, which must exist on the chain.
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

	void Start () {}
	void Update () {}
}
