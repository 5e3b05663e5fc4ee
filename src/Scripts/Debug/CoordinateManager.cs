/*
 * Holds a pixels-per-world-unit ratio taken from screen height and the main camera's orthographic
 * height, and converts meters to pixels with it. Arena and Unity spaces are treated as identical.
 */
using UnityEngine;

public class CoordinateManager : MonoBehaviour 
{
	static CoordinateManager instance;
	
	public float pixelToMeterRatio	{get; set;}
	
	public static CoordinateManager GetInstance() {
		return instance;
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		// For example, 1080 pixels over orthographicSize 5 (height 10) gives 108 pixels per unit.
		pixelToMeterRatio = Screen.height/(Camera.main.orthographicSize*2.0f);
	}
	
	public static Vector3 ConvertToUnity(Vector3 arenaSpace)
	{
		return arenaSpace;
	}
	
	public static Vector3 ConvertToArena(Vector3 unitySpace)
	{
		return unitySpace;
	}
	
	public float ConvertMeterToPixel(float metreValue)
	{	
		return metreValue * pixelToMeterRatio;
	}
}
