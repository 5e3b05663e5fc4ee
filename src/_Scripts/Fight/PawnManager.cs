using UnityEngine;
using System.Collections.Generic;

public class PawnManager : MonoBehaviour
{
	private static PawnManager instance = null;

	private static string playerPrefabFolder = "Pawns/players/";
	private static string enemyPrefabFolder = "Pawns/enemies/";

	public bool disableMirrorEffect;

	public RoundInfo currentRoundInfo { get; set; }

	// index of the round (floor - 1)
	public int currentRound { get; set; }

	public List<Pawn> enemyPawns { get; set; }

	// mesh types whose animation events were already added to the shared clips
	public List<string> meshAnimEvents { get; set; }

	// true once the player pawn is spawned and the game has started
	public bool initializedDone { get; set; }

	private PawnPlayer playerPawn;
	private Vector3 playerStartPosition;
	private bool playerSpawnRequested;
	private bool playerSpawned;
	private bool playerDead;

	public static PawnManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;

		enemyPawns = new List<Pawn>();
		meshAnimEvents = new List<string>();
		initializedDone = false;
		playerSpawnRequested = false;
		playerSpawned = false;
		playerDead = false;

		InitRoundInfo();

		GameEventManager.OnPawnSpawned += OnPawnSpawned;
		GameEventManager.OnGameRestart += OnGameRestart;
	}

	void OnDestroy()
	{
		GameEventManager.OnPawnSpawned -= OnPawnSpawned;
		GameEventManager.OnGameRestart -= OnGameRestart;
	}

	void InitRoundInfo()
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		int round = 1;
		if (menuGame != null)
		{
			round = menuGame.round;
		}
		currentRound = round - 1;

		if (menuGame != null && (menuGame.mode == MenuGame.EMenuGameMode.Multi || menuGame.mode == MenuGame.EMenuGameMode.Duo))
		{
			// Combo Crew: random waves for this floor
			currentRoundInfo = GameParameters.GetInstance().GetRoundInfoForEndlessMode(round);
		}
		else
		{
			// King of the Tower: the floor from roundSettings
			currentRoundInfo = GameParameters.GetInstance().roundLists[currentRound];
		}
	}

	void Update()
	{
		// spawn the player once every object of the arena has started
		if (!playerSpawnRequested)
		{
			playerSpawnRequested = true;
			SpawnPlayer();
		}
		else if (!initializedDone && playerSpawned)
		{
			initializedDone = true;
			ChallengesManager challengesManager = ChallengesManager.instance;	// its challenges listen to GameStart
			GameEventManager.PlayMusic(SoundManager.MusicType.Gameplay, currentRoundInfo.musicPrefabName);
			GameEventManager.GameStart();
		}
	}

	void SpawnPlayer()
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		string characterName;
		if (menuGame != null)
		{
			characterName = menuGame.GetEffectivelyPlayedCurrentCharacter();
		}
		else
		{
			characterName = MenuManager.getInstance().selectedCharacter;
		}

		playerStartPosition = CoordinateManager.ConvertToUnity(new Vector3(0, 0, Tweakables.pawnDefaultPositionZ));
		GameObject pawnObject = InstantiatePawn(playerPrefabFolder, characterName, playerStartPosition);
		playerPawn = pawnObject.GetComponent<PawnPlayer>();
	}

	// Instantiates the pawn prefab of that name; the pawn reads its name in Awake
	GameObject InstantiatePawn(string folder, string pawnName, Vector3 position)
	{
		string prefabName = pawnName.Substring(0, 1).ToUpper() + pawnName.Substring(1);
		GameObject prefab = (GameObject)Resources.Load(folder + prefabName);

		Pawn prefabPawn = prefab.GetComponent<Pawn>();
		prefabPawn.pawnName = pawnName;
		if (string.IsNullOrEmpty(prefabPawn.pawnType))
		{
			prefabPawn.pawnType = pawnName;
		}

		return (GameObject)Instantiate(prefab, position, Quaternion.identity);
	}

	public void SpawnEnemy(string pawnType, int level, Vector3 position)
	{
		GameObject pawnObject = InstantiatePawn(enemyPrefabFolder, pawnType, position);
		PawnAI pawn = pawnObject.GetComponent<PawnAI>();
		pawn.SetBaseLevel(level);
		enemyPawns.Add(pawn);

		GameEventManager.SpawnEnemy(pawn);
	}

	void OnPawnSpawned(Pawn pawn)
	{
		if (playerPawn && pawn == playerPawn)
		{
			playerSpawned = true;
		}
	}

	public PawnPlayer GetPlayerPawn()
	{
		return playerPawn;
	}

	public Pawn GetClosestEnemyPawn(Vector3 position)
	{
		Pawn closestPawn = null;
		float minDistance = float.MaxValue;
		foreach (Pawn enemy in enemyPawns)
		{
			if (enemy.hp > 0)
			{
				float distance = (enemy.transform.position - position).sqrMagnitude;
				if (distance < minDistance)
				{
					minDistance = distance;
					closestPawn = enemy;
				}
			}
		}
		return closestPawn;
	}

	// Last wave reached and only one enemy still standing
	public bool IsOnlyLastEnemyRemaining()
	{
		if (FightManager.GetInstance().currentWave < currentRoundInfo.waveInfoList.Count)
		{
			return false;
		}
		return GetEnemiesWithHpCount() == 1;
	}

	public bool IsEnemyWithHpOnFloor()
	{
		return GetEnemiesWithHpCount() > 0;
	}

	int GetEnemiesWithHpCount()
	{
		int count = 0;
		foreach (Pawn enemy in enemyPawns)
		{
			if (enemy.hp > 0)
			{
				count++;
			}
		}
		return count;
	}

	// Removes a pawn from the fight: dead enemies, bystanders and escaping bosses leave, a morphing boss
	// is replaced by its new form; the player stays where it lies (its hp is read after the fight)
	public void DeactivatePawn(Pawn pawn)
	{
		if (pawn.isEnemy)
		{
			if (enemyPawns.Contains(pawn))
			{
				PawnAI pawnAI = (PawnAI)pawn;
				if (pawnAI.morphWhenDead && !string.IsNullOrEmpty(pawnAI.transformsWhenDead))
				{
					SpawnEnemy(pawnAI.transformsWhenDead, pawnAI.currentLevel, pawnAI.transform.position);
				}

				enemyPawns.Remove(pawn);
				GameEventManager.PawnDead(pawn);
				Destroy(pawn.gameObject);
			}
		}
		else if (!playerDead)
		{
			playerDead = true;
			GameEventManager.PawnDead(pawn);
		}
	}

	void OnGameRestart()
	{
		foreach (Pawn enemy in enemyPawns)
		{
			Destroy(enemy.gameObject);
		}
		enemyPawns.Clear();

		playerDead = false;
		if (playerPawn)
		{
			playerPawn.transform.position = playerStartPosition;
		}
	}
}
