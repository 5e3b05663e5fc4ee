/*
 * Shows one floor row inside a chapter: its label, its medals, crown, perfect-flow mark and
 * challenge check. Init sets these from the player's best solo score and from the online and
 * challenge managers. It returns Unlocked only when a medal was earned, and ChapterItem passes
 * that result to the next floor. A locked floor hides every mark and disables its button
 * components. CheckCrown plays a two-step loss animation when the crown is gone, and
 * middleCrownAnim ties that animation to OnDestroy.
 */
using UnityEngine;

public class FloorMenuItem : MonoBehaviour 
{
	public UILabel floorName;
	public GameObject bronzeMedalSprite;
	public GameObject silverMedalSprite;
	public GameObject goldMedalSprite;
	public GameObject CrownSprite;
	public GameObject perfectFlowSprite;
	public GameObject checkBg;
	public GameObject checkIcon;
	
	public int floor;
	public RoundInfo roundInfo;
	
	private float crownScaleUpDuration = 0.1f;
	private float crownScaleDownDuration = 0.2f;
	
	/// <summary>
	/// True from the start of the crown's scale-up until it completes; it stops CheckCrown from
	/// starting a second loss animation and tells OnDestroy to unhook the callback.
	/// </summary>
	private bool middleCrownAnim = false;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Returns Unlocked only when the input is Unlocked and the best solo score reaches at least
	/// bronze.
	/// </summary>
	public PlayerParameters.EStatusLocked Init(int _floor, RoundInfo _roundInfo, PlayerParameters.EStatusLocked statusLocked)
	{
		floor = _floor;
		roundInfo = _roundInfo;
		
		PlayerParameters.EStatusLocked localStatus = PlayerParameters.EStatusLocked.Locked;
		
		// The floor number is padded to three digits, so floor 7 reads 007.
		floorName.text = string.Format(Localization.instance.Get("kot_level_name"), string.Format("{0:000}", floor));
				
		if(statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			long score = PlayerParameters.getInstance().getBestScoreSoloForFloor(floor);
			
			// Thresholds are tested from gold downward, so medals are cumulative: a silver score
			// shows both silver and bronze.
			if(score >= roundInfo.goldScore)
			{
				localStatus = PlayerParameters.EStatusLocked.Unlocked;
		    	
				goldMedalSprite.GetComponent<UISprite>().alpha = 1f;
				silverMedalSprite.GetComponent<UISprite>().alpha = 1f;
				bronzeMedalSprite.GetComponent<UISprite>().alpha = 1f;
			}
			else if(score >= roundInfo.silverScore)
			{
				localStatus = PlayerParameters.EStatusLocked.Unlocked;
		    	
				goldMedalSprite.GetComponent<UISprite>().alpha = 0f;
				silverMedalSprite.GetComponent<UISprite>().alpha = 1f;
				bronzeMedalSprite.GetComponent<UISprite>().alpha = 1f;
			}
			else if(score >= roundInfo.bronzeScore)
			{
				localStatus = PlayerParameters.EStatusLocked.Unlocked;
		    	
				goldMedalSprite.GetComponent<UISprite>().alpha = 0f;
				silverMedalSprite.GetComponent<UISprite>().alpha = 0f;
				bronzeMedalSprite.GetComponent<UISprite>().alpha = 1f;
			}
			else
			{
				goldMedalSprite.GetComponent<UISprite>().alpha = 0f;
				silverMedalSprite.GetComponent<UISprite>().alpha = 0f;
				bronzeMedalSprite.GetComponent<UISprite>().alpha = 0f;
			}
			
			// Check for crown
			if(!OnlineScoreManager.instance.AmIFirstOnFloor(floor))
			{
				if(!OnlineScoreManager.instance.DoIHaveCrownOnFloor(floor))
				{
					CrownSprite.GetComponent<UISprite>().alpha = 0f;
				}
				else
				{
					CrownSprite.transform.parent.localScale = Vector3.one;
				}
			}
			else
			{
				OnlineScoreManager.instance.ObtainedCrownOnFloor(floor);
				GameEventManager.FirstOnFloor(floor);
				CrownSprite.transform.parent.localScale = Vector3.one;
			}
			
			if(!PlayerParameters.getInstance().DidPlayerMakePerfectFlow(floor))
			{
				perfectFlowSprite.GetComponent<UISprite>().alpha = 0f;
			}
			
			// Check for challenge
			Challenge challengeForMe = ChallengesManager.instance.GetChallengeForKOTLevel(floor);
			// The check background shows for any challenge on this floor, and the tick stays
			// visible only when that challenge is unlocked.
			if(challengeForMe != null)
			{
				checkBg.GetComponent<UISprite>().alpha = 1f;
				checkBg.GetComponent<UISprite>().spriteName = "iconCheckPrint_up";
				
				if(challengeForMe.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
				{
					checkIcon.GetComponent<UISprite>().alpha = 0f;
				}				
			}
			else
			{
				checkBg.GetComponent<UISprite>().alpha = 0f;
				checkIcon.GetComponent<UISprite>().alpha = 0f;
			}
		}
		else
		{
			CrownSprite.GetComponent<UISprite>().alpha = 0f;
			goldMedalSprite.GetComponent<UISprite>().alpha = 0f;
			silverMedalSprite.GetComponent<UISprite>().alpha = 0f;
			bronzeMedalSprite.GetComponent<UISprite>().alpha = 0f;
			perfectFlowSprite.GetComponent<UISprite>().alpha = 0f;
			checkBg.GetComponent<UISprite>().alpha = 0f;
			checkIcon.GetComponent<UISprite>().alpha = 0f;
			
			floorName.text += " " + Localization.instance.Get("kot_level_name_ending_more_medal");
			
			// Locked floors have their button message, image button and optional sound components
			// disabled, so clicks do nothing.
			UIButtonMessage uiButtonMessage = GetComponentInChildren<UIButtonMessage>();
			uiButtonMessage.enabled = false;
			UIImageButtonDisabled uiImageButtonDisabled = GetComponentInChildren<UIImageButtonDisabled>();
			uiImageButtonDisabled.enabled = false;
			ButtonSoundArena buttonSoundArena = GetComponentInChildren<ButtonSoundArena>();
			if(buttonSoundArena)
			{
				buttonSoundArena.enabled = false;	
			}
		}
		
		return localStatus;
	}
	
	public void Select()
	{
		floorName.color = new Color(1f, 0.8f, 0f, 1f);
	}
	
	public void Unselect()
	{
		floorName.color = new Color(1f, 1f, 1f, 1f);
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void OnClick()
	{
		KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
		kingOfTheTowerScene.OnItemClicked(this);
	}
	
	public void CheckCrown(string mode)
	{
		if(mode.Equals(floor.ToString()))
		{
			CheckCrown();
		}
	}
	
	public void CheckCrown()
	{
		UISprite CrownUISprite = CrownSprite.GetComponent<UISprite>();
		
		// The loss plays only for a crown that is still visible and not already animating; a crown
		// that is first again simply becomes visible.
		if(!OnlineScoreManager.instance.AmIFirstOnFloor(floor) && CrownUISprite.alpha == 1f && !middleCrownAnim)
		{
			KingOfTheTowerScene kingOfTheTowerScene = (KingOfTheTowerScene)FindObjectOfType(typeof(KingOfTheTowerScene));
			kingOfTheTowerScene.LostCrown(this);
			
			// Play animation
			// Start a scale animation up
			UITweener tweener = TweenScale.Begin(CrownSprite.transform.parent.gameObject, crownScaleUpDuration, new Vector3(1.4f, 1.4f, 1f));
			tweener.onFinished += OnCrownScaleUpFinished;
			middleCrownAnim = true;
		}
		else if(OnlineScoreManager.instance.AmIFirstOnFloor(floor))
		{
			CrownUISprite.alpha = 1f;
		}
	}
	
	// Start a scale animation down
	private void OnCrownScaleUpFinished(UITweener tweener)
	{
		tweener.onFinished -= OnCrownScaleUpFinished;		
		middleCrownAnim = false;
		
		TweenScale.Begin(CrownSprite.transform.parent.gameObject, crownScaleDownDuration, Vector3.one * 0.01f);
		
		TweenColor.Begin(CrownSprite.transform.parent.gameObject, crownScaleDownDuration, new Color(1f, 1f, 1f, 0f));
	}
	
	void OnDestroy()
	{
		// Detaches the callback and disables the scale tween, so the tween cannot finish on a
		// destroyed item.
		if(middleCrownAnim)
		{
			UITweener tweener = CrownSprite.transform.parent.gameObject.GetComponent<TweenScale>();
			tweener.onFinished -= OnCrownScaleUpFinished;
			tweener.enabled = false;
			
			middleCrownAnim = false;
		}
	}
}
