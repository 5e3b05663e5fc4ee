/*
 * Drives a training menu screen where the player browses the current character's power moves,
 * previews each one on a displayed pawn, buys it and assigns it to touch slots. OnEnable loads the
 * pawn model or reuses it, and subscribes to store price loading. Update rebuilds the attack list
 * on the first frame after an enable, refreshes the preview whenever needsPreviewUpdate is set,
 * and clears the hit readout when a timer expires. While a preview plays, promptHit adds up damage
 * and hit property labels until every trigger of the move has fired. Buying and assigning change
 * the shared PlayerAttack and character data and set madeChanges, so OnBack saves and reports
 * before it leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainScene : MenuScene
{
	/// <summary>
	/// Prefab instantiated once per attack under AttackList; each instance carries the
	/// TrainAttackItem component that Update initialises.
	/// </summary>
	public GameObject TrainAttackItem;
	public GameObject AttackList;
	public UILabel AttackName;

	public GameObject UnlockedAttackPanel;
	public UILabel CostLabel;
	public UISprite moneyIconSprite;
	public GameObject BoughtPanel;
	public GameObject EquipButton;
	public GameObject SwapButton;
	public GameObject NotBoughtPanel;
	public GameObject SecretAttackPanel;

	PawnMenuController pawnController;

	public GameObject AssignedMovesUIRoot;
	public GameObject Move1;
	public GameObject Move2;
	public GameObject Move3;
	public GameObject Move4;

	/// <summary>
	/// The attack shown in the preview, set only by OnItemClicked. The purchase, assignment, hit
	/// and help code all read it, so they rely on an item having been clicked; Update clicks the
	/// first item after each rebuild.
	/// </summary>
	PlayerAttack selectedAttackItem;
	/// <summary>
	/// Dirty flag consumed in Update, so several changes in one frame lead to a single
	/// UpdatePreview call.
	/// </summary>
	bool needsPreviewUpdate = true;
	/// <summary>
	/// Set on enable and after an online account sync; the next Update then rebuilds the attack
	/// list and clears the flag.
	/// </summary>
	bool wasJustEnabled;
	
	// Current hit data variables
	public TrainDamagesObject damagesObject;
	/// <summary>
	/// Fixed pool of property label slots. promptHit fills them in order through currentProperty
	/// and drops any property beyond the array length.
	/// </summary>
	public TrainHitProperty[] hitProperties;
	public GameObject subhitSection;
	public GameObject subhitObjectPrefab;

	/// <summary>
	/// Trigger count summed over every clip of the selected move in UpdatePreview; promptHit
	/// compares currentHit against it to detect that the whole move has played.
	/// </summary>
	int totalHitsAmount;
	int currentHit;
	int currentProperty;
	int currentDamages;
	/// <summary>
	/// Realtime timestamp at which Update calls ResetHits; zero means no reset is pending.
	/// </summary>
	float resetHits;
	/// <summary>
	/// Set by a purchase or a slot assignment; OnBack saves and reports to the online account only
	/// when it is true.
	/// </summary>
	bool madeChanges;

	public bool showScoreDebug = false;

	// Help Panel
	public GameObject helpPanel;
	public GameObject helpPanelButton;

	public GameObject contentContainer;
	public UILabel titleLabel;
	public GameObject leftArrow;
	public GameObject rightArrow;

	/// <summary>
	/// Starts true so that the first Update after each enable hides the help panel.
	/// </summary>
	bool hideHelp = true;

 	/// <summary>
 	/// Help text label scale and line height, in the content container's local units; textWidth is
 	/// the width at which InsertFragment wraps.
 	/// </summary>
 	float textSize = 65;
	float textWidth = 1430.0f;
	Color highlightColor = Color.yellow;

	/// <summary>
	/// Returns Up for every destination screen.
	/// </summary>
	public override MenuScene.ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen )
    {
        return MenuScene.ETransitionDirection.Up;
    }

	// Use this for initialization
	void Start () 
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// List building is deferred to Update, which reads this flag.
		wasJustEnabled = true;
		madeChanges = false;

		hideHelp = true;
	
		string currentCharacterName = MenuManager.getInstance().currentCharacter;
		// A missing or empty character name falls back to "parker", which also guarantees the
		// non-empty name that the Substring calls below need.
		if( currentCharacterName == null || currentCharacterName.CompareTo( string.Empty ) == 0 )
		{
			Debug.Log( "CurrentCharacter is null! Setting Parker." );
			MenuManager.getInstance().currentCharacter = "parker";
			currentCharacterName = "parker";
		}
		
		// The pawn model is reloaded only when the displayed one belongs to a different character;
		// otherwise the existing instance is reused.
		if( currentCharacterName.CompareTo( MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName ) != 0 )
		{
			MenuManager.getInstance().frontendSceneManager.currentDisplayedPawnName = currentCharacterName;
			if( MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn != null )
			{
				NGUITools.Destroy( MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn );
				MenuManager.getInstance().ResetMeshAnimEvent();
			}

			// Capitalises the first letter and appends a suffix, so "parker" becomes
			// "Parker_Basic", loaded from "Pawns/players/Parker_Basic".
			string prefabPathName = currentCharacterName.Substring( 0, 1 ).ToUpper() + 
									currentCharacterName.Substring( 1, currentCharacterName.Length - 1 ) + "_Basic";

			Object prefab = Resources.Load( "Pawns/players/" + prefabPathName );
			GameObject currentPawn = ( GameObject ) Instantiate( prefab );
			currentPawn.transform.parent = MenuManager.getInstance().frontendSceneManager.PlayingPawn.transform;
			MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn = currentPawn;
			pawnController = currentPawn.GetComponent<PawnMenuController>();
			// Both branches point the pawn's animation controller at this scene, so a reused pawn
			// no longer references whichever scene set it last.
			pawnController.GetComponent<PawnMenuAnimController>().menuScene = this;
			// Runs after the previous pawn is destroyed, letting its assets be released.
			Resources.UnloadUnusedAssets();
		}
		else
		{
			pawnController = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn.GetComponent<PawnMenuController>();
			pawnController.GetComponent<PawnMenuAnimController>().menuScene = this;
		}

		Transform playingPawnTransform = MenuManager.getInstance().frontendSceneManager.currentDisplayedPawn.transform;
		// Resets the pawn to the local origin, tilted 300 degrees about X.
		playingPawnTransform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		playingPawnTransform.localRotation = Quaternion.Euler( new Vector3( 300.0f, 0.0f, 0.0f ) );

		GameEventManager.SkinChangeRequest( currentCharacterName, PlayerParameters.getInstance().GetCurrentSkinForCharacter( currentCharacterName ) );

		// Removed again in OnDisable, so OnIapLoaded is registered only while this screen is
		// enabled.
		IAPManager.instance.ProductsListLoaded += OnIapLoaded;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		IAPManager.instance.ProductsListLoaded -= OnIapLoaded;
	}

	public override GameObject[] getConnectedGameObjects()
	{
		// These objects are animated along with this screen during menu transitions.
		GameObject[] connectedGameObjects = new GameObject[3];
		connectedGameObjects[0] = MenuManager.getInstance().frontendSceneManager.PlayingPawn;
		connectedGameObjects[1] = AssignedMovesUIRoot;
		connectedGameObjects[2] = helpPanel;
		return connectedGameObjects;
	}

	public override float getTransitionScaleForConnectedObject( GameObject connectedObject )
	{
		// The pawn is scaled by 1/384 (about 0.0026) during transitions, while NGUI objects use a
		// scale of 1.
		if( connectedObject == MenuManager.getInstance().frontendSceneManager.PlayingPawn ) 
		{ 
			return 1.0f / 384.0f;
		}
		else  // return NGUI transition animation
		{
			return 1.0f;
		}
	}

	void Update() 
	{
		// An online account sync is treated like a fresh enable, so the list is rebuilt from the
		// current player data.
		if( onlineAccountSynched )
		{
			wasJustEnabled = true;
			onlineAccountSynched = false; 
		}

		if( hideHelp )
		{
			NGUITools.SetActive( helpPanel, false );
			hideHelp = false;
		}

		if( wasJustEnabled )
		{
			// The assignment panel is closed on every rebuild.
			NGUITools.SetActive( AssignedMovesUIRoot, false );
			// Remove previous children
			TrainAttackItem[] previousItems = AttackList.GetComponentsInChildren<TrainAttackItem>();
			// Old items are destroyed first, so rebuilding never duplicates entries.
			foreach( TrainAttackItem previousItem in previousItems )
			{
				NGUITools.Destroy( previousItem.gameObject );
			}
			
			// Grab new ones
			float verticalOffset = 0.0f;
			TrainAttackItem firstItem = null;

			string currentCharacterName = MenuManager.getInstance().currentCharacter;
			if( currentCharacterName == null || currentCharacterName.CompareTo( string.Empty ) == 0 )
			{
				Debug.Log( "CurrentCharacter is null! Setting Parker." );
				MenuManager.getInstance().currentCharacter = "parker";
				currentCharacterName = "parker";
			}

			PlayerCharacter character = PlayerParameters.getInstance().getCharacter( currentCharacterName );

			foreach( PlayerAttack playerAttack in character.attackList )
			{
				GameObject trainAttackItemObject = NGUITools.AddChild( AttackList, TrainAttackItem );
				TrainAttackItem trainAttackItem = trainAttackItemObject.GetComponent<TrainAttackItem>();
				trainAttackItem.Init( playerAttack );

				if( firstItem == null )
				{
					firstItem = trainAttackItem;
				}

				UISprite backgroundButton = trainAttackItem.BackgroundButton.GetComponentInChildren<UISprite>();
				float spriteHeight = backgroundButton.gameObject.transform.localScale.y;
				// Each item is centred half its height below the running offset, and the offset
				// then moves down by the height plus a 10 unit gap. With heights of 100 the first
				// item sits at y=-50, the offset becomes -110, and the second item sits at -160.
				trainAttackItemObject.transform.localPosition = new Vector3( 0, verticalOffset - spriteHeight / 2, 0 );
				verticalOffset -= ( spriteHeight + 10.0f );
			}

			if( firstItem != null ) 
			{
				// Clicking the first item sets selectedAttackItem before UpdatePreview runs
				// further down in this same Update.
				OnItemClicked( firstItem );
			}

			// Springs the scroll panel that holds AttackList back to its origin with strength
			// 1000, so a rebuilt list starts at the top.
			SpringPanel.Begin( AttackList.transform.parent.gameObject, new Vector3( 0, 0, 0 ), 1000 );

			wasJustEnabled = false;
			needsPreviewUpdate = true;
		}

		if( needsPreviewUpdate )
		{
			UpdatePreview();
			needsPreviewUpdate = false;
		}

		// The timer fires once, because it is zeroed before ResetHits runs.
		if( resetHits > 0 && resetHits <= Time.realtimeSinceStartup )
		{
			resetHits = 0;
			ResetHits();
		}
	}

	/// <summary>
	/// Unlocked and Locked attacks both show their full details, the price and the preview
	/// animation. Any other status counts as a secret move and only shows the secret panel with the
	/// idle animation.
	/// </summary>
	void UpdatePreview()
	{
		// Update preview stuff
		if( selectedAttackItem.statusLocked == PlayerParameters.EStatusLocked.Unlocked || selectedAttackItem.statusLocked == PlayerParameters.EStatusLocked.Locked )
		{
			AttackName.text = Localization.instance.Get( "attack_name_" + selectedAttackItem.attackName );

			NGUITools.SetActive( SecretAttackPanel, false );
			NGUITools.SetActive( UnlockedAttackPanel, true );

			if (selectedAttackItem.costsRealMoney)
			{
				moneyIconSprite.alpha = 0.0f;
				// Real-money prices hide the currency icon and shift the label from x=177 to x=120
				// to take the icon's place.
				CostLabel.transform.localPosition = new Vector3(120.0f, -460.0f, -2.0f );

				string productPrice = IAPManager.instance.GetProductPrice(selectedAttackItem.GetId());
				CostLabel.font = ForeignFontManager.instance.GetRealMoneyPriceFont();
				if (!string.IsNullOrEmpty(productPrice))
				{
					CostLabel.text = productPrice;
				}
				else 
				{
					// Shown while the store has no price for this product; OnIapLoaded asks for a
					// refresh once prices arrive.
					CostLabel.text = "-";
				}
			}
			else
			{
				CostLabel.font = ForeignFontManager.instance.GetFont();
				CostLabel.text = selectedAttackItem.cost.ToString();
				CostLabel.transform.localPosition = new Vector3(177.0f, -460.0f, -2.0f );
				moneyIconSprite.alpha = 1.0f;

				if( selectedAttackItem.costsFistos )
				{
					moneyIconSprite.spriteName = "iconPaddos";
				}
				else
				{
					moneyIconSprite.spriteName = "iconCoin";
				}
			}

			// Reset Hits and prepare for them to show
			totalHitsAmount = 0;
			// Hit counters restart for the newly previewed move, and resetHits set to the current
			// time makes the next Update clear the old labels.
			currentHit = 0;
			currentProperty = 0;
			currentDamages = 0;

			resetHits = Time.realtimeSinceStartup;

			string characterName = MenuManager.getInstance().currentCharacter;

			bool showHelpButton = false;

			foreach( AnimInfo animInfo in selectedAttackItem.animSequence.animPairList )
			{
				List<TriggerInfo> triggerList;
				// Trigger counts are summed across all clips; clips with 2 and 3 triggers give
				// totalHitsAmount = 5.
				GameParameters.GetInstance().GetTriggerList( characterName, animInfo.animClipName, out triggerList );
				if( triggerList != null && triggerList.Count > 0 )
				{
					totalHitsAmount += triggerList.Count;

					// The help button appears when any trigger carries one of the properties that
					// UpdateHelpText explains. The scan stops at the first match, but counting
					// continues for every clip.
					if( !showHelpButton )
					{
						foreach( TriggerInfo trigger in triggerList )
						{
							if( trigger.affectsBack || trigger.affectsGround || trigger.guardBreaker || trigger.causeDizzy || trigger.isAir || trigger.knockdown ||
								trigger.HasLaunchEffect() || trigger.HasJuggleEffect() || trigger.HasLongRangeEffect() )
							{
								showHelpButton = true;
								break;
							}
						}
					}
				}
			}
			
			if( selectedAttackItem.statusLocked == PlayerParameters.EStatusLocked.Unlocked )
			{
				NGUITools.SetActive( BoughtPanel, true );
				NGUITools.SetActive( NotBoughtPanel, false );
				// An assigned move offers Swap and an unassigned one offers Equip. Both open the
				// same panel, and OnMoveSlotChosen decides the outcome from isAssigned.
				if( selectedAttackItem.isAssigned )
				{
					NGUITools.SetActive( EquipButton, false );
					NGUITools.SetActive( SwapButton, true );
				}
				else
				{
					NGUITools.SetActive( EquipButton, true );
					NGUITools.SetActive( SwapButton, false );
				}
			}
			else
			{
				NGUITools.SetActive( BoughtPanel, false );
				NGUITools.SetActive( NotBoughtPanel, true );
			}

			if( showHelpButton )
			{
				NGUITools.SetActive( helpPanelButton, true );
			}
			else
			{
				NGUITools.SetActive( helpPanelButton, false );
			}

			pawnController.PlayAnim( selectedAttackItem.animId );
		}
		else  // Secret move
		{
			NGUITools.SetActive( SecretAttackPanel, true );
			NGUITools.SetActive( UnlockedAttackPanel, false );

			AttackName.text = Localization.instance.Get( "train_attack_item_secret" );

			pawnController.PlayIdle();
		}
	}
	
	public override void promptHit( AnimationEventInfo aei )
	{
		TriggerInfo ti = GameParameters.GetInstance().GetTriggerInfo( aei.triggerName );

		// Front and back together are reported as 360, back alone as back, and front alone adds no
		// label.
		List<string> hitProperties = new List<string>();

		// Add properties
		if( ti.affectsBack && ti.affectsFront )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_360" ) );
		}
		else if( ti.affectsBack )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_back" ) );
		}

		if( ti.affectsGround )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_ground" ) );
		}

		if( ti.guardBreaker )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_guard_breaker" ) );
		}
		
		if( ti.causeDizzy )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_dizzy" ) );
		}

		if( ti.isAir )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_air" ) );
		}

		if( ti.knockdown )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_knockdown" ) );
		}

		if( ti.HasLaunchEffect() )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_launch" ) );
		}

		if( ti.HasJuggleEffect() )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_juggle" ) );
		}

		if( ti.HasLongRangeEffect() )
		{
			hitProperties.Add( Localization.instance.Get( "train_hit_property_long_range" ) );
		}

		// Takes the damageMultiplier of the clip whose name matches the event's clip name; if
		// several clips match, the last one wins, and with no match the modifier stays 1.
		float modifier = 1.0f;
		foreach( AnimInfo animInfo in selectedAttackItem.animSequence.animPairList )
		{
			if( animInfo.animClipName.CompareTo( aei.clipName ) == 0 )
			{
				modifier = animInfo.damageMultiplier;
			}
		}


		// Compute damage
		float damages = aei.damage;

		// Scales the damage by the displayed pawn's power move damage modifier.
		float damageModifier = MenuManager.getInstance().frontendSceneManager.PlayingPawn.GetComponentInChildren< Pawn >().GetDamageModifier( Pawn.AttackType.PowerMove );

		// Truncated toward zero: damage 40, multiplier 1.5 and modifier 1.2 give 72, while a
		// product of 72.9 also gives 72.
		int dealedPoints = ( int ) ( modifier * damages * damageModifier );
		int powerPoints = dealedPoints;

		// With showScoreDebug on, the shown points become a score computed from entry 4 of the
		// attack_type list and the current combo streak; powerPoints keeps the raw damage.
		if( showScoreDebug )
		{
			int score = 0;
			List< int > scoreList = GameParameters.GetInstance().scoreDicitonary[ "attack_type" ];
			// Power move score
			score = scoreList[ 4 ];
			dealedPoints = ScoreManager.CalculateScore( dealedPoints, score, damagesObject.currentComboStreak );
		}

		// The streak grows by the raw damage after the score is computed, so each hit's score uses
		// the streak from before that hit.
		if( powerPoints > 0 )
		{
			damagesObject.currentComboStreak += powerPoints;
		}
		
		damagesObject.debugScore = showScoreDebug;
		
		// Running total for the current playthrough; the display updates only while the total is
		// positive.
		currentDamages += dealedPoints;

		if( currentDamages > 0 )
		{
			damagesObject.SetValue( currentDamages );
		}

		// Show properties
		foreach( string property in hitProperties )
		{
			// currentProperty resets only after the full move, so a long move can fill every slot
			// and lose its later properties.
			if( currentProperty < this.hitProperties.Length )
			{
				this.hitProperties[ currentProperty ].Show( property );
				currentProperty++;
			}
		}

		if (dealedPoints > 0)
		{
			// Set immediately before the subhit label is created.
			ForeignFontManager.instance.ignoreNextLabel = true;
			GameObject newSubhit = NGUITools.AddChild( subhitSection, subhitObjectPrefab );
			// Each subhit is placed 20 units further left per earlier hit: hit 0 at x=0, hit 3 at
			// x=-60.
			newSubhit.gameObject.transform.localPosition = new Vector3 (- currentHit * 20, 0.0f, 0.0f );
			newSubhit.GetComponent< TrainSubhitObject >().Init( dealedPoints );
		}

		// After the last trigger the counters restart for the looping preview, and the labels are
		// cleared one second later so the final hit stays readable.
		currentHit++;

		// Reset values if we have hit all the hits
		if( currentHit == totalHitsAmount )
		{
			currentHit = 0;
			currentDamages = 0;
			currentProperty = 0;

			resetHits = Time.realtimeSinceStartup + 1.0f;
		}
	}

	/// <summary>
	/// Hides every property label and resets the damage display. The hit counters are reset
	/// separately, in promptHit and UpdatePreview.
	/// </summary>
	void ResetHits()
	{
		foreach( TrainHitProperty hitProperty in hitProperties )
		{
			hitProperty.Hide();
		}

		damagesObject.ResetValues();
	}

	/// <summary>
	/// Unselects every other list item and selects the clicked one; the preview refresh is deferred
	/// to the next Update.
	/// </summary>
	public void OnItemClicked( TrainAttackItem item )
	{
		TrainAttackItem[] attackItems = AttackList.GetComponentsInChildren< TrainAttackItem >();
		foreach( TrainAttackItem attackItem in attackItems )
		{
			if( attackItem != item )
			{
				attackItem.Unselect();
			}
		}

		item.Select();
		
		selectedAttackItem = item.attack;
		needsPreviewUpdate = true;
	}

	// -- Input Things --
	public override void OnBack()
	{
		// Closes the open overlay first, checking the assignment panel before help. Only when
		// neither is open does it leave for the fighters screen, saving and reporting once if
		// anything changed.
		if( AssignedMovesUIRoot.activeSelf ) 
		{
			OnCloseAssignedMoves();
		}
        else if( helpPanel.activeSelf )
		{
			OnCloseHelp();
		}
		else
		{
			if( madeChanges )
			{
				PlayerParameters.getInstance().Save();
				OnlineAccountManager.instance.ImportantChange();
			}

        	MenuManager.getInstance().GoToScene( MenuManager.EMenuState.FightersScene );
		}
	}

	/// <summary>
	/// Real-money moves need a loaded store price before a purchase starts; success comes back
	/// through OnRealMoneyPurchaseSucceeded. Other moves check the balance of the matching
	/// currency.
	/// </summary>
	public void OnBuy()
	{
		if (selectedAttackItem.costsRealMoney)
		{
			string productPrice = IAPManager.instance.GetProductPrice(selectedAttackItem.GetId());
			if (!string.IsNullOrEmpty(productPrice))
			{
				IAPManager.instance.BuyNonConsumableProduct(selectedAttackItem.GetId(), Localization.instance.Get("attack_name_" + selectedAttackItem.attackName), gameObject);
			}
			else 
			{
				PopUpMainPanel.informationKey = "purchase_not_available";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			}
		}
		else
		{
			bool isFistosMove = selectedAttackItem.costsFistos;
			if( ( !isFistosMove && PlayerParameters.getInstance().getMoneyCoin() >= selectedAttackItem.cost ) ||
			    (  isFistosMove && PlayerParameters.getInstance().getMoneyFist() >= selectedAttackItem.cost ) )
			{
				if( !isFistosMove )
				{
					// Costs are deducted by adding the negative amount: a cost of 500 against 600
					// coins leaves 100.
					PlayerParameters.getInstance().addMoneyCoin( - selectedAttackItem.cost );
				}
				else
				{
					PlayerParameters.getInstance().addMoneyFist( - selectedAttackItem.cost );
				}
				
				CompleteSelectedAttackItemPurchase();
			}
			else
			{
				SoundManager.TriggerMenuSound( SoundManager.MenuSoundEvent.BuyNotOk );
				
				Debug.Log( "Not enough money!" );
			}
		}
	}

	// IAP callback
	public override void OnRealMoneyPurchaseSucceeded()
	{
		CompleteSelectedAttackItemPurchase();
	}
	
	/// <summary>
	/// Shared completion for both payment paths. It unlocks the attack, saves immediately, and also
	/// sets madeChanges so that OnBack reports the change online.
	/// </summary>
	void CompleteSelectedAttackItemPurchase()
	{
		SoundManager.TriggerMenuSound( SoundManager.MenuSoundEvent.BuyOk );
		
		selectedAttackItem.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		
		madeChanges = true;
		
		PlayerParameters.getInstance().Save();
		needsPreviewUpdate = true;
		
		SoundManager.TriggerMenuSound( SoundManager.MenuSoundEvent.UnlockPowerMove );
		
		TrainAttackItem[] attackItems = AttackList.GetComponentsInChildren< TrainAttackItem >();
		foreach( TrainAttackItem attackItem in attackItems )
		{
			if( attackItem.attack == selectedAttackItem )
			{
				// Re-initialising the matching item refreshes its lock display, and selecting it
				// again keeps the highlight.
				attackItem.Init( attackItem.attack );
				attackItem.Select();
			}
		}
		GameEventManager.BoughtPowerMove();
	}

	/// <summary>
	/// Returns null for every index.
	/// </summary>
	UILabel getSpecialCompLabel(int i)
	{
		return null;
	}

	/// <summary>
	/// Equip and swap open the same panel.
	/// </summary>
	public void OnEquip()
	{
		showAssignedMovesPanel();
	}

	public void OnSwap()
	{
		showAssignedMovesPanel();
		
	}

	// --- Assigned Moves Panel

	public void showAssignedMovesPanel()
	{
		// The panel is shown before it is filled from the current assignments.
		NGUITools.SetActive( AssignedMovesUIRoot, true );

		UpdateAssignedMovesPanel();
	}
	
	/// <summary>
	/// Slot N, counting from 1, is labelled only when the unlocked slot count is at least N. It
	/// shows the assigned attack's name or a not-assigned text, and otherwise the slot is disabled.
	/// With 2 slots, Move1 and Move2 get labels while Move3 and Move4 are disabled.
	/// </summary>
	void UpdateAssignedMovesPanel()
	{
		string currentCharacterName = MenuManager.getInstance().currentCharacter;

		PlayerCharacter character = PlayerParameters.getInstance().getCharacter( currentCharacterName );

		Dictionary< PlayerAttack.EPowerMoveTouchType, PlayerAttack > attackDict = character.assignedAttackDict;
		int amountOfAssignedAttacks = PlayerParameters.getInstance().GetPowermoveSetupSlotAmount();

		TrainAssignedPanelMove trainMove1 = Move1.GetComponent< TrainAssignedPanelMove >();
		UILabel move1AssignedLabel = Move1.GetComponentInChildren< UILabel >();
		if( attackDict.ContainsKey( trainMove1.touchType ) && amountOfAssignedAttacks > 0 )
		{
			move1AssignedLabel.text = Localization.instance.Get( "attack_name_" + attackDict[ trainMove1.touchType ].attackName );
		}
		else if( amountOfAssignedAttacks > 0 )
		{
			move1AssignedLabel.text = Localization.instance.Get( "train_moves_panel_not_assigned" );
		}
		else
		{
			trainMove1.Disable();
		}

		TrainAssignedPanelMove trainMove2 = Move2.GetComponent< TrainAssignedPanelMove >();
		UILabel move2AssignedLabel = Move2.GetComponentInChildren< UILabel >();
		if( attackDict.ContainsKey( trainMove2.touchType ) && amountOfAssignedAttacks > 1 )
		{
			move2AssignedLabel.text = Localization.instance.Get( "attack_name_" + attackDict[ trainMove2.touchType ].attackName );
		}
		else if( amountOfAssignedAttacks > 1 )
		{
			move2AssignedLabel.text = Localization.instance.Get( "train_moves_panel_not_assigned" );
		}
		else
		{
			trainMove2.Disable();
		}

		TrainAssignedPanelMove trainMove3 = Move3.GetComponent< TrainAssignedPanelMove >();
		UILabel move3AssignedLabel = Move3.GetComponentInChildren< UILabel >();
		if( attackDict.ContainsKey( trainMove3.touchType ) && amountOfAssignedAttacks > 2 )
		{
			move3AssignedLabel.text = Localization.instance.Get( "attack_name_" + attackDict[ trainMove3.touchType ].attackName );
		}
		else if( amountOfAssignedAttacks > 2 )
		{
			move3AssignedLabel.text = Localization.instance.Get( "train_moves_panel_not_assigned" );
		}
		else
		{
			trainMove3.Disable();
		}

		TrainAssignedPanelMove trainMove4 = Move4.GetComponent< TrainAssignedPanelMove >();
		UILabel move4AssignedLabel = Move4.GetComponentInChildren< UILabel >();
		if( attackDict.ContainsKey( trainMove4.touchType ) && amountOfAssignedAttacks > 3 )
		{
			move4AssignedLabel.text = Localization.instance.Get( "attack_name_" + attackDict[ trainMove4.touchType ].attackName );
		}
		else if( amountOfAssignedAttacks > 3 )
		{
			move4AssignedLabel.text = Localization.instance.Get( "train_moves_panel_not_assigned" );
		}
		else
		{
			trainMove4.Disable();
		}

        GameEventManager.OpenedAssignedMovesPanel();
	}

	void OnCloseAssignedMoves()
	{
		NGUITools.SetActive( AssignedMovesUIRoot, false );
	}

	/// <summary>
	/// Swap trace: the selected attack A sits in slot X and the chosen slot Y holds B. B moves to X
	/// (dict[X]=B) and A takes Y (dict[Y]=A). If A was unassigned, B is unassigned instead and its
	/// Y entry is overwritten by A. If Y was empty and A was assigned, A's old X entry is removed.
	/// </summary>
	void OnMoveSlotChosen( PlayerAttack.EPowerMoveTouchType touchType )
	{
		// find if in character's dictionary there is one attack, then put that attack to
		string currentCharacterName = MenuManager.getInstance().currentCharacter;
		
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter( currentCharacterName );
		
		Dictionary< PlayerAttack.EPowerMoveTouchType, PlayerAttack > attackDict = character.assignedAttackDict;

		TrainAttackItem[] attackItems = AttackList.GetComponentsInChildren< TrainAttackItem >();
		
		// Take current attack move that should be in the arsenal
		PlayerAttack previousPlayerAttack = null;
		if( attackDict.ContainsKey( touchType ) )
		{
			previousPlayerAttack = attackDict[ touchType ];
		}

		if( previousPlayerAttack != null )
		{
			// The slot vacated by the selected attack receives the displaced attack, which keeps
			// it assigned.
			if( selectedAttackItem.isAssigned )
			{
				previousPlayerAttack.touchType = selectedAttackItem.touchType;
				attackDict[ previousPlayerAttack.touchType ] = previousPlayerAttack;
			}
			else
			{
				previousPlayerAttack.isAssigned = false;
			}

			foreach( TrainAttackItem attackItem in attackItems )
			{
                if( attackItem.attack == previousPlayerAttack )
				{
					attackItem.Init( previousPlayerAttack );
				}
			}
		}
		else
		{
			// Moving an assigned attack into an empty slot must drop its old key, or it would
			// occupy two slots.
			if( selectedAttackItem.isAssigned )
			{
				attackDict.Remove( selectedAttackItem.touchType );
			}
		}

		// The selected attack takes the chosen slot in every case, whether it is replacing another
		// attack or filling an empty slot.
		selectedAttackItem.isAssigned = true;
		selectedAttackItem.touchType = touchType;

		if( attackDict.ContainsKey( touchType ) )
		{
			attackDict[ touchType ] = selectedAttackItem;
		}
		else
		{
			attackDict.Add( touchType, selectedAttackItem );
		}

		foreach( TrainAttackItem attackItem in attackItems )
		{
			if( attackItem.attack == selectedAttackItem )
			{
				attackItem.Init( selectedAttackItem );
				attackItem.Select();
			}
		}

		// The character is saved right away, and madeChanges is still set so OnBack performs the
		// full save and online report.
		PlayerParameters.getInstance().saveCharacter( character );
		
		needsPreviewUpdate = true;
		madeChanges = true;

		GameEventManager.EquippedPowerMove();

		// Refreshes the open panel so the new slot labels appear immediately.
		UpdateAssignedMovesPanel();
	}

	public void OnMoveChosen( GameObject moveButton )
	{
		// The slot's touch type is read from the TrainAssignedPanelMove on the button's parent.
		OnMoveSlotChosen( moveButton.transform.parent.GetComponent<TrainAssignedPanelMove>().touchType );
	}

	// --- Help Panel ---
	public void ShowHelp()
	{
		// The help panel is activated before its content is built.
		NGUITools.SetActive( helpPanel, true );

		UpdateHelpText();
	}

	public void OnCloseHelp()
	{
		NGUITools.SetActive( helpPanel, false );
	}

	/// <summary>
	/// Collects each distinct property key once, in the order triggers first reveal it, and then
	/// lays out one line of localized text per property.
	/// </summary>
	void UpdateHelpText()
	{
		// Destroy previous labels
		while( contentContainer.transform.childCount > 0 ) 
		{
			// Always removes child 0 until none are left, so indices never shift mid-loop.
			NGUITools.Destroy( contentContainer.transform.GetChild( 0 ).gameObject );
		}

		// Change highlight per word so we can work with auto breaklines

		List< string > properties = new List< string >();
		
		// Collect properties
		string currentCharacterName = MenuManager.getInstance().currentCharacter;

		foreach( AnimInfo animInfo in selectedAttackItem.animSequence.animPairList )
		{
			List< TriggerInfo > triggerList;
			GameParameters.GetInstance().GetTriggerList( currentCharacterName, animInfo.animClipName, out triggerList );
			if( triggerList != null )
			{
				foreach( TriggerInfo trigger in triggerList )
				{
					// Add properties
					if( trigger.affectsBack && trigger.affectsFront && !properties.Contains( "360" ) )
					{
						properties.Add( "360" );
					}

					if( trigger.affectsBack && !trigger.affectsFront && !properties.Contains( "back" ) )
					{
						properties.Add( "back" );
					}
					
					if( trigger.affectsGround && !properties.Contains( "ground" ) )
					{
						properties.Add( "ground" );
					}
					
					if( trigger.guardBreaker && !properties.Contains( "guard_breaker" ) )
					{
						properties.Add( "guard_breaker" );
					}
					
					if( trigger.causeDizzy && !properties.Contains( "dizzy" ) )
					{
						properties.Add( "dizzy" );
					}
					
					if( trigger.isAir && !properties.Contains( "air" ) )
					{
						properties.Add( "air" );
					}

					if( trigger.knockdown && !properties.Contains( "knockdown" ) )
					{
						properties.Add( "knockdown" );
					}

					if( trigger.HasLaunchEffect() && !properties.Contains( "launch" ) )
					{
						properties.Add( "launch" );
					}

					if( trigger.HasJuggleEffect() && !properties.Contains( "juggle" ) )
					{
						properties.Add( "juggle" );
					}

					if( trigger.HasLongRangeEffect() && !properties.Contains( "long_range" ) )
					{
						properties.Add( "long_range" );
					}
				}
			}
		}
		
		string propertiesText = string.Empty;
		// Then replace into string
		foreach( string property in properties )
		{
			// Each description ends with '+', which then splits it into lines. "A+B+" splits into
			// "A", "B" and a final empty entry, which places no text but still moves y down one
			// line.
			propertiesText += Localization.instance.Get( "train_help_property_" + property ) + "+";
		}
		
		string[] words = propertiesText.Split( '+' );

		Vector2 textProgress = Vector2.zero;
		foreach( string word in words )
		{
			// Underscores toggle the highlight: "Hits _the back_ side" gives the normal fragment
			// "Hits ", the highlighted "the back" and the normal " side".
			string[] fragments = word.Split( '_' );

			bool highlight = false;

			foreach( string fragment in fragments )
			{
				if( !fragment.Equals( string.Empty ) )
				{
					textProgress = InsertFragment( fragment, textProgress, highlight );
				}

				// Empty fragments still toggle, so text that starts with an underscore is
				// highlighted from its first character.
				highlight = !highlight;
			}

			// Each property starts a new line at x=0.
			textProgress.x = 0.0f;
			textProgress.y -= textSize;
		}
	}

	/// <summary>
	/// Places one label at progress and adds words while the measured width fits the rest of the
	/// line. On overflow it drops the overflowing word, moves to the next line and recurses on the
	/// remaining text. It returns the position just after the last placed text.
	/// </summary>
	Vector2 InsertFragment( string fragment, Vector2 progress, bool highlight )
	{
		Vector2 currentProgress = new Vector2( progress.x, progress.y ); 

		GameObject textRoot = NGUITools.AddChild( contentContainer );
		GameObject textObject = NGUITools.AddChild( textRoot );
		UILabel label = textObject.AddComponent<UILabel>();
		label.pivot = UIWidget.Pivot.TopLeft;
		label.font = ForeignFontManager.instance.GetFont();
		label.text = string.Empty;
		if( highlight )
		{
			label.color = highlightColor;
		}

		Vector2 multiplyer = ForeignFontManager.instance.GetFontSizeMultiplier();

		textObject.transform.localScale = new Vector3( textSize * multiplyer.x, textSize * multiplyer.y, 1.0f );
		textRoot.transform.localPosition = new Vector3( currentProgress.x, currentProgress.y, -2.0f );

		int textStart = 0;
		string[] splitWords = fragment.Split( ' ' );

		// Remaining width on the current line: at x=1000 only 430 of 1430 units are left.
		float lineSpace = textWidth - currentProgress.x; 

		bool breakLine = false;

		foreach( string splitWord in splitWords )
		{
			label.text += splitWord + " ";

			float width = NGUIMath.CalculateRelativeWidgetBounds( textRoot.transform ).size.x;

			if( width > lineSpace )
			{
				// textStart counts the characters of the words that fit, so with "one two three"
				// and two words fitting, textStart is 8 and the label is cut back to "one two ".
				label.text = label.text.Remove( textStart ); // remove word

				currentProgress.y -= textSize;
				currentProgress.x = 0.0f;

				breakLine = true;
				break;
			}
			// Adds 1 per word for the space appended after it.
			textStart += splitWord.Length + 1;
		}

		if( !breakLine )
		{	
			// remove last space
			if( label.text.Length > 0 )
			{
				// textStart - 1 is the text length without the final space: "ab " with textStart 3
				// becomes "ab".
				label.text = label.text.Remove( textStart - 1 );
			}
			float width = NGUIMath.CalculateRelativeWidgetBounds( textRoot.transform ).size.x;
			currentProgress.x += width;
			return currentProgress;
		}

		// When the first word does not fit even on an empty line, characters are trimmed from its
		// end until it fits, and the rest of the fragment is carried to the next line.
		if( textStart == 0 && progress.x == 0.0f )
		{
			// need to split the fragment
			string word = splitWords[ 0 ];
			label.text = word;
			float width = NGUIMath.CalculateRelativeWidgetBounds( textRoot.transform ).size.x;
			
			while( width > lineSpace && word.Length > 0 )
			{
				// remove last character
				word = word.Remove( word.Length - 1, 1 );
				label.text = word;
				width = NGUIMath.CalculateRelativeWidgetBounds( textRoot.transform ).size.x;
			}
			textStart = word.Length;
		}
		else if (textStart == 0 && progress.x > 0.0f)
		{
			// When the first word does not fit on a partly used line, this label stays empty and
			// the whole fragment is retried at the start of the next line.
			return InsertFragment(fragment, currentProgress, highlight);
		}

		// Continues with the text after the placed part, at the new line position.
		return InsertFragment( fragment.Remove( 0, textStart ), currentProgress, highlight );
	}

	void OnIapLoaded()
	{
		// Only real-money moves show a store price, so only they need a refresh when the product
		// list loads.
		if (selectedAttackItem.costsRealMoney)
		{
			needsPreviewUpdate = true;
		}
	}
}
