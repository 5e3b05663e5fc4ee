/*
 * Tracks one game's score, kills, combo streak, super-move meter and end result, and decides when
 * a round is won or lost. Awake stores the static instance and attaches handlers to
 * GameEventManager events, which OnDestroy detaches. Start builds the attack-move flags and reward
 * weight totals before resetting per-game state, and OnGameRestart repeats that reset. While play
 * is running, Update counts down the combo and lose timers and calls GameEnd, which computes the
 * perfect-flow total and medal status before raising the end event. Successful player hits add
 * score and fill the super meter, and enemy deaths grant coins, paddos or boosters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

using Debug = UnityEngine.Debug;


public class ScoreManager : MonoBehaviour
{
	public enum GameStatus
	{
		Defeat,
		WinNoMedal,
		Bronze,
		Silver,
		Gold,
		NotFinished,
	};
    /// <summary>
    /// Indexed by the enum's integer value, so an added GameStatus member needs an entry at the
    /// same position or GetGameStatusString throws.
    /// </summary>
    static string[] gameStatusString = { // game order for the above enum
        "Defeat",
        "WinNoMedal",
        "Bronze",
        "Silver",
        "Gold",
        "NotFinished"
    };

    /// <summary>
    /// For example, Silver has value 3 and maps to the fourth entry, "Silver".
    /// </summary>
    public static string GetGameStatusString(GameStatus gameStatus)
    {
        return gameStatusString[(int)gameStatus];
    }

	/// <summary>
	/// Assigned in Awake, so GetInstance returns null before any ScoreManager has awakened.
	/// </summary>
	private static ScoreManager instance;

	/// <summary>
	/// The setter raises ScoreChanged on every assignment, including the reset to 0 and each +=
	/// from a hit, even when the value is unchanged.
	/// </summary>
	public long score
	{
		get
		{
			return _score;
		}
		set
		{
			_score = value;
			GameEventManager.ScoreChanged(value);
		}
	}
	private long _score;

	/// <summary>
	/// Holds score plus the perfect-flow bonus; it is filled by CalculateFinalScores at game end
	/// and stays 0 during play.
	/// </summary>
	public long scoreTotal { get; set; }
	public GameStatus gameStatus { get; set; }

	public int lastMoveScore { get; set; }
	/// <summary>
	/// Each assignment, including kills++ in OnPawnDead, raises KillsChanged.
	/// </summary>
	public int kills {
		get
		{
			return _kills;
		}
		set
		{
			_kills = value;
			GameEventManager.KillsChanged(value);
		}
	}
	private int _kills;

	// Is the player dead
	public bool playerDead { get; set; }

	// Reference to the PawnPlayer object
	public PawnPlayer pawnPlayer { get; set; }

	/// <summary>
	/// Eight flags, one per non-super attack type index, marking which attack kinds were used since
	/// the multiplier last stepped; attackMovesUsed counts the flags set.
	/// </summary>
	public List<bool> attackMoves { get; set; }
	public int attackMovesUsed { get; set; }

	// Did the game ended
	public bool gameEnd { get; set; }

	// Timer before losing
	public float gameLoseTimer { get; set; }

	/// <summary>
	/// Coins are added multiplied by the player's coin modifier, while the reward events carry the
	/// unmodified amount.
	/// </summary>
	public int earnedCoins;
	public int earnedPaddos;

	/// <summary>
	/// Fraction of the super meter in use; while the super move waits for input it is overwritten
	/// each frame with FightManager's time ratio.
	/// </summary>
	public float superMoveRatio { get; set; }
	public int superMoveMultiplier
	{
		get { return superMoveMultiplier_; }
		set
		{
			// The event fires only on a real change and carries the number of distinct attack
			// kinds used so far.
			if(superMoveMultiplier_ != value)
			{
				superMoveMultiplier_ = value;
				GameEventManager.SuperMoveMultiplierChanged(superMoveMultiplier_, GetVarietyAttackCount());
			}

			// Runs even when the value was already 0, so every reset of the multiplier clears the
			// attack-move flags.
			if(superMoveMultiplier == 0)
				ResetAttackMoves();
		}
	}
	private int superMoveMultiplier_;
	/// <summary>
	/// Receives the multiplier when a super move starts executing and is added to
	/// superMoveScoreMultiplier to scale hit scores during execution.
	/// </summary>
	public float baseScoreSuperMoveMultiplier { get; set; }
	public float superMoveScoreMultiplier { get; set; }

	public int currentComboStreak
	{
		get
		{
			return _currentComboStreak;
		}
		set
		{
			if(value != _currentComboStreak)
			{
				// The clamp comes after the change check, so assigning above the cap while already
				// capped still raises the event with the capped value; with a cap of 50, a streak
				// of 48 plus damage 5 becomes 50.
				_currentComboStreak = value;

				//Max multiplier
				_currentComboStreak = Mathf.Min(_currentComboStreak, Tweakables.maxMultiplierValue);

				GameEventManager.ComboStreakChanged(_currentComboStreak);
			}
		}
	}
	private int _currentComboStreak;

	/// <summary>
	/// Seconds left before the combo lapses; each hit refills it to Tweakables.comboTimer, and
	/// wave, morph and boss bonuses add on top.
	/// </summary>
	public float comboTimer { get; set; }

	public bool perfectFlow { get; set; }
	public long perfectFlowBonus { get; set; }

	/// <summary>
	/// Both totals are weights summed once in InitRewardChances and used as exclusive upper bounds
	/// for Random.Range.
	/// </summary>
	public int totalRewardChances { get; set; }
	public int totalBoosterChances { get; set; }

	public static ScoreManager GetInstance()
	{
		return instance;
	}

	//===================================================================
	void Awake()
	{
		// Handlers are attached here, before Start, so events raised early in the scene still
		// reach this component.
		instance = this;

		GameEventManager.OnPawnDead += OnPawnDead;
		GameEventManager.OnTargetHit += OnTargetHit;
		GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
		GameEventManager.OnNewEnnemyWave += OnNewEnnemyWave;
		GameEventManager.OnPawnSpawned += OnPawnSpawned;
		GameEventManager.OnBossEscape += OnBossEscape;
	}

	//===================================================================
	void Start ()
	{
		// InitAttackMoves must run first, because resetting the multiplier to 0 inside
		// ResetVariables calls ResetAttackMoves, which indexes the list.
		InitAttackMoves();
		InitRewardChances();
		ResetVariables();
	}

	//===================================================================
	void OnDestroy()
	{
		GameEventManager.OnPawnDead -= OnPawnDead;
		GameEventManager.OnTargetHit -= OnTargetHit;
		GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
		GameEventManager.OnNewEnnemyWave -= OnNewEnnemyWave;
		GameEventManager.OnPawnSpawned -= OnPawnSpawned;
		GameEventManager.OnBossEscape -= OnBossEscape;
	}

	//===================================================================
	void OnPawnSpawned(Pawn pawn)
	{
		if(!pawn.isEnemy)
		{
			// Only the non-enemy gaming pawn is kept, and Update does nothing until it is set.
			if(pawn.isGamingPawn)
				pawnPlayer = pawn.GetComponent<PawnPlayer>();
		}
	}

	//===================================================================
	public void OnGameRestart()
	{
		ResetVariables();
	}

	//===================================================================
	public void ResetVariables()
	{
		gameStatus = GameStatus.NotFinished;
		score = 0;
		scoreTotal = 0;
		lastMoveScore = 0;
		kills = 0;

		playerDead = false;
		// Delay between the player's death and the defeat being declared.
		gameLoseTimer = Tweakables.gameLoseTimer;

		attackMovesUsed = 0;
		gameEnd = false;
		earnedCoins = 0;
		earnedPaddos = 0;
		baseScoreSuperMoveMultiplier = 1;

		// Skipped in god mode, so combo state then carries over across restarts.
		ResetComboVariables();

		// Set after the combo reset, which clears it; any later lapse or player hit clears it
		// again, so the bonus is kept only by an unbroken combo.
		perfectFlow = true;
		perfectFlowBonus = 0;

		//Super move super bonus
		superMoveScoreMultiplier = PlayerParameters.getInstance().GetSuperMoveScoreMultiplier();
	}

	/// <summary>
	/// Adds onto the existing totals, so it relies on running once per component.
	/// </summary>
	private void InitRewardChances()
	{
		totalRewardChances += Tweakables.rewardChancesCoins;
		totalRewardChances += Tweakables.rewardChancesPaddos;
		totalRewardChances += Tweakables.rewardChancesBooster;
		// Nine booster weights, matching the nine-step loop in PawnGiveDeathReward.
		for(int i = 0; i < 9; i++)
		{
			totalBoosterChances += BoostersManager.rewardBoosterChances[i];
		}
	}

	//===================================================================

	void ResetComboVariables()
	{
		// In god mode nothing resets, so the combo never breaks.
		if(!Tweakables.godMode)
		{
			superMoveRatio = 0.0f;
			currentComboStreak = 0;
			comboTimer = 0.0f;
			perfectFlow = false;
			superMoveMultiplier = 0;
		}
	}

	//===================================================================

	public void UseSuperMoveBooster()
	{
		// Goes through the setter, so the change event fires and the flags are kept because the
		// value is nonzero.
		superMoveMultiplier++;
	}
	//===================================================================
	void Update ()
	{
		// Frames are skipped outside the running or pre-tutorial menu states and before pawns are
		// initialized.
		if ((GUIManager.GetInstance().menuState != GUIManager.MenuState.GameRunning && GUIManager.GetInstance().menuState != GUIManager.MenuState.TempBeforeTuto)
			|| !PawnManager.GetInstance().initializedDone)
			return;

		if (pawnPlayer && !gameEnd)
		{
			//Decrease combo timer
			if (comboTimer > 0.0f && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.WaitingInput)
			{
				comboTimer -= Time.deltaTime;
				if (comboTimer <= 0.0f)
					ResetComboVariables();
			}

			//Decrease super move timer when observing super move animation
			if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.WaitingInput)
			{
				superMoveRatio = FightManager.GetInstance().GetSuperMoveTimeRatio();
				GameEventManager.SuperMoveRatioDecreased(superMoveRatio);
			}

			RoundInfo currentRoundInfo = PawnManager.GetInstance().currentRoundInfo;
			//If current wave is last wave and there's no enemy pawn left, it's a victory
			if(FightManager.GetInstance().currentWave == currentRoundInfo.waveInfoList.Count
				&& PawnManager.GetInstance().enemyPawns.Count == 0
				&& pawnPlayer.pawnState == Pawn.PawnState.Idle)
			{
				//Won
				GameEventManager.GameWin();
				GameEnd(true);
			}

			if (!gameEnd && playerDead)
			{
				// Defeat is declared on the first frame after the timer reaches 0 or below.
				if (gameLoseTimer > 0.0f)
				{
					gameLoseTimer -= Time.deltaTime;
				}
				else
				{
					//Defeat
					GameEventManager.GameLose();
					GameEnd(false);
				}
			}
		}
	}

	//===================================================================
	void GameEnd(bool win)
	{
		// Set first so Update stops processing on later frames.
		gameEnd = true;

		SoundManager.Instance.StopMusic(1f);

		if(win)
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Victory);
		else
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Defeat);

		// Must precede SetGameStatus, which compares scoreTotal against medal thresholds.
		CalculateFinalScores();
		SetGameStatus(win);

		GameEventManager.GameEnd();
	}

	//===================================================================

	void CalculateFinalScores()
	{
		// For example, score 10000 with a percentage of 0.1 gives a bonus of 1000 and a total of
		// 11000; the float conversion can round very large scores.
		if(perfectFlow)
			perfectFlowBonus = (long)((float)score * Tweakables.perfectFlowBonusPercentage);
		else
			perfectFlowBonus = 0;

		scoreTotal = score + perfectFlowBonus;

		if(Tweakables.debugLogScore)
			Debug.Log ("Base score " + score + " + perfect flow bonus " + perfectFlowBonus + " = " + scoreTotal);
	}

	void SetGameStatus(bool isVictory)
	{
		if(isVictory)
		{
			RoundInfo currentRoundInfo = PawnManager.GetInstance().currentRoundInfo;
			int bronzeScore = currentRoundInfo.bronzeScore;
			int silverScore = currentRoundInfo.silverScore;
			int goldScore = currentRoundInfo.goldScore;

			// Reaching a threshold exactly earns that medal: with bronze 1000, silver 2000 and
			// gold 3000, a total of 2000 gives Silver.
			if(scoreTotal < bronzeScore)
				gameStatus = GameStatus.WinNoMedal;
			else if(scoreTotal < silverScore)
				gameStatus = GameStatus.Bronze;
			else if(scoreTotal < goldScore)
				gameStatus = GameStatus.Silver;
			else
				gameStatus = GameStatus.Gold;
		}
		else
		{
			gameStatus = GameStatus.Defeat;
		}
	}

	//===================================================================
	public void OnPawnDead(Pawn pawn)
	{
		if(pawn.isEnemy)
		{
			kills++;

			// Enemy pawns are assumed to be PawnAI; bystanders are rewarded instead when they
			// enter TreasureDead.
			PawnAI pawnAI = (PawnAI)pawn;
			if(!pawnAI.isBystander)
			{
				PawnGiveDeathReward(pawn);
			}
		}
		else
		{
			// Starts the lose countdown checked in Update.
			playerDead = true;
		}
	}


	//===================================================================
	public void PawnGiveDeathReward(Pawn pawn)
	{
		// Rewards require hp exactly 0.
		if(pawn.isEnemy && pawn.hp == 0)
		{
			PawnAI pawnAI = (PawnAI)pawn;

			int rewardCoinsAmount = 0;
			if(pawnAI.isBystander)
			{
				//random a number between 0 and totalRewardChances. If the number < coin chances, get the coin
				int rewardRandom = Random.Range(0, totalRewardChances);

				if(rewardRandom < Tweakables.rewardChancesCoins)
				{
					rewardCoinsAmount = Tweakables.rewardCoinsAmount;
					earnedCoins += rewardCoinsAmount * PlayerParameters.getInstance().GetEarnedCoinsMod();
					GameEventManager.CoinsReward(pawn, rewardCoinsAmount);

				}
				else if(rewardRandom < Tweakables.rewardChancesCoins + Tweakables.rewardChancesPaddos)
				{
					earnedPaddos++;
					GameEventManager.PaddosReward(pawn, 1);
				}
				else
				{
					//Reward booster
					rewardRandom = Random.Range(0, totalBoosterChances);

					// Walks the cumulative weights and picks the first booster whose running total
					// exceeds the roll.
					for(int i = 0, totalCurrentChances = 0; i < 9; i++)
					{
						totalCurrentChances += BoostersManager.rewardBoosterChances[i];
						if(rewardRandom < totalCurrentChances)
						{
							MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
							// The item is stored only when a game menu exists, though the event
							// fires either way.
							if (menuGame != null)
							{
								PlayerParameters.getInstance().AddItemAmount(BoostersManager.boosterString[i], 1);
							}
							GameEventManager.BoosterReward(pawn, i);

							break;
						}
					}
				}
			}
			else
			{
				// Non-bystander enemies that transform on death give no coins here.
				if(string.IsNullOrEmpty(pawnAI.transformsWhenDead))
				{
					rewardCoinsAmount = (int)(long)((Dictionary<string, object>)GameParameters.GetInstance().enemies[pawn.pawnName])["coins_reward"];
					// Coins scale with level above 1: base 10, level 3 and a multiplier of 0.5
					// give 10 + 10 = 20.
					rewardCoinsAmount += (int)((float)(rewardCoinsAmount) * (float)(pawn.currentLevel - 1) * Tweakables.coinsEnemyLevelMultiplier);
					earnedCoins += rewardCoinsAmount * PlayerParameters.getInstance().GetEarnedCoinsMod();

					GameEventManager.CoinsReward(pawn, rewardCoinsAmount);
				}
			}
		}
	}

	//===================================================================
	void InitAttackMoves()
	{
		attackMoves = new List<bool>();
		for(int i = 0; i <8; i++)
		{
			attackMoves.Add(false);
		}
		attackMovesUsed = 0;
	}

	//===================================================================
	void ResetAttackMoves()
	{
		for(int i = 0; i < 8; i++)
		{
			attackMoves[i] = false;
		}
		attackMovesUsed = 0;
	}

	//===================================================================
	void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		if(pawn_.isEnemy && newState == Pawn.PawnState.TreasureDead)
		{
			PawnAI pawnAI = (PawnAI)pawn_;

			if(pawnAI.isBystander)
			{
				PawnGiveDeathReward(pawn_);
			}
		}

		// Enemies that morph on death extend the combo timer when they land dead.
		if(pawn_.isEnemy && newState == Pawn.PawnState.IdleGround && pawn_.hp <= 0)
		{
			PawnAI pawnAI = (PawnAI)pawn_;
			if(pawnAI.morphWhenDead)
			{
				comboTimer += Tweakables.comboTimer;
			}
		}
		// Any pawn entering Morph extends it too, so a morphing enemy can add both bonuses.
		if(newState == Pawn.PawnState.Morph)
		{
			comboTimer += Tweakables.comboTimer;
		}
	}

	//===================================================================
	void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage)
	{
		//Player is hit, reset combo
		if (target)
		{
			Pawn pawn = target.GetComponent<Pawn>();
			// Only hits on non-enemy pawns break the combo.
			if (pawn && !pawn.isEnemy)
			{
				ResetComboVariables();
			}
		}
	}

	//===================================================================
	void OnPlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
	{
		// The streak before this hit is the base that CalculateScore builds on.
		int currentComboMultiplier = currentComboStreak;

		//update combo value
		if(comboTimer > 0.0f || Tweakables.godMode)
		{
			currentComboStreak += damage;
		}
		else
		{
			currentComboStreak = damage;
			currentComboMultiplier = 0;
		}
		comboTimer = Tweakables.comboTimer;

		float superMoveScoreFactor = 1.0f;
		// During execution every hit counts as a super move; a multiplier of 3 with a bonus of 0.5
		// gives a factor of 3.5.
		if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution)
		{
			attackInput = Pawn.AttackInput.SuperMove;
			superMoveScoreFactor = baseScoreSuperMoveMultiplier + superMoveScoreMultiplier;
		}

		Pawn.AttackTypeCombo attackTypeCombo = Pawn.ConvertAttackInputToAttackTypeCombo(attackInput, isCharged);

		//Attack bonus coefficient
		int attackBonus = 0;

		List<int> attackType = GameParameters.GetInstance().scoreDicitonary["attack_type"];
		// The score table is indexed by the attack type combo's integer value.
		int currentBaseScore = (int)(attackType[(int)attackTypeCombo] * superMoveScoreFactor);

		lastMoveScore = CalculateScore(damage, currentBaseScore, currentComboMultiplier);

		string attackName = null;
		if (Pawn.IsAttackInputPowerMove(attackInput))
			attackName = pawnPlayer.powerMoveName[attackInput];
		else
			attackName = Pawn.GetStringForAttackTypeCombo(attackTypeCombo);


		// attackBonus is always 0 here.
		ScoreElements scoreElements = new ScoreElements(currentBaseScore, currentComboStreak, attackBonus, damage, lastMoveScore, attackName);
		if(Tweakables.debugLogScore)
			Debug.Log (attackName + " baseScore " + currentBaseScore + " currentComboMultiplier " + currentComboMultiplier + " damage " + damage + " lastScore " + lastMoveScore);
		GameEventManager.LastScoreChanged(scoreElements);

		score += (long)lastMoveScore;

		float superMeterIncrement = 0.0f;

		bool attackExists = true;
		// Super moves have no flag and count as already used, so they never raise attackMovesUsed.
		if(attackTypeCombo != Pawn.AttackTypeCombo.SuperMove)
			attackExists = attackMoves[(int)attackTypeCombo];

		if(!attackExists)
		{
			attackMoves[(int)attackTypeCombo] = true;
			attackMovesUsed++;
			GameEventManager.AttackMovesUsedChanged(attackMovesUsed);
			superMeterIncrement = Tweakables.superMeterIncrementPerNewMove;
		}
		else
		{
			// For example, 0.01 per streak point with a streak of 20 and a cap of 0.15 gives 0.15,
			// and damage 2 makes it 0.3.
			superMeterIncrement = Mathf.Min(Tweakables.superMeterIncrementPerOldMove * currentComboStreak, Tweakables.superMeterIncrementPerOldMoveMax);
			//multiplied by damage
			superMeterIncrement *= damage;
		}

		// The meter fills only while no super move is active.
		if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off)
		{
			superMoveRatio += superMeterIncrement;
			if (superMoveRatio >= 1.0f)
			{
				//If player has enough energy, increase multiplier
				superMoveMultiplier++;
				// Overflow is kept: 0.9 plus 0.3 steps the multiplier once and leaves 0.2, and at
				// most one step happens per hit.
				superMoveRatio -= 1.0f;

				//When we increment multiplier, reset used attack move
				ResetAttackMoves();
			}
		}
	}

	//===================================================================
	void OnNewEnnemyWave(int waveNumber, int waveTotal)
	{
		//A new wave appears, add extra time to keep combo
		if(waveNumber > 1)
		{
			comboTimer += Tweakables.comboTimerNewWaveBonus;
		}
	}

	void OnBossEscape()
	{
		comboTimer += Tweakables.comboTimer;
	}

	//===================================================================
	public static int CalculateScore(int damage, int baseScore, int comboStreak)
	{
		//The score is calculated hit by hit based on combo at the time and base score
		int score = 0;
		//For every hit, add to score
		for (int i = 1; i <= damage; i++)
		{
			// Each hit adds base times the combo at that hit: damage 3, base 10 and streak 5 give
			// 60 + 70 + 80 = 210; damage 0 or below scores 0.
			int currentScore = baseScore * (comboStreak + i);
			score += currentScore;
		}
		return score;
	}

	//===================================================================
	void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		if (newSuperMoveState == FightManager.SuperMoveState.Execution)
		{
			// The multiplier moves into the base score multiplier, and zeroing it through the
			// setter also clears the attack-move flags.
			baseScoreSuperMoveMultiplier = superMoveMultiplier;
			superMoveMultiplier = 0;
		}
	}

	int GetVarietyAttackCount()
	{
		int count = 0;
		// Returns 0 if the setter runs before Start has created the list.
		if(attackMoves != null)
		{
			foreach(bool attack in attackMoves)
			{
				if(attack)
					count++;
			}
		}
		return count;
	}
}
