/*
 * Keeps the in-game HUD in step with the fight. Event handlers push the score and combo streak to
 * their widgets, and OnPawnSpawned binds the player's pawn and sizes the bars. Update then polls
 * hp and ScoreManager each frame, redrawing only on change. Update also shows or hides the super
 * button, raising SuperAvailable or SuperNotAvailable only when that state flips.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour
{
	public HUDBar hpBar;
	public HUDBar superBar;
	public HUDHpAndSuperBg hpAndSuperBg;
	public HUDMultiplier multiplier;
	public IncrementingLabel scoreLabel;
	public GameObject superButton;

	public bool superAvailable;

	private PawnPlayer playerPawn;
	private int lastHp;
	private float lastSuperValue;

	void Awake()
	{
		// Subscriptions are undone in OnDestroy, so the static events keep no handler of a
		// destroyed HUD.
		GameEventManager.OnPawnSpawned += OnPawnSpawned;
		GameEventManager.OnScoreChanged += OnScoreChanged;
		GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
	}

	void OnDestroy()
	{
		GameEventManager.OnPawnSpawned -= OnPawnSpawned;
		GameEventManager.OnScoreChanged -= OnScoreChanged;
		GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
	}

	void Start()
	{
		superAvailable = false;
		NGUITools.SetActive(superButton, false);

		scoreLabel.Init(0, 0);
		multiplier.SetValue(0);
	}

	void OnPawnSpawned(Pawn pawn)
	{
		// Only the player's own fighting pawn binds; enemies and other pawns are ignored.
		if (!pawn.isEnemy && pawn.isGamingPawn)
		{
			playerPawn = pawn.GetComponent<PawnPlayer>();

			lastHp = playerPawn.hp;
			lastSuperValue = 0.0f;
			float hpOffset = hpBar.Init(playerPawn.hpMax, lastHp, Tweakables.maxPossibleHp, false);
			float superOffset = superBar.Init(1.0f, lastSuperValue, 1.0f, true);
			// The background is fitted to the offsets both bars report from Init.
			hpAndSuperBg.AdaptToDimensions(superOffset, hpOffset);
		}
	}

	void OnScoreChanged(long score)
	{
		scoreLabel.GoTo(score);
	}

	void OnComboStreakChanged(int comboStreak)
	{
		multiplier.SetValue(comboStreak);
	}

	void Update()
	{
		// Nothing to track until a player pawn has spawned; Unity's bool test also catches a
		// destroyed pawn.
		if (!playerPawn)
		{
			return;
		}

		if (playerPawn.hp != lastHp)
		{
			lastHp = playerPawn.hp;
			hpBar.UpdateValue(lastHp);
		}

		// The super bar shows the earned super moves (whole bars) and the meter towards the next one
		ScoreManager scoreManager = ScoreManager.GetInstance();
		// With 2 earned super moves and a meter at 0.25, the bar gets 2.25.
		float superValue = scoreManager.superMoveMultiplier + scoreManager.superMoveRatio;
		if (superValue != lastSuperValue)
		{
			lastSuperValue = superValue;
			superBar.UpdateValue(superValue);
		}

		// The button needs an earned super move, no super move already running, and the game in
		// its running menu state.
		bool available = scoreManager.superMoveMultiplier > 0 &&
			FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off &&
			GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning;
		if (available != superAvailable)
		{
			superAvailable = available;
			NGUITools.SetActive(superButton, superAvailable);
			if (superAvailable)
			{
				GameEventManager.SuperAvailable();
			}
			else
			{
				GameEventManager.SuperNotAvailable();
			}
		}
	}

	// Super move button
	public void OnSuperButton()
	{
		if (superAvailable)
		{
			FightManager.GetInstance().SuperMoveTriggered();
		}
	}
}
