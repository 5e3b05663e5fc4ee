// Stand-in for UnityEngine.Font and CharacterInfo: a (dynamic) font asset. No glyphs are rendered; the font keeps
// the list of characters that were requested into its texture.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CharacterInfo
	{
		// the character (Unicode value)
		public int index;
	}

	public sealed class Font : Object
	{
		public CharacterInfo[] characterInfo;

		public void RequestCharactersInTexture(string characters)
		{
			List<CharacterInfo> known = new List<CharacterInfo>();
			HashSet<int> seen = new HashSet<int>();
			if (characterInfo != null)
			{
				foreach (CharacterInfo info in characterInfo)
				{
					if (seen.Add(info.index))
					{
						known.Add(info);
					}
				}
			}
			foreach (char ch in characters)
			{
				if (seen.Add(ch))
				{
					CharacterInfo info = new CharacterInfo();
					info.index = ch;
					known.Add(info);
				}
			}
			characterInfo = known.ToArray();
		}
	}
}
