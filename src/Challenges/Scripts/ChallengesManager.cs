using UnityEngine;
using System.Collections.Generic;

public class ChallengesManager
{
	private static ChallengesManager mInst;

	public static ChallengesManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new ChallengesManager();
			}
			return mInst;
		}
	}

	// Every challenge and trophy of the game, sorted by item number
	public List<Challenge>		challengesList;
	public List<Trophie>		trophiesList;

	// The challenge of each King of the Tower floor
	public Dictionary<int, Challenge>	kotChallenges;

	// What the current round unlocked, shown by the ChallengesPanel after the fight
	public List<Trophie>		currentRoundUnlockedtrophiesList = new List<Trophie>();
	public List<PlayerAttack>	currentRoundUnlockedAttacksList = new List<PlayerAttack>();
	public List<string>			currentRoundUnlockedAttacksListChars = new List<string>();

	private Challenge[]		_currentChallenges = new Challenge[0];
	private Challenge[]		_nextChallenges = new Challenge[0];

	// The game (and its mode and round) the current lists were made for
	private MenuGame					listsGame;
	private MenuGame.EMenuGameMode		listsMode;
	private int							listsRound;
	private string						listsCharacter;
	private bool						listsMade;

	// A round is being played: the lists stay as they are until RoundEnded
	private bool		roundRunning;

	private ChallengesManager()
	{
		GameEventManager.OnGameStart += OnGameStart;

		Initialize();
	}

	/************************************************************************/
	/* Builds the challenges and trophies from the settings and the profile */
	/************************************************************************/
	public void Initialize()
	{
		if (challengesList != null)
		{
			foreach (Challenge challenge in challengesList)
			{
				challenge.RoundEnded();
			}
		}

		challengesList = new List<Challenge>();
		kotChallenges = new Dictionary<int, Challenge>();
		foreach (KeyValuePair<string, object> pair in GameParameters.GetInstance().challengesSettings)
		{
			Challenge challenge = Challenge.GetChallenge(pair.Key, (Dictionary<string, object>)pair.Value);
			challengesList.Add(challenge);

			if (challenge.mode == MenuGame.EMenuGameMode.Solo && challenge.round > 0)
			{
				kotChallenges[challenge.round] = challenge;
			}
		}
		challengesList.Sort(Challenge.compare);

		trophiesList = new List<Trophie>();
		foreach (KeyValuePair<string, object> pair in GameParameters.GetInstance().trophiesSettings)
		{
			trophiesList.Add(new Trophie(pair.Key, (Dictionary<string, object>)pair.Value, challengesList));
		}
		trophiesList.Sort(CompareTrophiesByItemNumber);

		currentRoundUnlockedtrophiesList.Clear();
		currentRoundUnlockedAttacksList.Clear();
		currentRoundUnlockedAttacksListChars.Clear();

		roundRunning = false;
		listsMade = false;
	}

	private static int CompareTrophiesByItemNumber(Trophie aTrophie, Trophie otherTrophie)
	{
		return aTrophie.itemNumber.CompareTo(otherTrophie.itemNumber);
	}

	/************************************************************************/
	/* Current and next challenges of the current game                      */
	/************************************************************************/
	public Challenge[] currentChallenges
	{
		get
		{
			UpdateLists();
			return _currentChallenges;
		}
	}

	public Challenge[] nextChallenges
	{
		get
		{
			UpdateLists();
			return _nextChallenges;
		}
	}

	// Current: the first locked challenges that count in the current game (those of its very round first);
	// next: the locked ones that follow, which take the place of the challenges won during the round.
	private void UpdateLists()
	{
		if (roundRunning)
		{
			return;
		}

		MenuGame game = MenuManager.getInstance().currentMenuGame;
		string character = (game != null) ? game.GetEffectivelyPlayedCurrentCharacter() : null;

		if (listsMade && game == listsGame && (game == null ||
			(game.mode == listsMode && game.round == listsRound && character == listsCharacter)))
		{
			return;
		}

		listsMade = true;
		listsGame = game;
		if (game != null)
		{
			listsMode = game.mode;
			listsRound = game.round;
			listsCharacter = character;
		}

		List<Challenge> candidates = new List<Challenge>();
		if (game != null)
		{
			foreach (Challenge challenge in challengesList)
			{
				if (challenge.statusLocked != PlayerParameters.EStatusLocked.Unlocked &&
					(challenge.mode == MenuGame.EMenuGameMode.Any || challenge.mode == game.mode) &&
					(challenge.round == 0 || challenge.round == game.round) &&
					(string.IsNullOrEmpty(challenge.character) || challenge.character.Equals(character)))
				{
					candidates.Add(challenge);
				}
			}
		}

		// Challenges of this very round come first, then the others, each by item number
		List<Challenge> sorted = new List<Challenge>();
		foreach (Challenge challenge in candidates)
		{
			if (challenge.round != 0)
			{
				sorted.Add(challenge);
			}
		}
		foreach (Challenge challenge in candidates)
		{
			if (challenge.round == 0)
			{
				sorted.Add(challenge);
			}
		}

		int currentCount = Mathf.Min(Tweakables.availableChallengesAmount, sorted.Count);
		int nextCount = Mathf.Min(Tweakables.availableChallengesAmount, sorted.Count - currentCount);
		_currentChallenges = sorted.GetRange(0, currentCount).ToArray();
		_nextChallenges = sorted.GetRange(currentCount, nextCount).ToArray();
	}

	// The fight begins: the current challenges start counting
	private void OnGameStart()
	{
		if (roundRunning)
		{
			return;
		}

		UpdateLists();
		roundRunning = true;

		foreach (Challenge challenge in _currentChallenges)
		{
			challenge.Activate();
		}
	}

	// The round is over: the challenges stop counting and save, and the lists roll to the next challenges
	public void RoundEnded()
	{
		foreach (Challenge challenge in challengesList)
		{
			challenge.RoundEnded();
		}

		currentRoundUnlockedtrophiesList.Clear();
		currentRoundUnlockedAttacksList.Clear();
		currentRoundUnlockedAttacksListChars.Clear();

		roundRunning = false;
		listsMade = false;
	}

	public bool HasCurrentUnlockedChallenge()
	{
		foreach (Challenge challenge in currentChallenges)
		{
			if (challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
			{
				return true;
			}
		}
		return false;
	}

	/************************************************************************/
	/* Look-ups                                                             */
	/************************************************************************/
	public Challenge GetChallenge(int itemNumber)
	{
		foreach (Challenge challenge in challengesList)
		{
			if (challenge.itemNumber == itemNumber)
			{
				return challenge;
			}
		}
		return null;
	}

	public Challenge GetChallengeForKOTLevel(int floor)
	{
		Challenge challenge;
		if (kotChallenges.TryGetValue(floor, out challenge))
		{
			return challenge;
		}
		return null;
	}

	/************************************************************************/
	/* A challenge was just won: trophies and secret attacks it unlocks     */
	/************************************************************************/
	public void OnChallengeUnlocked(Challenge challenge)
	{
		Debug.Log("Challenge unlocked: " + challenge.challengeName);

		foreach (Trophie trophie in trophiesList)
		{
			if (trophie.threshold == challenge.itemNumber && trophie.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
			{
				trophie.Unlock();
				currentRoundUnlockedtrophiesList.Add(trophie);
			}
		}

		foreach (KeyValuePair<string, PlayerCharacter> pair in PlayerParameters.getInstance().charactersDict)
		{
			foreach (PlayerAttack attack in pair.Value.attackList)
			{
				if (attack.statusLocked == PlayerParameters.EStatusLocked.Secret && attack.revealConditionChallenge == challenge.itemNumber)
				{
					Debug.Log("Reveal attack " + attack.attackName);
					attack.statusLocked = PlayerParameters.EStatusLocked.Locked;
					currentRoundUnlockedAttacksList.Add(attack);
					currentRoundUnlockedAttacksListChars.Add(pair.Key);
				}
			}
		}
		PlayerParameters.getInstance().Save();
	}

	/************************************************************************/
	/* Description of a challenge, laid out in a container: text labels and */
	/* the avatars that the text names between '&' signs                    */
	/************************************************************************/
	public void AddChallengeDescription(GameObject container, Challenge challenge, bool completed, float maxWidth)
	{
		AddDescription(container, challenge.GetDescription(), completed, maxWidth);
	}

	public void AddChallengeDescriptionForTrophy(GameObject container, Challenge challenge)
	{
		string text = challenge.GetDescription();
		if (challenge.HasProgress())
		{
			text += " (" + challenge.GetProgress() + ")";
		}
		AddDescription(container, text, challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked, 0.0f);
	}

	private void AddDescription(GameObject container, string text, bool completed, float maxWidth)
	{
		GameObject root = NGUITools.AddChild(container);
		root.name = "ChallengeDescription";

		float size = Tweakables.challengesFontSize;
		float x = 0.0f;
		float y = 0.0f;

		if (completed)
		{
			GameObject checkObject = NGUITools.AddChild(root);
			checkObject.name = "Check";
			UISprite check = checkObject.AddComponent<UISprite>();
			check.spriteName = "iconCheckPrint_up";
			check.pivot = UIWidget.Pivot.Left;
			x = PlaceSegment(checkObject, size, x, ref y, maxWidth);
		}

		while (text.Length > 0)
		{
			GameObject segment;
			if (text[0] == '&' && text.IndexOf('&', 1) != -1)
			{
				int closingIndex = text.IndexOf('&', 1);
				string avatarName = text.Substring(1, closingIndex - 1);
				text = text.Substring(closingIndex + 1);

				segment = NGUITools.AddChild(root);
				segment.name = "Avatar";
				UISprite avatar = segment.AddComponent<UISprite>();
				avatar.spriteName = "Avatar_" + avatarName;
				avatar.pivot = UIWidget.Pivot.Left;
			}
			else
			{
				int openingIndex = text.IndexOf('&', 1);
				string labelText = (openingIndex == -1) ? text : text.Substring(0, openingIndex);
				text = (openingIndex == -1) ? string.Empty : text.Substring(openingIndex);

				segment = NGUITools.AddChild(root);
				segment.name = "Text";
				UILabel label = segment.AddComponent<UILabel>();
				label.text = labelText;
				label.pivot = UIWidget.Pivot.Left;
				if (completed)
				{
					label.color = Color.green;
				}
			}
			x = PlaceSegment(segment, size, x, ref y, maxWidth) + Tweakables.challengesSpaceBetweenAvatarsAndText;
		}
	}

	// Puts a segment after the previous ones (on a new line past maxWidth) and gives where the next one starts
	private float PlaceSegment(GameObject segment, float size, float x, ref float y, float maxWidth)
	{
		segment.transform.localScale = new Vector3(size, size, 1.0f);
		float width = NGUIMath.CalculateRelativeWidgetBounds(segment.transform).size.x * size;

		if (maxWidth > 0.0f && x > 0.0f && x + width > maxWidth)
		{
			x = 0.0f;
			y -= size;
		}

		segment.transform.localPosition = new Vector3(x, y, 0.0f);
		return x + width;
	}
}
