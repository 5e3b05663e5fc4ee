/*
 * Walks the frontend screens as a player does, by clicks and Escape, and checks menu states,
 * purchases and what the profile keeps after a relaunch. Tests reach their screen through
 * ToMainMenu, which also closes the cross promo popup, and Arrive waits for a menu state and then
 * lets the screen settle. Before each purchase the wallet is set to an exact amount, so the price
 * follows from what is left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Frontend jobs, part A: moving between screens, fighters, train, skins and trophies, clicked as a player does.
public class MenuTests
{
	const string Screens = "FrontendScene/";

	static MenuManager.EMenuState State
	{
		get { return MenuManager.getInstance().menuState; }
	}

	static void Arrive(MenuManager.EMenuState state)
	{
		// Waits up to 3 s for the state, then half a second more for the new screen's objects.
		Play.Until(() => State == state, 3f);
		Play.Wait(0.5f);
	}

	static PopUpMainPanel.EPopUpType PopUp
	{
		get { return MenuManager.getInstance().popUpType; }
	}

	// From Welcome to the main menu, closing the news popup that the first visit brings.
	static void ToMainMenu()
	{
		Play.Click(Screens + "WelcomeScreen/PlayButton");
		Arrive(MenuManager.EMenuState.MainMenuScene);
		// The cross promo popup can take up to 10 s to show; Escape closes it, and the helper then
		// waits until no popup is open.
		Play.Until(() => PopUp == PopUpMainPanel.EPopUpType.CrossPromo, 10f);
		Play.Key(KeyCode.Escape);
		Play.Until(() => PopUp == PopUpMainPanel.EPopUpType.NoPopUp, 3f);
	}

	[Fact]
	public void ButtonsLeadToFightersAndTrainAndEscapeGoesBackThenAsksToQuit()
	{
		Play.ToWelcome();
		ToMainMenu();
		Play.Click(Screens + "MainMenuScreen/FightersButton");
		Arrive(MenuManager.EMenuState.FightersScene);
		Play.Click(Screens + "FightersScreen/FightersScrollViewPanel/FightersScrollViewPanelContent/CharacterItem0/UnlockedElements/TrainButton");
		Arrive(MenuManager.EMenuState.TrainScene);

		Play.Key(KeyCode.Escape);
		Arrive(MenuManager.EMenuState.FightersScene);
		Play.Key(KeyCode.Escape);
		Arrive(MenuManager.EMenuState.MainMenuScene);
		Play.Key(KeyCode.Escape);
		Arrive(MenuManager.EMenuState.WelcomeScene);
		// Escape on the Welcome screen doesn't leave the game; it shows the quit confirmation
		// popup.
		Play.Key(KeyCode.Escape);
		Play.Wait(1f);
		Assert.Equal(PopUpMainPanel.EPopUpType.QuitGameConfirmation, PopUp);
		Assert.NotNull(GameObject.Find("QuitGameConfirmation(Clone)"));
	}

	// The path of the fighters screen's item for that character.
	static string FighterItem(string character)
	{
		// Finds the item by its character, because the path needs the object's actual name; First
		// throws if no item holds that character.
		FighterDraggableItem item = Object.FindObjectsOfType<FighterDraggableItem>().First(i => i.currentCharacter == character);
		return Screens + "FightersScreen/FightersScrollViewPanel/FightersScrollViewPanelContent/" + item.name;
	}

	static void ToFighters()
	{
		Play.ToWelcome();
		ToMainMenu();
		Play.Click(Screens + "MainMenuScreen/FightersButton");
		Arrive(MenuManager.EMenuState.FightersScene);
	}

	[Fact]
	public void BuyingALockedFighterWithFistsUnlocksItAndItCanBeSelected()
	{
		ToFighters();
		// Adds the difference, which may be negative, so the wallet holds exactly 15 fists; with 5
		// left after the buy, gina costs 10.
		Play.Profile.addMoneyFist(15 - Play.Profile.getMoneyFist());
		Play.Click(FighterItem("gina") + "/LockedElements/buyButton");
		Assert.Equal(5, Play.Profile.getMoneyFist());
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, Play.Profile.getCharacter("gina").statusLocked);

		Play.Click(FighterItem("gina") + "/SelectButton");
		Play.Relaunch();
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, Play.Profile.getCharacter("gina").statusLocked);
		Assert.Equal(5, Play.Profile.getMoneyFist());
		Assert.Equal("gina", Play.Profile.GetSelectedCharacter());
	}

	[Fact]
	public void WithTooFewFistsTheFighterStaysLocked()
	{
		ToFighters();
		// 9 fists, one short of the price of 10, leave both the wallet and the lock unchanged.
		Play.Profile.addMoneyFist(9 - Play.Profile.getMoneyFist());
		Play.Click(FighterItem("gina") + "/LockedElements/buyButton");
		Assert.Equal(9, Play.Profile.getMoneyFist());
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, Play.Profile.getCharacter("gina").statusLocked);
	}

	// A tap on one of a list's items, which all bear the same name.
	static void Tap(Component item)
	{
		// DontRequireReceiver avoids an error when the object has no OnClick handler.
		item.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Play.Wait(0.5f);
	}

	static PlayerAttack Attack(string name)
	{
		return Play.Profile.getCharacter("parker").attackList.First(a => a.attackName == name);
	}

	[Fact]
	public void APowerMoveBoughtWithCoinsAndEquippedInASlotIsSaved()
	{
		ToFighters();
		// Wallet set to 600; with 100 left after the relaunch, dragon punch cost 500.
		Play.Profile.addMoneyCoin(600 - Play.Profile.getMoneyCoin());
		Play.Click(FighterItem("parker") + "/UnlockedElements/TrainButton");
		Arrive(MenuManager.EMenuState.TrainScene);
		Play.Click(Screens + "TrainScreen/AttackList/TrainAttackItem(Clone)#5");   // sweep, uppercut, spin kick, rising knee, dragon punch
		Play.Click(Screens + "TrainScreen/UnlockedAttackPanel/NotBoughtPanel/BuyButton");
		Play.Click(Screens + "TrainScreen/UnlockedAttackPanel/BoughtPanel/EquipButton");
		Play.Click(Screens + "TrainScreen/AssignedMovesUIRoot/Move2/Button");

		Play.Relaunch();
		Assert.Equal(100, Play.Profile.getMoneyCoin());
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, Attack("dragon_punch").statusLocked);
		Assert.True(Attack("dragon_punch").isAssigned);
		Assert.Equal(PlayerAttack.EPowerMoveTouchType.UpUp, Attack("dragon_punch").touchType);
		// The uppercut, which held the up-up slot before, is no longer assigned.
		Assert.False(Attack("uppercut").isAssigned);
	}

	[Fact]
	public void ASkinBoughtAndEquippedIsTheCharactersSavedSkin()
	{
		Play.ToWelcome();
		// Wallet set to 2500; with 500 left after buying, the parker_black skin cost 2000.
		Play.Profile.addMoneyCoin(2500 - Play.Profile.getMoneyCoin());
		ToMainMenu();
		Play.Click(Screens + "MainMenuScreen/ShopButton");
		Arrive(MenuManager.EMenuState.ShopScene);
		Play.Click(Screens + "ShopScene/SkinsButton");
		Arrive(MenuManager.EMenuState.SkinsScene);
		Tap(Object.FindObjectsOfType<SkinItem>().First(i => i.itemName == "parker_black"));
		Play.Click(Screens + "SkinsScene/notBoughtPanel/buyButton");
		Play.Click(Screens + "SkinsScene/boughtPanel/equipButton");

		Play.Relaunch();
		Assert.Equal(500, Play.Profile.getMoneyCoin());
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, Play.Profile.GetStatusLockedForSkin("parker_black", PlayerParameters.EStatusLocked.Locked));
		Assert.Equal("parker_black", Play.Profile.getCharacter("parker").currentSkin);
	}

	[Fact]
	public void TheTrophiesScreenListsTheTrophiesAndOneOpensItsDetail()
	{
		Play.ToWelcome();
		ToMainMenu();
		Play.Click(Screens + "MainMenuScreen/TrophiesButton");
		Arrive(MenuManager.EMenuState.TrophiesScene);
		Assert.Equal(3, Object.FindObjectsOfType<NewMenuTrophieItem>().Length);

		// Clicks the first trophy on the shelf, whose detail panel's locked section must carry a
		// description.
		Play.Click(Screens + "TrophiesScene/trophieShelf/TrophieDarkBg(Clone)/NewMenuTrophieItem(Clone)");
		GameObject detail = GameObject.Find(Screens + "TrophiesScene/trophieDetailPanel");
		Assert.NotNull(detail);
		UILabel description = detail.transform.Find("lockedPanel/challengeDescriptionContainer").GetComponentInChildren<UILabel>();
		Assert.False(string.IsNullOrEmpty(description.text));

		Play.Key(KeyCode.Escape);
		Play.Wait(0.5f);
		// Escape closes only the detail panel, and the menu stays on the trophies screen.
		Assert.False(detail.activeSelf);
		Assert.Equal(MenuManager.EMenuState.TrophiesScene, State);
	}
}
