/*
 * Moves the main orthographic camera sideways so it follows the player, but only when the screen
 * is narrower than an assumed 1.775 width-to-height ratio; the hidden extra width is the range it
 * may pan. Start measures the view and stores the reference pose, Update eases the camera toward
 * the clamped player x and records the visible left/right world edges, and a game restart snaps it
 * back to the reference position.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start, not Awake, so GetInstance returns null until this component's Start has run.
	/// </summary>
	static CameraManager instance;
	
	public Vector3 referencePosition {get; set;}
	public float referenceSize {get; set;}
	public Vector3 targetPosition {get; set;}
	public float buffer {get; set;}
	public float screenHalfWidth {get; set;}
	
	public GameObject outOfScreenSensorPrefab;
	public GameObject outOfScreenSensorRight {get;set;}
	public GameObject outOfScreenSensorLeft {get;set;}
	
	public float screenLimitLeftX {get;set;}
	public float screenLimitRightX {get;set;}
	
	// Use this for initialization
	void Start () 
	{
		instance = this;
		
		// orthographicSize is HALF height (in unit)
		float assumedWidth = 1.775f;
		float orthHeightPerturn = Camera.main.orthographicSize*2;  // full height
		float assumedFullWidth = assumedWidth * orthHeightPerturn;
		float screenRatio = (float)Screen.width / (float)Screen.height;
		float orthWidthPerturn = screenRatio * orthHeightPerturn;  // full width
		screenHalfWidth = orthWidthPerturn/2;
		// Half the width the view lacks compared with the assumed ratio. For example,
		// orthographicSize 5 on a 4:3 screen gives height 10, assumed width 17.75, real width
		// 13.33, so buffer is about 2.21 units each way. On a screen at least as wide as 1.775,
		// buffer is zero or negative and Update never moves the camera.
		buffer = (assumedFullWidth - orthWidthPerturn)/2;
		
		referencePosition = Camera.main.transform.position;
		referenceSize = Camera.main.orthographicSize;
		// The left/right limits set here assume the camera starts centred at x = 0; Update
		// overwrites them once following begins.
		if(buffer > 0)
		{
			screenLimitLeftX = -screenHalfWidth;
			screenLimitRightX = screenHalfWidth;
		}
		else
		{
			screenLimitLeftX = 0;
			screenLimitRightX = 0;
		}
		
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
		GameEventManager.OnVariableMotionEnd += OnVariableMotionEnd;
	}
	
	void OnDestroy()
	{
		// Unsubscribes from the static events so they do not keep calling into a destroyed
		// component.
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
		GameEventManager.OnVariableMotionEnd -= OnVariableMotionEnd;
	}
	
	public static CameraManager GetInstance()
    {
        return instance;
    }
	
	void OnGameRestart()
	{
		Camera.main.transform.position = referencePosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		if(player && buffer>0)
		{
			Vector3 position = player.transform.position;
			float tempX = position.x;
			// Clamping the player's world x to ±buffer keeps the camera offset within the hidden
			// margin, so no area beyond the assumed width comes into view.
			tempX = Mathf.Clamp(tempX,-buffer, buffer);
			targetPosition=referencePosition+new Vector3(tempX,0,0);
			// Vector3.Lerp clamps its factor to 0..1, so a large deltaTime times smoothness snaps
			// straight to the target rather than overshooting.
			Vector3 newpos=Vector3.Lerp(Camera.main.transform.position, targetPosition, Time.deltaTime*Tweakables.cameraLerpSmoothness);
			Camera.main.transform.position = newpos;
			
			
			// calculate screen limits
			screenLimitLeftX = newpos.x-screenHalfWidth;
			screenLimitRightX = newpos.x+screenHalfWidth;
		}
	}

	void OnVariableMotionStart()
	{
	}

	void OnVariableMotionEnd()
	{
	}
}
