/*
 * Lays out a two-part bar background from left to right, stretching each middle piece by an offset
 * and placing pieces one after another using their x scales as widths.
 */
using UnityEngine;

public class HUDHpAndSuperBg : MonoBehaviour
{

	public GameObject mainLeft;
	public GameObject mainLine;
	public GameObject mainRight;
	public GameObject tipLeft;
	public GameObject tipLine;
	public GameObject tipRight;

	void Start ()
	{
	
	}
	
	public void AdaptToDimensions (float superOffset, float hpOffset)
	{
		// _x is a running left edge. Example: mainLeft scale 2 and superOffset 1 put mainLine at 2
		// with width 4, and mainRight at 6.
		float _x = 0;
		
		_x += mainLeft.transform.localScale.x;
		mainLine.transform.localScale = new Vector3(3+superOffset, mainLine.transform.localScale.y, 1);
		mainLine.transform.localPosition = new Vector3(_x, 0, 0);
		
		_x += 3+superOffset;
		mainRight.transform.localPosition = new Vector3(_x, 0, 0);
		
		_x += mainRight.transform.localScale.x;
		tipLeft.transform.localPosition = new Vector3(_x, 0, 0);
		
		_x += tipLeft.transform.localScale.x;
		tipLine.transform.localScale = new Vector3(3+hpOffset, tipLine.transform.localScale.y, 1);
		tipLine.transform.localPosition = new Vector3(_x, 0, 0);
		
		_x += 3+hpOffset;
		tipRight.transform.localPosition = new Vector3(_x, 0, 0);
	}
	
	void Update ()
	{
	
	}
}
