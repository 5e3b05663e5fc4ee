/*
 * Each test starts a new profile file through Play.ToWelcome, then reaches a screen by clicking
 * scene objects by path. It waits on MenuManager's menu state and then checks the results on
 * shared singletons: the PlayerParameters profile, SoundManager, Localization, Tweakables and
 * EngineLoop.openedUrls. Play.Click fails the test when its path finds nothing, so every popup
 * clicked here must actually appear. The tests share these singletons and the Play.prefsPath
 * field, and Play.cs turns off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Frontend jobs, part B: shop, options, language, credits and external links, clicked as a player does.
public class OptionsTests
{
	// From a fresh profile to the Other screen (Welcome's Other button).
	static void ToOther()
	{
		Play.ToWelcome();
		Play.Click("FrontendScene/WelcomeScreen/OtherButton");
		// Until steps frames of 1/30 s for up to 2 s and fails with the host state if Other is not
		// reached.
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.OtherScene, 2f);
	}

	// From a fresh profile through the main menu to the boosters shop, its first-time information closed.
	static void ToBoosters()
	{
		Play.ToWelcome();
		Play.Click("FrontendScene/WelcomeScreen/PlayButton");
		// Because Click asserts that the object exists, this step requires the cross-promo popup
		// to open after Play on a fresh profile.
		Play.Click(Play.Popups + "CrossPromoPanel(Clone)/CancelButton");
		Play.Click("FrontendScene/MainMenuScreen/ShopButton");
		Play.Click("FrontendScene/ShopScene/ItemsButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.ShopDetailScene, 2f);
		// The first visit to the shop detail screen must show this information popup, or Click
		// fails.
		Play.Click(Play.Popups + "InformationPanel(Clone)/ValidateButton");
	}

	[Fact]
	public void ShopSellsABoosterForCoinsAndRefusesARealMoneyPack()
	{
		ToBoosters();
		// Coins are read after the top-up, so the expected balance after buying the 300-coin
		// booster is exactly coins - 300.
		Play.Profile.addMoneyCoin(1000);
		int coins = Play.Profile.getMoneyCoin();
		// The item is found by its itemName rather than its object name, and that object's name is
		// then used to build the click path.
		GameObject health = GameObject.Find("FrontendScene/ShopDetailScene/purchaseList").GetComponentsInChildren<PurchaseItem>().First(i => i.itemName == "health").gameObject;
		Play.Click("FrontendScene/ShopDetailScene/purchaseList/" + health.name + "/bgCollider");
		Play.Click("FrontendScene/ShopDetailScene/purchaseButton");
		Assert.Equal(1, Play.Profile.GetItemAmount("health"));
		Assert.Equal(coins - 300, Play.Profile.getMoneyCoin());

		// Escape goes back to the shop screen, and the half-second wait lets the menu settle
		// before the Comfort button is clicked.
		Play.Key(KeyCode.Escape);
		Play.Wait(0.5f);
		Play.Click("FrontendScene/ShopScene/ComfortButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.ShopDetailScene, 2f);
		Play.Click("FrontendScene/ShopDetailScene/purchaseButton");
		Assert.Equal("This purchase is not available right now.", GameObject.Find(Play.Popups + "InformationPanel(Clone)/contentLabel").GetComponent<UILabel>().text);
		Assert.Equal(0, Play.Profile.GetItemAmount("comfort_coins_pack"));
	}

	[Fact]
	public void ABoosterCostingMoreFistsThanOwnedIsNotSold()
	{
		ToBoosters();
		// Adding the difference sets the fist balance to exactly 4; for example, with 10 owned it
		// adds -6.
		Play.Profile.addMoneyFist(4 - Play.Profile.getMoneyFist());
		Play.Click("FrontendScene/ShopDetailScene/purchaseButton");	// superMultiplier, first and selected, costs 5 fists
		Assert.Equal(0, Play.Profile.GetItemAmount("superMultiplier"));
		// The unchanged balance of 4 shows that the refused purchase charged nothing.
		Assert.Equal(4, Play.Profile.getMoneyFist());
	}

	[Fact]
	public void OptionsSlidersSetTheVolumesAndTheControlModeSwitches()
	{
		ToOther();
		Play.Click("FrontendScene/OtherScreen/optionsButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.OtherOptionsScene, 2f);
		// Slide returns false when the slider is not found, so each Assert.True checks that the
		// slider exists.
		Assert.True(GameHost.Slide("FrontendScene/OtherOptionsScreen/MusicSlider", 0.25f));
		Assert.True(GameHost.Slide("FrontendScene/OtherOptionsScreen/SoundSlider", 0.5f));
		Assert.Equal(0.25f, SoundManager.Instance.volumeMusic);
		Assert.Equal(0.5f, SoundManager.Instance.volumeSound);

		// Reading the current mode lets the test click the opposite button and pass from either
		// starting mode.
		bool thumbs = Tweakables.useThumbControls;
		Play.Click("FrontendScene/OtherOptionsScreen/ControlsButton");
		Play.Click(thumbs ? "FrontendScene/OtherOptionsScreen/controlsPanel/fingersControlsButton" : "FrontendScene/OtherOptionsScreen/controlsPanel/thumbsControlsButton");
		Assert.Equal(!thumbs, Tweakables.useThumbControls);
	}

	[Fact]
	public void RestorePurchasesSaysInASentenceThatNothingWasRestored()
	{
		ToOther();
		Play.Click("FrontendScene/OtherScreen/optionsButton");
		Play.Click("FrontendScene/OtherOptionsScreen/restorePurchaseButton");
		// The popup's texts must be exactly these three strings in this order.
		Assert.Equal(new[] { "Restore purchases", "Your purchases could not be restored.", "OK" }, GameHost.Texts(Play.Popups + "InformationPanel(Clone)"));
	}

	[Fact]
	public void ChosenLanguageIsUsedAndKept()
	{
		ToOther();
		Play.Click("FrontendScene/OtherScreen/optionsButton");
		Play.Click("FrontendScene/OtherOptionsScreen/languageButton");
		Play.Wait(0.5f);
		Play.Click(Play.Popups + "LanguagePanel(Clone)/languagesSection/LanguageItem(Clone)#2");
		Play.Click(Play.Popups + "LanguagePanel(Clone)/ValidateButton");
		Assert.Equal("French", Localization.instance.currentLanguage);
		// The choice is stored under the "language" key in the prefs file, which Relaunch reuses.
		Assert.Equal("French", PlayerPrefs.GetString("language"));
		Assert.StartsWith("Bienvenue", Play.Profile.GetNews());   // the news follow the language

		// Relaunch starts again on the same prefsPath, so the language must be loaded back from
		// the saved prefs.
		Play.Relaunch();
		Play.Until(() => EngineLoop.loadedLevelName == "FrontendScene", 5f);
		Assert.Equal("French", Localization.instance.currentLanguage);
	}

	[Fact]
	public void TappingACreditsCharacterShowsItsCredits()
	{
		ToOther();
		Play.Click("FrontendScene/OtherScreen/creditsButton");
		Play.Until(() => MenuManager.getInstance().menuState == MenuManager.EMenuState.OtherCreditsScene, 2f);
		UILabel label = GameObject.Find("FrontendScene/OtherCreditsScreen/textPanel/Text/creditsLabel").GetComponent<UILabel>();
		// Before any character is tapped, the label shows the localized other_credits_cnc text.
		Assert.Equal(Localization.instance.Get("other_credits_cnc"), label.text);
		Play.Click("FrontendScene/OtherCreditsScreen/Characters/gina");
		Assert.Equal("Gina - the acrobat.", label.text);
	}

	[Fact]
	public void RateAndFacebookOpenTheirLinks()
	{
		ToOther();
		// Clearing the list means only the URLs opened by these two clicks are compared, in click
		// order.
		EngineLoop.openedUrls.Clear();
		Play.Click("FrontendScene/OtherScreen/CCSection/RateButton");
		Play.Click("FrontendScene/OtherScreen/CCSection/FacebookButton");
		Assert.Equal(new[] { Tweakables.appRateLink, Tweakables.facebookLink }, EngineLoop.openedUrls);
	}
}
