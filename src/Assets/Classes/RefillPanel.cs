/*
 * Plays the refill sequence, in which the partner's health bar is healed by spending score.
 * Prepare fills in the avatars, names and pawns, and Begin works out the score and health range
 * and primes the label and bar. RefillPawn's animation trigger then calls BeginCounting, and
 * Update keeps the bar in step with the label's countdown while spawning travelling markers. A
 * first tap skips to the end and a later one closes the panel. fromVictoryScreen decides whether
 * values and the exit come from VictoryScreen or from MenuGame and RefillScreen, and it swaps
 * which side shows the player.
 */
using UnityEngine;

public class RefillPanel : MonoBehaviour
{
	public IncrementingLabel scoreLabel;
	public HUDBar hpBar;
	public RefillPawn pawns;
	
	public UISprite playerAvatar;
	public UISprite partnerAvatar;
	
	public UILabel playerName;
	public UILabel partnerName;
	
	public GameObject rescueLittleOnePrefab;
	
	/// <summary>
	/// Minimum seconds between spawned markers.
	/// </summary>
	private float delayBetweenLittleOnes = 0.07f;
	
	/// <summary>
	/// Seconds the score label takes to count down.
	/// </summary>
	private float scoreDecrementTime = 5f;
	
	private float littleOnesCounter;
	
	private bool isCounting;
	private bool hasLabelEnded;
	
	public long score;
	
	public int otherLifeStart;
	public int otherLifeEnd;
	public int otherLifeMax;

    public TapHandSprite tapHandSprite;
    public bool fromVictoryScreen = true;
	
	private void Start()
	{	
	}
	
	public void Prepare(bool victoryScreen = true)
	{
		fromVictoryScreen = victoryScreen;
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		// Without another character there is nothing to refill; Begin then leaves at once through
		// the same exit as a finished refill.
		if (menuGame.GetEffectivelyPlayedOtherCharacter() == null || menuGame.GetEffectivelyPlayedOtherCharacter().CompareTo(string.Empty) == 0)
		{
			return;
		}
		
		if (fromVictoryScreen==true)
		{
			pawns.Prepare( menuGame.GetEffectivelyPlayedCurrentCharacter(), menuGame.GetEffectivelyPlayedOtherCharacter() );
			
			playerAvatar.spriteName = "Avatar_" + menuGame.GetEffectivelyPlayedCurrentCharacter();
			partnerAvatar.spriteName = "Avatar_" + menuGame.GetEffectivelyPlayedOtherCharacter();
		
			string theRescuerName = menuGame.relayPlayer;
			// In multi mode, once the game is in the relay, won or lost state, the rescuer shown
			// is the owner rather than relayPlayer.
			if ( menuGame.mode == MenuGame.EMenuGameMode.Multi && (menuGame.state == MenuGame.EMenuGameState.Relay || menuGame.state == MenuGame.EMenuGameState.Won || menuGame.state == MenuGame.EMenuGameState.Lost))
			{
				theRescuerName = menuGame.owner;
			}
			theRescuerName = FriendsManager.instance.GetUserDisplayname(theRescuerName);
		
			partnerName.text = theRescuerName;
			
			string currentPlayerName = PlayerParameters.getInstance().getCloudBuilderDisplayName();
			playerName.text = currentPlayerName;
		}
		else
		{
			// From the refill screen the roles swap: the other character takes the player's slot,
			// and the local player's name goes in the partner slot.
			pawns.Prepare( menuGame.GetEffectivelyPlayedOtherCharacter(), menuGame.GetEffectivelyPlayedCurrentCharacter());
			
			playerAvatar.spriteName = "Avatar_" + menuGame.GetEffectivelyPlayedOtherCharacter();
			partnerAvatar.spriteName = "Avatar_" + menuGame.GetEffectivelyPlayedCurrentCharacter();
			
			string currentPlayerName = PlayerParameters.getInstance().getCloudBuilderDisplayName();
			partnerName.text = currentPlayerName;
		
			string theRescuerName = menuGame.relayPlayer;
			theRescuerName = FriendsManager.instance.GetUserDisplayname(theRescuerName);
		
			playerName.text = theRescuerName;
		}
	}
	
	public void Begin()
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		if (menuGame.GetEffectivelyPlayedOtherCharacter() == null || menuGame.GetEffectivelyPlayedOtherCharacter().CompareTo(string.Empty) == 0)
		{
			if(fromVictoryScreen==true)
			{
				VictoryScreen victoryScreen = (VictoryScreen)FindObjectOfType( typeof( VictoryScreen ) );
				victoryScreen.OnNext();
			}
			else
			{
				RefillScreen  refillScreen = (RefillScreen)FindObjectOfType( typeof( RefillScreen ) );
				refillScreen.End();
			}
			return;
		}
		
		pawns.Begin( menuGame.relayPlayerSkin, menuGame.ownerSkin );
		
		if(fromVictoryScreen==true)
		{
			VictoryScreen victoryScreen = (VictoryScreen)FindObjectOfType( typeof( VictoryScreen ) );
			score = ScoreManager.GetInstance().scoreTotal;
			otherLifeMax = menuGame.otherHealthMax;
			otherLifeStart = victoryScreen.refillLifeStart;
			otherLifeEnd = victoryScreen.refillLifeEnd;
		}
		else
		{
			score = menuGame.refillScore;
			otherLifeMax = menuGame.currentHealthMax;
			otherLifeStart = menuGame.currentHealth - menuGame.refilledLife;
			otherLifeEnd = menuGame.currentHealth;
		}
		
		// Score spent is the healed hp divided by healingRatio; e.g. healing from 40 to 100 with a
		// ratio of 2 costs 30.
		long scoreIndicatorEnd =  (long)( ( otherLifeEnd - otherLifeStart ) / Tweakables.healingRatio );
		
		//when hp is not maxed, the entire score is used: decrement it to 0
		if(otherLifeEnd < otherLifeMax)
			scoreIndicatorEnd = score;
		
		scoreLabel.exponantial = false;
		// Label counts down from the full score to score minus the amount spent.
		scoreLabel.Init( score, score - scoreIndicatorEnd, string.Empty );
		scoreLabel.incrementationDuration = scoreDecrementTime;
		
		hpBar.immediateUpdateWhenNewValue = false;
		// The bar is set up full and then snapped without animation to otherLifeStart, so the
		// refill visibly grows from the starting health.
		hpBar.Init( otherLifeMax , 0.0f, otherLifeMax, true);
		hpBar.UpdateWithoutDelay();
		hpBar.UpdateValue( otherLifeStart);
		hpBar.UpdateWithoutDelay();
		
		// Reference time for marker spawning in Update.
		littleOnesCounter = Time.realtimeSinceStartup;
	}
	
	public void BeginCounting()
	{
		scoreLabel.Begin();
	
		isCounting = true;
	}
	
	private void Update()
	{
		if( isCounting )
		{
			if( otherLifeStart < otherLifeMax )
			{
				// The bar follows the score already counted off, converted to hp, added to the
				// start and clamped to 1 through otherLifeMax; e.g. start 40, 10 points counted,
				// ratio 2 shows 60.
				long diff = score - scoreLabel.GetCurrentValue();
				
				float diffHp = diff * Tweakables.healingRatio;
				
				float inc = otherLifeStart + diffHp;

				if( inc >= otherLifeMax )
				{
					inc = (float)otherLifeMax;
				}
				else if( inc < 1f )
				{
					inc = 1f;
				}
				
				hpBar.UpdateValue( inc );
			
				if( Time.realtimeSinceStartup - littleOnesCounter >= delayBetweenLittleOnes && inc < otherLifeMax )
				{
					// The counter is set one delay ahead of now, so the next marker comes only
					// after two delays, about 0.14 seconds.
					littleOnesCounter = Time.realtimeSinceStartup + delayBetweenLittleOnes;
					
					GameObject rescueLittleOne = NGUITools.AddChild( gameObject, rescueLittleOnePrefab );
					rescueLittleOne.GetComponent<RescueLittleOne>().Init( scoreLabel.gameObject, hpBar.gameObject );
				}
			}
		
			// When the label finishes on its own, the panel enters the ended state and shows the
			// tap hint; the next tap closes it.
			if( !scoreLabel.isIncrementing )
			{
				isCounting = false;
				hasLabelEnded = true;
			
				pawns.RefillEnded();
                tapHandSprite.Begin();
			}
		}
	}
	
	public void OnTap()
	{
		// Taps before BeginCounting do nothing; the first tap while counting jumps the label and
		// bar to their end values.
		if( isCounting && !hasLabelEnded )
		{
			// Finish all the tweenz
			scoreLabel.SkipToEnd();
			hpBar.UpdateValue( otherLifeEnd );
			
			pawns.RefillEnded();
			
			isCounting = false;
			hasLabelEnded = true;
		}
		else if( hasLabelEnded )
		{
			// Pawn event handlers are removed before the pawn object is destroyed.
			pawns.Finish();
			NGUITools.Destroy( pawns.gameObject );

            tapHandSprite.Stop();

            
            if(fromVictoryScreen==true)
            {
                VictoryScreen victoryScreen = (VictoryScreen)FindObjectOfType( typeof( VictoryScreen ) );
                victoryScreen.OnNext();
            }
            else
            {
                RefillScreen  refillScreen = (RefillScreen)FindObjectOfType( typeof( RefillScreen ) );
                refillScreen.End();
            }
		}
	}
}
