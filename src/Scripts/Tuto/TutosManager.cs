using System.Collections.Generic;
using UnityEngine;

public class TutosManager
{
	private static TutosManager mInst;

	public static TutosManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new TutosManager();
			}
			return mInst;
		}
	}

	// The tutos not completed yet, by item number
	public List<Tuto> tutosList = new List<Tuto>();

	// The tuto the player is shown now: the first active one
	public Tuto currentTuto;

	// An in-game tuto froze the fight: time stops and the fight ignores the touches
	public bool tutoHasFrozenScreen;

	// The fight goes on while PauseButton shows (it hides once the player or the last enemy is down): the end of a freeze
	// tells the fight to go on only then, as PauseButton takes TutoUnfreezeGame as that
	private bool fightGoesOn;

	private bool explanationShown;
	private bool menuTutoShown;
	private bool loading;

	// In-game tutos completed during the current fight: they count once the fight is won
	private List<Tuto> completedDuringFight = new List<Tuto>();

	private TutosManager()
	{
		GameEventManager.OnTutoActiveStateChanged += OnTutoActiveStateChanged;
		GameEventManager.OnTutoReadyStateChanged += OnTutoReadyStateChanged;
		GameEventManager.OnTutoStepCompleted += OnTutoStepCompleted;
		GameEventManager.OnTutoCompleted += OnTutoCompleted;
		GameEventManager.OnGameWin += OnGameWin;
		GameEventManager.OnGameLose += OnFightStopped;
		GameEventManager.OnGameQuit += OnFightStopped;
		PauseButton.OnPauseButtonActive += OnPauseButtonActive;

		LoadTutos();
	}

	/************************************************************************/
	/* Tutos of tutosSettings that the player has not completed             */
	/************************************************************************/
	private void LoadTutos()
	{
		loading = true;

		foreach (KeyValuePair<string, object> pair in GameParameters.GetInstance().tutosSettings)
		{
			Tuto tuto = Tuto.GetTuto(pair.Key, (Dictionary<string, object>)pair.Value);
			if (tuto != null)
			{
				tutosList.Add(tuto);
			}
		}
		tutosList.Sort(CompareTutos);

		foreach (Tuto tuto in tutosList)
		{
			tuto.CheckActive();
		}

		loading = false;
		UpdateCurrentTuto();
	}

	private static int CompareTutos(Tuto aTuto, Tuto otherTuto)
	{
		return aTuto.itemNumber.CompareTo(otherTuto.itemNumber);
	}

	// Every tuto starts over (after the profile was reset)
	public void Reset()
	{
		HideCurrentTuto();
		currentTuto = null;

		foreach (Tuto tuto in tutosList)
		{
			tuto.UnregisterFromEvents();
		}
		tutosList.Clear();
		completedDuringFight.Clear();

		LoadTutos();
	}

	// The cloud save says these tutos were completed on another device
	public void RemoveTutosAfterSynch(List<string> tutoIds)
	{
		foreach (string tutoId in tutoIds)
		{
			PlayerParameters.getInstance().tutoHasBeenCompleted(tutoId);

			Tuto tuto = tutosList.Find(t => t.tutoName == tutoId);
			if (tuto != null)
			{
				tuto.UnregisterFromEvents();
				GameEventManager.TutoCompleted(tuto);
			}
		}
		PlayerParameters.getInstance().Save();
	}

	/************************************************************************/
	/* Which tuto is current, and showing it                                */
	/************************************************************************/
	private void UpdateCurrentTuto()
	{
		if (loading)
		{
			return;
		}

		Tuto bestTuto = null;
		foreach (Tuto tuto in tutosList)
		{
			if (tuto.active)
			{
				bestTuto = tuto;
				break;
			}
		}

		if (bestTuto != currentTuto)
		{
			HideCurrentTuto();
			currentTuto = bestTuto;

			if (currentTuto != null)
			{
				Debug.Log("Current tuto: " + currentTuto.tutoName);
				currentTuto.BecameCurrentTuto();
				ShowCurrentTuto();
			}
		}
	}

	private void ShowCurrentTuto()
	{
		if (currentTuto == null)
		{
			return;
		}

		if (currentTuto.type == Tuto.ETutoType.Menu)
		{
			if (!menuTutoShown && currentTuto.achieveCase != null && FrontendTutosPanel.instance != null)
			{
				menuTutoShown = true;
				NGUITools.SetActive(FrontendTutosPanel.instance.gameObject, true);
				FrontendTutosPanel.instance.StartTuto(currentTuto);
			}
		}
		else if (currentTuto.readyToBeAchieved && !tutoHasFrozenScreen && !explanationShown)
		{
			if (currentTuto.freeze)
			{
				tutoHasFrozenScreen = true;
				Time.timeScale = 0f;
				GameEventManager.TutoFreezeGame();
			}

			if (currentTuto.explanationPopUp && GUIManager.GetInstance() != null)
			{
				explanationShown = true;
				GUIManager.GetInstance().PresentingTutoBegan();
			}
		}
	}

	private void HideCurrentTuto()
	{
		if (menuTutoShown)
		{
			menuTutoShown = false;
			if (FrontendTutosPanel.instance != null)
			{
				NGUITools.SetActive(FrontendTutosPanel.instance.gameObject, false);
			}
		}

		if (explanationShown)
		{
			explanationShown = false;
			if (GUIManager.GetInstance() != null)
			{
				GUIManager.GetInstance().PresentingTutoEnded();
			}
		}

		if (tutoHasFrozenScreen)
		{
			tutoHasFrozenScreen = false;
			Time.timeScale = 1f;
			if (fightGoesOn)
			{
				GameEventManager.TutoUnfreezeGame();
			}
		}
	}

	// Back key while the explanation is shown: the explanation closes and the fight goes on
	public void OnBackDuringExplanation()
	{
		HideCurrentTuto();
	}

	/************************************************************************/
	/* Tuto events                                                          */
	/************************************************************************/
	private void OnTutoActiveStateChanged(Tuto tuto)
	{
		UpdateCurrentTuto();
	}

	private void OnTutoReadyStateChanged(Tuto tuto)
	{
		if (tuto != currentTuto || tuto.type == Tuto.ETutoType.Menu)
		{
			return;
		}

		if (tuto.readyToBeAchieved)
		{
			ShowCurrentTuto();
		}
		else
		{
			HideCurrentTuto();
		}
	}

	private void OnTutoStepCompleted(Tuto tuto)
	{
		if (tuto == currentTuto)
		{
			HideCurrentTuto();
		}
	}

	private void OnTutoCompleted(Tuto tuto)
	{
		if (!tutosList.Remove(tuto))
		{
			return;
		}

		if (tuto.type != Tuto.ETutoType.Menu && !PlayerParameters.getInstance().hasTutoBeenCompleted(tuto.tutoName))
		{
			completedDuringFight.Add(tuto);
		}

		if (tuto == currentTuto)
		{
			HideCurrentTuto();
			currentTuto = null;
		}
		UpdateCurrentTuto();
	}

	private void OnPauseButtonActive(bool active)
	{
		if (!tutoHasFrozenScreen)
		{
			fightGoesOn = active;
		}
	}

	/************************************************************************/
	/* End of a fight                                                       */
	/************************************************************************/
	private void OnGameWin()
	{
		fightGoesOn = false;
		HideCurrentTuto();

		foreach (Tuto tuto in completedDuringFight)
		{
			tuto.TutoCompletedAndGameWin();
		}
		completedDuringFight.Clear();
	}

	// The fight was lost or left: the tutos completed in it start over
	private void OnFightStopped()
	{
		fightGoesOn = false;
		HideCurrentTuto();

		foreach (Tuto completedTuto in completedDuringFight)
		{
			Tuto tuto = Tuto.GetTuto(completedTuto.tutoName, (Dictionary<string, object>)GameParameters.GetInstance().tutosSettings[completedTuto.tutoName]);
			if (tuto != null)
			{
				tutosList.Add(tuto);
				tuto.CheckActive();
				GameEventManager.TutoResetted(tuto);
			}
		}
		completedDuringFight.Clear();
		tutosList.Sort(CompareTutos);

		UpdateCurrentTuto();
	}
}
