// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the sprite collection; with no art, it lists the
// sprite names asked for, each getting the next id.
using System.Collections.Generic;

public class tk2dSpriteCollectionData
{
	public List<string> spriteNames = new List<string>();

	/// <summary>
	/// Adds an unknown name here, where 2D Toolkit returns a default id.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0)
		{
			spriteNames.Add(name);
			id = spriteNames.Count - 1;
		}
		return id;
	}
}
