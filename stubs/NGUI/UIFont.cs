// Stand-in for NGUI's UIFont: the font component that labels point at; holds its dynamic font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public Font dynamicFont = new Font();

	// Labels are not drawn, so there is no cached glyph geometry to rebuild.
	public void MarkAsDirty()
	{
	}
}
