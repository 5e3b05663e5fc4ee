// Stand-in for NGUI's UILabel: a text widget that keeps its text, font and effect settings.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	string mText = "";
	UIFont mFont;

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public bool password = false;

	public string text
	{
		get { return mText; }
		set { mText = (value == null) ? "" : value; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	// Printed size in font units: half a unit a character, one unit a line.
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				if (line.Length > longest) longest = line.Length;
			}
			return new Vector2(Mathf.Max(longest * 0.5f, 0.5f), lines.Length);
		}
	}

	// Nothing is cached from the parent here, so there is nothing to refresh.
	public void ParentHasChanged()
	{
	}
}
