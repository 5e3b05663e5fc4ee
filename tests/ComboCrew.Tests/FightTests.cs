using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
	const string Popups = "PopUpRoot(Clone)/Camera/Anchor/";
	const string Kot = "FrontendScene/KingOfTheTowerScreen/";

	static GUIManager.MenuState Gui
	{
		get { return GUIManager.GetInstance() != null ? GUIManager.GetInstance().menuState : GUIManager.MenuState.NotSetupYet; }
	}

	static int EnemiesHp
	{
		get { return GameObject.FindObjectsOfType<PawnAI>().Sum(enemy => enemy.hp); }
	}

	// A Solo fight: floor 1 chosen on the KoT screen as a player does, a later floor launched as the KoT screen does;
	// then through the pre-fight screens until the fight runs.
	static void ToFight(int floor, string character)
	{
		Play.ToWelcome();
		if (floor == 1)
		{
			Play.Click("FrontendScene/WelcomeScreen/PlayButton");
			Play.Click(Popups + "CrossPromoPanel(Clone)/CancelButton");
			Play.Click("FrontendScene/MainMenuScreen/SoloButton");
			Play.Click(Kot + "scrollPanel/FloorList/Chapter1/floorsPanel/FloorMenuItem(Clone)/button");
			Play.Click(Kot + "FightButton");
			Play.Click(Popups + "CharacterSelectionPanel(Clone)/charactersSection/" + character);
		}
		else
			MenuGamesManager.getInstance().LaunchNewGameSolo(floor, character);
		Play.Until(() => Gui == GUIManager.MenuState.ChallengesReminder, 5f);
		Play.Until(() => GameObject.Find("ChallengesReminderScreen(Clone)/tapCollider").GetComponent<Collider>().enabled, 3f);
		Play.Click("ChallengesReminderScreen(Clone)/tapCollider");
		Play.Until(() => Gui != GUIManager.MenuState.ChallengesReminder, 3f);
		if (Gui == GUIManager.MenuState.KotDialog)
			Play.Click("KotDialogScreen(Clone)");
		Play.Until(() => Gui == GUIManager.MenuState.GameRunning, 5f);
	}

	// Hits with the test keys until the fight is won.
	static void WinFight()
	{
		KeyCode[] keys = { KeyCode.F, KeyCode.H, KeyCode.Y, KeyCode.V };
		for (int n = 0; n < 200 && Gui == GUIManager.MenuState.GameRunning; n++)
		{
			Play.Key(keys[n % keys.Length]);
			Play.Wait(0.5f);
		}
		Assert.Equal(GUIManager.MenuState.GameWin, Gui);
	}

	[Fact]
	public void TestKeysLandHitsThatTakeEnemiesHpDown()
	{
		ToFight(1, "parker");
		List<Pawn.AttackInput> hits = new List<Pawn.AttackInput>();
		GameEventManager.OnPlayerTargetHitSuccess += (attackInput, charged, damage) => hits.Add(attackInput);

		foreach (KeyCode key in new[] { KeyCode.F, KeyCode.H, KeyCode.Y })
		{
			int hp = EnemiesHp;
			Play.Key(key);
			Play.Wait(1f);
			Assert.True(EnemiesHp < hp, key + " took no HP");
		}
		Play.Key(KeyCode.V);
		Play.Wait(1f);
		Assert.Contains(Pawn.AttackInput.Normal, hits);
		Assert.Contains(Pawn.AttackInput.PowerMoveA1, hits);
		Assert.Contains(Pawn.AttackInput.PowerMoveB2, hits);
	}
}
