// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite that keeps its collection, sprite id and color.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteCollectionData mCollection;

	public Color color = Color.white;
	public int spriteId = 0;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (mCollection == null)
			{
				mCollection = new tk2dSpriteCollectionData();
			}
			return mCollection;
		}
		set { mCollection = value; }
	}
}
