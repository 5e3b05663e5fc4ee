/*
 * Stages the 3D rescue scene behind the refill panel: two character prefabs loaded by name and
 * drawn by a pawn camera and a flash camera cropped to a fixed region. Prepare loads the pawns;
 * Begin applies skins, sizes the cameras and schedules the first pawn's jump. Update then runs
 * timers for the one-time layer change, the jump, the camera move and the flash. state moves
 * through Moving, Rescuing, RescuingEnd and Victory as animation-end events arrive through
 * GameEventManager, and Finish removes the handlers. The first RescueStart animation trigger
 * starts the panel's counting.
 */
using UnityEngine;
using System.Collections.Generic;

public class RefillPawn : MonoBehaviour
{
	public Camera pawnCamera;
	
	public GameObject	firstPawn;
	public GameObject	secondPawn;
	
	public Camera flashCamera;
	public tk2dSprite flashSprite;

	public UISprite flashyBgSprite;
	
	/// <summary>
	/// Pawn viewport in pixels of a 1536-high reference screen, measured from the screen centre.
	/// </summary>
	private float pawnOriginX = -805;
	private float pawnOriginY = -532;
	
	private float pawnWidth = 1610;
	private float pawnHeight = 664;
	
	private Vector3 startCameraBlockPosition;
	private Vector3 endCameraBlockPosition = new Vector3( -0.58f, -0.4f, -12.27f );
	
	private Vector3 startCameraBlockRotation;
	private Vector3 endCameraBlockRotation = new Vector3(-6.49f, -0.26f, -0.1f);
	
	/// <summary>
	/// Timers hold -1 when inactive; otherwise they hold a realtimeSinceStartup start or due time.
	/// </summary>
	private float flashCounter = -1f;
	private float flashDuration = 0.3f;
	
	private Vector3 pawnFinalRotation = new Vector3(300f, 0f, 0f);
	
	private Vector3 firstPawnFinalPosition = new Vector3( -1.18f, 0f, -0.47f );
	
	private float cameraMoveCounter = -1f;
	private float cameraMoveDuration = 2f;
	
	private float jumpCounter = -1f;
	private float jumpDelay = 0.5f;
	
	private bool initialized = false;
	
	private string firstPawnName;
	private string secondPawnName;
	
	private bool isPlayingLittleOnes;
	
	private RefillPawnState state;
	private enum RefillPawnState
	{
		None		= 0,
		Moving		= 1,
		Rescuing	= 2,
		RescuingEnd	= 3,
		Victory		= 4
	}
	
	private void Start()
	{
		GameEventManager.OnAnimSfxEvent += new GameEventManager.GameObjectAnimationEventInfoEvent( OnAnimSfxEvent );
	}
	
	public void Prepare( string _firstPawnName, string _secondPawnName )
	{
		pawnCamera.enabled = false;
		flashCamera.enabled = false;
		
		flashSprite.color = new Color( 1f, 1f, 1f, 0f );
		flashyBgSprite.color = new Color( 0f, 0f, 0f, 1f );
		
		firstPawnName = _firstPawnName;
		secondPawnName = _secondPawnName;
		
		// Upper-cases the first letter of the character name to build the prefab path, so both
		// names must be non-empty.
		string pawnName = firstPawnName[0].ToString().ToUpper() + firstPawnName.Substring(1) + "_Basic";
		Object pawn = Resources.Load("Pawns/players/" + pawnName);
		NGUITools.AddChild(firstPawn, (GameObject)pawn);
		
		pawnName = secondPawnName[0].ToString().ToUpper() + secondPawnName.Substring(1) + "_Basic";
		pawn = Resources.Load("Pawns/players/" + pawnName);
		NGUITools.AddChild(secondPawn, (GameObject)pawn);
		
		// Update uses this flag to change layers once, on the next frame, after the children have
		// been added.
		initialized = true;
	}
	
	public void Begin(string firstPawnSkin, string secondPawnSkin) 
	{
		
		// A skin is applied only if it is non-empty and exists for that character; otherwise the
		// character's default_skin entry is used.
		if(!string.IsNullOrEmpty( firstPawnSkin ) && GameParameters.GetInstance().DoesSkinExistForCharacter( firstPawnName, firstPawnSkin ) == true )
		{
			firstPawn.GetComponentInChildren<Skins>().SetSkin( firstPawnSkin );
		}
		else
		{
			string skinName = (string)((Dictionary<string, object>)GameParameters.GetInstance().characters[firstPawnName])["default_skin"];
			firstPawn.GetComponentInChildren<Skins>().SetSkin(skinName);
		}
		
		if(!string.IsNullOrEmpty(secondPawnSkin) && GameParameters.GetInstance().DoesSkinExistForCharacter( secondPawnName, secondPawnSkin ) == true )
		{
			secondPawn.GetComponentInChildren<Skins>().SetSkin( secondPawnSkin );
		}
		else
		{
			string skinName = (string)((Dictionary<string, object>)GameParameters.GetInstance().characters[secondPawnName])["default_skin"];
			secondPawn.GetComponentInChildren<Skins>().SetSkin(skinName);
		}
				
		pawnCamera.enabled = true;
		flashCamera.enabled = true;

		int screenWidth = Screen.width;
		int screenHeight = Screen.height;

		const int assumedScreenHeight = 1536;
		// Width of a 1536-high screen with the same aspect ratio, in integer math; e.g. 2048x1536
		// gives 2048 and 1920x1080 gives 2730.
		int assumedScreenWidth = assumedScreenHeight * screenWidth / screenHeight;
		
		// Converts to viewport fractions; for a width of 2048, rectX is (-805 + 1024) / 2048 ≈
		// 0.107 and rectY is (-532 + 768) / 1536 ≈ 0.154.
		float rectX = ( pawnOriginX + assumedScreenWidth / 2 ) / assumedScreenWidth;
		float rectY = ( pawnOriginY + assumedScreenHeight / 2 ) / assumedScreenHeight;
		
		float rectWidth = pawnWidth / assumedScreenWidth;
		float rectHeight = pawnHeight / assumedScreenHeight;
		
		pawnCamera.rect = new Rect( rectX, rectY, rectWidth, rectHeight );
		flashCamera.rect = new Rect( rectX, rectY, rectWidth, rectHeight );
		
		// The first pawn starts off to the side at x -10, and LaunchFirstPawn tweens it in.
		firstPawn.transform.localPosition = new Vector3(-10, 0f, 0f);
		secondPawn.transform.localPosition = new Vector3(0, 0f, 0f);
		
		startCameraBlockPosition = pawnCamera.transform.parent.localPosition;
		
		startCameraBlockRotation = pawnCamera.transform.parent.localRotation.eulerAngles;
		// Maps euler angles above 180 to negatives so the Lerp to the end rotation takes the short
		// way; e.g. 353.5 becomes -6.5.
		startCameraBlockRotation = new Vector3( startCameraBlockRotation.x > 180 ? startCameraBlockRotation.x - 360 : startCameraBlockRotation.x,
				startCameraBlockRotation.y > 180 ? startCameraBlockRotation.y - 360 : startCameraBlockRotation.y,
				startCameraBlockRotation.z > 180 ? startCameraBlockRotation.z - 360 : startCameraBlockRotation.z );
		
		// The jump is due half a second after Begin.
		jumpCounter = Time.realtimeSinceStartup + jumpDelay;
		
		secondPawn.GetComponentInChildren<PawnMenuController>().pawnAnimController = secondPawn.GetComponentInChildren<PawnMenuAnimController>();
		secondPawn.GetComponentInChildren<PawnMenuController>().PlayAnim("idle_ground");
	}
	
	private void Update()
	{
		if( initialized )
		{
			int newLayer = LayerMask.NameToLayer("RefillPawn1");
			
			changeLayerRecursively( newLayer, transform );
			
			initialized = false;
		}
		
		if( jumpCounter > 0f && jumpCounter <= Time.realtimeSinceStartup )
		{
			LaunchFirstPawn();
			
			jumpCounter = -1f;
		}
		
		if( cameraMoveCounter > 0f )
		{
			// Ease-in-out over cameraMoveDuration: r below 0.5 becomes 2r², and above it becomes 1
			// - 2(1 - r)²; e.g. 0.25 gives 0.125 and 0.75 gives 0.875. Position uses ratio, and
			// rotation uses flash, which follows the same curve from a clamped copy.
			float ratio = ( Time.realtimeSinceStartup - cameraMoveCounter ) / cameraMoveDuration;
			
			float flash = ratio;
	
			if( ratio < 0.5f )
			{
				ratio *= ratio * 2f;
			}
			else
			{
				// Past the end the move stops, both sprites turn opaque white and the flash fade
				// begins.
				if( ratio > 1f )
				{
					ratio = 1f;
					cameraMoveCounter = -1f;
					
					flashSprite.color = new Color( 1f, 1f, 1f, 1f );
					flashyBgSprite.color = new Color( 1f, 1f, 1f, 1f );
					
					flashCounter = Time.realtimeSinceStartup;
				}
				
				ratio = 1f - ratio;
				ratio *= ratio * 2f;
				ratio = 1f - ratio;
			}

			if( flash < 0f )
			{
				flash = 0f;
			}
			else if( flash > 1f )
			{
				flash = 1f;
			}

			if( flash < 0.5f )
			{
				flash *= flash * 2f;
			}
			else
			{
				if( flash > 1f )
				{
					flash = 1f;
				}
				
				flash = 1f - flash;
				flash *= flash * 2f;
				flash = 1f - flash;
			}
			
			Vector3 cameraPosition = Vector3.Lerp( startCameraBlockPosition, endCameraBlockPosition, ratio );
			pawnCamera.transform.parent.localPosition = cameraPosition;
			
			Vector3 cameraRotation = Vector3.Lerp( startCameraBlockRotation, endCameraBlockRotation, flash );
			pawnCamera.transform.parent.localRotation = Quaternion.Euler( cameraRotation );
		}
		
		if( flashCounter > 0f )
		{
			// The flash sprite's alpha falls linearly from 1 to 0 over flashDuration.
			float ratio = (Time.realtimeSinceStartup - flashCounter) / flashDuration;
			
			if( ratio >= 1f )
			{
				flashCounter = -1f;
				
				flashSprite.color = new Color( 1f, 1f, 1f, 0f );
			}
			else
			{
				flashSprite.color = new Color( 1f, 1f, 1f, 1f - ratio );
			}
		}
	}
	
	/// <summary>
	/// Moves the whole hierarchy to the layer except the flash camera's subtree, which keeps its
	/// own layer.
	/// </summary>
	private void changeLayerRecursively( int layer, Transform child )
	{
		child.gameObject.layer = layer;

		foreach( Transform transfrm in child )
		{
			if( transfrm != flashCamera.transform )
			{
				changeLayerRecursively( layer, transfrm );
			}
		}
	}
	
	public void LaunchFirstPawn()
	{
		// The tween lasts as long as the character's normal_bridge attack timing, so the move
		// matches the animation.
		float time = GameParameters.GetInstance().attackAnimSettingsDictionary[firstPawnName]["normal_bridge"].timeToPosition;

		TweenPosition.Begin( firstPawn, time, firstPawnFinalPosition );
		
		PawnMenuController pawnMenuController = firstPawn.GetComponentInChildren<PawnMenuController>();

		pawnMenuController.PlayAnim("attack_normal_bridge");

		state = RefillPawnState.Moving;

		// Stays subscribed until the first pawn's own animation ends; events from other
		// controllers are ignored in OnFirstPawnArrived.
		GameEventManager.OnAnimationEnded += new GameEventManager.PawnMenuAnimControllerEvent( OnFirstPawnArrived );
	}
	
	public void OnFirstPawnArrived( PawnMenuAnimController controller )
	{
		PawnMenuController pawnMenuController = firstPawn.GetComponentInChildren<PawnMenuController>();
		PawnMenuAnimController pawnMenuAnimController = pawnMenuController.GetComponent<PawnMenuAnimController>();

		if( pawnMenuAnimController == controller )
		{
			GameEventManager.OnAnimationEnded -= new GameEventManager.PawnMenuAnimControllerEvent( OnFirstPawnArrived );
			
			pawnMenuController.PlayAnim("rescue");
			
			state = RefillPawnState.Rescuing;
		}
	}
	
	public void RefillEnded()
	{
		// Runs when counting ends or is skipped: it stops any position tween, snaps the first pawn
		// to its final spot and drops OnFirstPawnArrived if it is still waiting.
		if( firstPawn.GetComponent<UITweener>() != null )
		{
			firstPawn.GetComponent<UITweener>().enabled = false;
			
			firstPawn.transform.localPosition = firstPawnFinalPosition;
		}
		
		if( state == RefillPawnState.Moving )
		{
			GameEventManager.OnAnimationEnded -= new GameEventManager.PawnMenuAnimControllerEvent( OnFirstPawnArrived );
		}
		
		secondPawn.transform.localRotation = Quaternion.Euler( pawnFinalRotation );
		secondPawn.GetComponentInChildren<PawnMenuController>().PlayAnim("getting_up");
		
		firstPawn.GetComponentInChildren<PawnMenuController>().PlayAnim("rescueEnd");

		// From here, the end of either pawn's animation plays that pawn's victory, and the first
		// pawn's also sets the Victory state.
		GameEventManager.OnAnimationEnded += new GameEventManager.PawnMenuAnimControllerEvent( OnAnimationEnded );

		state = RefillPawnState.RescuingEnd;
		
		// Starts the camera move handled in Update.
		cameraMoveCounter = Time.realtimeSinceStartup;
		
		SoundManager.TriggerMenuSound( SoundManager.MenuSoundEvent.RefillRise );
	}
	
	private void OnAnimationEnded( PawnMenuAnimController controller )
	{
		PawnMenuController pawnMenuController = firstPawn.GetComponentInChildren<PawnMenuController>();
		PawnMenuAnimController pawnMenuAnimController = pawnMenuController.GetComponent<PawnMenuAnimController>();

		if( pawnMenuAnimController == controller )
		{
			PlayVictory( true );
		}
		else
		{
			PawnMenuController pawnMenuController2 = secondPawn.GetComponentInChildren<PawnMenuController>();
			PawnMenuAnimController pawnMenuAnimController2 = pawnMenuController2.GetComponent<PawnMenuAnimController>();
		
			if( pawnMenuAnimController2 == controller )
			{
				PlayVictory( false );
			}
		}
	}
	
	public void PlayVictory( bool isFirstPawn )
	{
		PawnMenuController pawnMenuController = null;
		
		if( isFirstPawn )
		{
			state = RefillPawnState.Victory;
			pawnMenuController = firstPawn.GetComponentInChildren<PawnMenuController>();
		}
		else
		{
			pawnMenuController = secondPawn.GetComponentInChildren<PawnMenuController>();
		}
		
		pawnMenuController.PlayVictory();
	}
	
	public void Finish()
	{
		// OnAnimationEnded is subscribed only in RefillEnded, which sets RescuingEnd, so these
		// states are the ones that need it removed.
		if( state == RefillPawnState.RescuingEnd || state == RefillPawnState.Victory ) 
		{
			GameEventManager.OnAnimationEnded -= new GameEventManager.PawnMenuAnimControllerEvent( OnAnimationEnded );
		}
		
		GameEventManager.OnAnimSfxEvent -= new GameEventManager.GameObjectAnimationEventInfoEvent( OnAnimSfxEvent ); 
	}
	
	private void OnAnimSfxEvent( GameObject gameObject, AnimationEventInfo aei )
	{
		// Only the first RescueStart starts the sound and the panel's counting; every RescueStop
		// stops the sound.
		if( !isPlayingLittleOnes && aei.triggerName.Equals("RescueStart"))
		{
			SoundManager.TriggerSound( SoundManager.SoundEvent.RefillLittleOne );
			
			RefillPanel refillPanel = (RefillPanel)FindObjectOfType( typeof( RefillPanel ) );
			refillPanel.BeginCounting();

			isPlayingLittleOnes = true;
		}
		else if( aei.triggerName.Equals("RescueStop") )
		{
			SoundManager.StopSound( SoundManager.SoundEvent.RefillLittleOne );
		}
	}
}
