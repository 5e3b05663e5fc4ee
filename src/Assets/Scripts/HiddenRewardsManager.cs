using UnityEngine;

public class HiddenRewardsManager : MonoBehaviour {
	private enum ERewardType {
		GoldMedal,
		WelcomeInteraction,
		Other
	}
	
	// ---------------------------------------------------------------------
	
	// Singleton section
	private static HiddenRewardsManager mInst = null; // Singleton instance
	
	public static HiddenRewardsManager instance
	{
		get{
			if( mInst == null ) {
				mInst = FindObjectOfType(typeof(HiddenRewardsManager)) as HiddenRewardsManager;
				if(mInst == null){
					GameObject obj = new GameObject("HiddenRewardsManager");
					DontDestroyOnLoad(obj);
					mInst = obj.AddComponent<HiddenRewardsManager>();
				}
			}
			return mInst;
		}
	}
	
	// ---------------------------------------------------------------------
	
	void Awake () {
		// The first instance survives scene loads; any later duplicate destroys itself.
		if( mInst == null || mInst == this ) {
			mInst = this;
			DontDestroyOnLoad( gameObject );
		} else {
			Destroy( gameObject );
		}
	}
	
	// ---------------------------------------------------------------------
	
	void Start () {
	}
	
	// Try to complete one case of a special reward
	private bool AchievedCase( string id, ERewardType type, object arg ){
		// Each id pays out only once; a repeat call just logs and returns false, so callers can
		// invoke this freely.
		if( ! PlayerParameters.getInstance().DidPlayerEarnHiddenReward( id ) ){
			// Record the reward
			PlayerParameters.getInstance().addMoneyFist(1); // Default reward
			PlayerParameters.getInstance().EarnedHiddenReward( id );
			// Give reward feedback
			string text = GetRewardText( type, arg );
			RewardFeedbackManager.instance.PlayReward( text, RewardFeedbackManager.ERewardType.HiddenReward );
			// Save it
			PlayerParameters.getInstance().Save();
			return true;
		}
		
		Debug.Log( id + " already achieved." );
		return false;
	}
	
	// Check if the player has won a medal for a round
	public bool HasPlayerWonGoldMedal( int round ){
		string id = "gm" + round.ToString();
		return PlayerParameters.getInstance().DidPlayerEarnHiddenReward( id );
	}
	// Call when the player wins a gold medal
	public bool EarnedGoldMedal( int round ){
		// Must build the id exactly as HasPlayerWonGoldMedal does, e.g. round 3 gives "gm3", or
		// the check will never see the reward.
		return AchievedCase( "gm" + round.ToString(), ERewardType.GoldMedal, round );
	}
	
	// Tap an interactive element on one of the welcome screens
	public bool TapInteractiveWelcomeElement( string name ){
		bool ret = AchievedCase( "we" + name, ERewardType.WelcomeInteraction, name );
		// The event fires only on the first earn of this element.
		if( ret ) {
			// Notify that we earned an interactive element
			GameEventManager.InteractiveWelcomeElementEarned();
		}
		return ret;
	}
	
	// Unlocked an attack
	public void UnlockedAttack( string attackName, string characterName ){
		string text = string.Format(
			Localization.instance.Get("attack_unlock_for_character"),
			Localization.instance.Get("attack_name_"+attackName),
			Localization.instance.Get("character_name_"+characterName)
			);
		RewardFeedbackManager.instance.PlayReward( text, RewardFeedbackManager.ERewardType.UnlockedAttack );
	}
	
	// Busqueda de texto
	private string GetRewardText( ERewardType type, object arg ){
		switch( type ){
		case ERewardType.GoldMedal:
			// The arg must be an int for GoldMedal and a string key for WelcomeInteraction; any
			// other type makes these casts throw.
			return string.Format( Localization.instance.Get( "gold_medal_hidden_reward" ), ((int)arg).ToString() );
		case ERewardType.WelcomeInteraction:
			return string.Format( Localization.instance.Get( "hidden_interaction_reward" ), Localization.instance.Get( (string)arg ) );
		default:
			return "Congratulations for whatever!";
		}
	}
}
