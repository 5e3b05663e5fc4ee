// Stand-in for NGUI's UIPanel: keeps its clipping rectangle and settings (no drawing).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);
	public bool widgetsAreStatic = false;
}
