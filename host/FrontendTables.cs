// The host's tables for the frontend: FrontendScene with one screen per menu state, the popup root and panels, and the
// prefabs that the menus load (see GameHost.cs for the format).
using System.Collections.Generic;

public static partial class GameHost
{
	static readonly Dictionary<string, string[]> frontendScenes = new Dictionary<string, string[]>
	{
		{ "FrontendScene", new[] {
			// menu tutorials: a copy of the tuto's button over the screens; placed before FrontendSceneManager, so that
			// its Start (which hides it) runs before FrontendSceneManager.Init can show it
			"FrontendTutosPanel:FrontendTutosPanel", "FrontendTutosPanel/Camera:Camera", "FrontendTutosPanel/rootPanel:UIPanel",
			"FrontendTutosPanel/rootPanel/tutoExplanation/explanationLabel:UILabel",
			"FrontendTutosPanel.rootPanel=FrontendTutosPanel/rootPanel", "FrontendTutosPanel.tutoExplanation=FrontendTutosPanel/rootPanel/tutoExplanation",
			"FrontendTutosPanel.explanationLabel=FrontendTutosPanel/rootPanel/tutoExplanation/explanationLabel",
			"FrontendTutosPanel.FightersButton=FrontendScene/MainMenuScreen/FightersButton",
			"FrontendTutosPanel.buyPowerMoveButton=FrontendScene/TrainScreen/UnlockedAttackPanel/NotBoughtPanel/BuyButton",
			"FrontendTutosPanel.equipPowerMoveButton=FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel/EquipButton",
			"FrontendTutosPanel.assignedMovesPanelButton1=FrontendScene/TrainScreen/AssignedMovesUIRoot/Move1/Button",
			"FrontendScene:FrontendSceneManager",
			// one screen per menu state (inactive: FrontendSceneManager.Init activates MenuManager.newFrontendScene)
			"!FrontendScene/WelcomeScreen:MenuScene,UIPanel",
			"!FrontendScene/MainMenuScreen:MainMenuScene,UIPanel",
			"!FrontendScene/OtherScreen:OtherScene,UIPanel",
			"!FrontendScene/OtherOptionsScreen:MenuSceneOtherOptions,UIPanel",
			"!FrontendScene/OtherCreditsScreen:MenuSceneOtherCredits,UIPanel",
			"!FrontendScene/OtherSelectionScreen:MenuSceneOther,UIPanel",
			"!FrontendScene/OtherAccountScreen:MenuSceneOther,UIPanel",
			"!FrontendScene/KingOfTheTowerScreen:KingOfTheTowerScene,UIPanel",
			"!FrontendScene/FightersScreen:FightersScene,UIPanel",
			"!FrontendScene/TrainScreen:TrainScene,UIPanel",
			"!FrontendScene/ShopScene:ShopScene,UIPanel",
			"!FrontendScene/ShopDetailScene:ShopDetailScene,UIPanel",
			"!FrontendScene/NewsScene:NewsScene,UIPanel",
			"!FrontendScene/TrophiesScene:TrophiesScene,UIPanel",
			"!FrontendScene/SkinsScene:SkinsScene,UIPanel",
			"FrontendScene/PlayingPawn",
			"FrontendScene.WelcomeScreen=FrontendScene/WelcomeScreen",
			"FrontendScene.MainMenuScreen=FrontendScene/MainMenuScreen",
			"FrontendScene.OtherScreen=FrontendScene/OtherScreen",
			"FrontendScene.OtherOptionsScreen=FrontendScene/OtherOptionsScreen",
			"FrontendScene.OtherCreditsScreen=FrontendScene/OtherCreditsScreen",
			"FrontendScene.OtherSelectionScreen=FrontendScene/OtherSelectionScreen",
			"FrontendScene.OtherAccountScreen=FrontendScene/OtherAccountScreen",
			"FrontendScene.KingOfTheTowerScreen=FrontendScene/KingOfTheTowerScreen",
			"FrontendScene.FightersScreen=FrontendScene/FightersScreen",
			"FrontendScene.TrainScreen=FrontendScene/TrainScreen",
			"FrontendScene.ShopScene=FrontendScene/ShopScene",
			"FrontendScene.ShopDetailScene=FrontendScene/ShopDetailScene",
			"FrontendScene.NewsScene=FrontendScene/NewsScene",
			"FrontendScene.TrophiesScene=FrontendScene/TrophiesScene",
			"FrontendScene.SkinsScene=FrontendScene/SkinsScene",
			"FrontendScene.PlayingPawn=FrontendScene/PlayingPawn",

			// Welcome: base MenuScene buttons
			"FrontendScene/WelcomeScreen/PlayButton>FrontendScene/WelcomeScreen.GoToMainScene",
			"FrontendScene/WelcomeScreen/OptionsButton>FrontendScene/WelcomeScreen.OnOptions",
			"FrontendScene/WelcomeScreen/OtherButton>FrontendScene/WelcomeScreen.OnOther",
			// hidden rewards: elements that a tap switches; each gives a fist the first time
			"FrontendScene/WelcomeScreen/lamp:WelcomeInteractivObject,BoxCollider,UIButtonMessage", "FrontendScene/WelcomeScreen/lamp/Sprite:UISprite",
			"FrontendScene/WelcomeScreen/lamp.isHiddenReward=1", "FrontendScene/WelcomeScreen/lamp.hiddenRewardName='lamp", "FrontendScene/WelcomeScreen/lamp.functionName='OnTap",
			"FrontendScene/WelcomeScreen/cat:WelcomeInteractiveAnimation,BoxCollider,UIButtonMessage", "FrontendScene/WelcomeScreen/cat/Sprite:UISprite,UISpriteAnimation",
			"FrontendScene/WelcomeScreen/cat.isHiddenReward=1", "FrontendScene/WelcomeScreen/cat.hiddenRewardName='cat", "FrontendScene/WelcomeScreen/cat.functionName='OnTap",
			"FrontendScene/WelcomeScreen/cat.initiallyActive=0",

			// Main menu
			"FrontendScene/MainMenuScreen/panelGamesScrollView:UIPanel,UIDraggablePanel",
			"FrontendScene/MainMenuScreen/newsLabelContainer:TweenPosition",
			"FrontendScene/MainMenuScreen/newsLabelContainer/newsLabel:UILabel",
			"FrontendScene/MainMenuScreen/fakeCCButtonUnlockSprite:UISprite",
			"FrontendScene/MainMenuScreen.panelGamesScrollView=FrontendScene/MainMenuScreen/panelGamesScrollView",
			"FrontendScene/MainMenuScreen.newsLabelContainer=FrontendScene/MainMenuScreen/newsLabelContainer",
			"FrontendScene/MainMenuScreen.fakeCCButtonUnlockSprite=FrontendScene/MainMenuScreen/fakeCCButtonUnlockSprite",
			"FrontendScene/MainMenuScreen/ccExplanation:TweenScale",
			"FrontendScene/MainMenuScreen/scrollViewTitle/Sprite:UISprite",
			"FrontendScene/MainMenuScreen.scrollViewTitle=FrontendScene/MainMenuScreen/scrollViewTitle",
			"FrontendScene/MainMenuScreen.ccExplanationTweener=FrontendScene/MainMenuScreen/ccExplanation",
			"FrontendScene/MainMenuScreen.towerGameItemPrefab=@Menu/TowerGameItem",
			"FrontendScene/MainMenuScreen/NewsButton>FrontendScene/MainMenuScreen.OnNews",
			"FrontendScene/MainMenuScreen/FightersButton>FrontendScene/MainMenuScreen.OnFighters",
			"FrontendScene/MainMenuScreen/ShopButton>FrontendScene/MainMenuScreen.OnShop",
			"FrontendScene/MainMenuScreen/TrophiesButton>FrontendScene/MainMenuScreen.OnTrophies",
			"FrontendScene/MainMenuScreen/SoloButton>FrontendScene/MainMenuScreen.OnGameModeSolo",
			"FrontendScene/MainMenuScreen/comboCrewButton:UIImageButton,BoxCollider", "FrontendScene/MainMenuScreen/comboCrewButton>FrontendScene/MainMenuScreen.OnNewCrewGameButtonPressed",
			"FrontendScene/MainMenuScreen.comboCrewButton=FrontendScene/MainMenuScreen/comboCrewButton",
			"FrontendScene/MainMenuScreen/manageCrewButton:UIImageButton,BoxCollider", "FrontendScene/MainMenuScreen/manageCrewButton>FrontendScene/MainMenuScreen.OnManageCrew",
			"FrontendScene/MainMenuScreen.manageCrewButton=FrontendScene/MainMenuScreen/manageCrewButton",
			"FrontendScene/MainMenuScreen/LeaderboardsButton>FrontendScene/MainMenuScreen.OnLeaderboardsMulti",
			"FrontendScene/MainMenuScreen/otherButton>FrontendScene/MainMenuScreen.OnOther",
			"FrontendScene/MainMenuScreen/otherButton/Sprite:UISprite",
			"FrontendScene/MainMenuScreen.otherButton=FrontendScene/MainMenuScreen/otherButton",

			// Other: sections of links, and the buttons to the sub-screens
			"FrontendScene/OtherScreen/optionsButton:UIImageButton,BoxCollider", "FrontendScene/OtherScreen/optionsButton>FrontendScene/OtherScreen.OnOptions",
			"FrontendScene/OtherScreen/accountButton:UIImageButton,BoxCollider", "FrontendScene/OtherScreen/accountButton>FrontendScene/OtherScreen.OnAccount",
			"FrontendScene/OtherScreen/creditsButton:UIImageButton,BoxCollider", "FrontendScene/OtherScreen/creditsButton>FrontendScene/OtherScreen.OnCredits",
			"FrontendScene/OtherScreen/SelectionButton>FrontendScene/OtherScreen.OnSelection",
			"FrontendScene/OtherScreen/CCSection/RateButton>FrontendScene/OtherScreen.OnRateCombo",
			"FrontendScene/OtherScreen/CCSection/FacebookButton>FrontendScene/OtherScreen.OnFB",
			"FrontendScene/OtherScreen/CCSection/TwitterButton>FrontendScene/OtherScreen.OnTwitter",
			"FrontendScene/OtherScreen/NORRELIASection/SquidsButton>FrontendScene/OtherScreen.OnSquids",
			"FrontendScene/OtherScreen/NORRELIASection/SquidsWWButton>FrontendScene/OtherScreen.OnSquidsWW",
			"FrontendScene/OtherScreen.optionsButton=FrontendScene/OtherScreen/optionsButton",
			"FrontendScene/OtherScreen.accountButton=FrontendScene/OtherScreen/accountButton",
			"FrontendScene/OtherScreen.creditsButton=FrontendScene/OtherScreen/creditsButton",
			"FrontendScene/OtherScreen.CCSection=FrontendScene/OtherScreen/CCSection",
			"FrontendScene/OtherScreen.NORRELIASection=FrontendScene/OtherScreen/NORRELIASection",

			// Options (restore purchases, volume, language): the code disables these buttons, hence UIImageButton+BoxCollider
			"FrontendScene/OtherOptionsScreen/ControlsButton>FrontendScene/OtherOptionsScreen.OnControl",
			"!FrontendScene/OtherOptionsScreen/controlsPanel",
			"FrontendScene/OtherOptionsScreen/controlsPanel/fingersControlsButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/controlsPanel/fingersControlsButton>FrontendScene/OtherOptionsScreen.SwitchControlMode",
			"FrontendScene/OtherOptionsScreen/controlsPanel/thumbsControlsButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/controlsPanel/thumbsControlsButton>FrontendScene/OtherOptionsScreen.SwitchControlMode",
			"FrontendScene/OtherOptionsScreen/controlsPanel/CloseButton>FrontendScene/OtherOptionsScreen.OnCloseControls",
			"FrontendScene/OtherOptionsScreen/HelpButton>FrontendScene/OtherOptionsScreen.OnTutoPressed",
			"!FrontendScene/OtherOptionsScreen/helpPanel",
			"FrontendScene/OtherOptionsScreen/helpPanel/contentContainer",
			"FrontendScene/OtherOptionsScreen/helpPanel/leftArrow>FrontendScene/OtherOptionsScreen.OnPreviousHelp",
			"FrontendScene/OtherOptionsScreen/helpPanel/rightArrow:TweenScale", "FrontendScene/OtherOptionsScreen/helpPanel/rightArrow>FrontendScene/OtherOptionsScreen.OnNextHelp",
			"FrontendScene/OtherOptionsScreen/helpPanel/CloseButton>FrontendScene/OtherOptionsScreen.OnCloseHelp",
			"FrontendScene/OtherOptionsScreen/restorePurchaseButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/restorePurchaseButton>FrontendScene/OtherOptionsScreen.OnRestorePurchases",
			"FrontendScene/OtherOptionsScreen/languageButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/languageButton>FrontendScene/OtherOptionsScreen.OnLanguage",
			"FrontendScene/OtherOptionsScreen/androidMailContactButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/androidMailContactButton>FrontendScene/OtherOptionsScreen.OnQuestionPressed",
			"FrontendScene/OtherOptionsScreen/androidResetGameButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/androidResetGameButton>FrontendScene/OtherOptionsScreen.OnResetPPPressed",
			"FrontendScene/OtherOptionsScreen/androidAchievementButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/androidAchievementButton>FrontendScene/OtherOptionsScreen.OnAchievementsGP",
			"FrontendScene/OtherOptionsScreen/androidLeaderboardButton:UIImageButton,BoxCollider", "FrontendScene/OtherOptionsScreen/androidLeaderboardButton>FrontendScene/OtherOptionsScreen.OnLeaderboardsGP",
			"FrontendScene/OtherOptionsScreen/MusicSlider:UISlider,VolumeSlider", "FrontendScene/OtherOptionsScreen/MusicSlider.audioType='Music",
			"FrontendScene/OtherOptionsScreen/MusicSlider.eventReceiver=FrontendScene/OtherOptionsScreen",
			"FrontendScene/OtherOptionsScreen/MusicSlider.functionName='OnMusicSliderChange",
			"FrontendScene/OtherOptionsScreen/SoundSlider:UISlider,VolumeSlider", "FrontendScene/OtherOptionsScreen/SoundSlider.audioType='Sound",
			"FrontendScene/OtherOptionsScreen/SoundSlider.eventReceiver=FrontendScene/OtherOptionsScreen",
			"FrontendScene/OtherOptionsScreen/SoundSlider.functionName='OnSoundSliderChange",
			"FrontendScene/OtherOptionsScreen.controlsPanel=FrontendScene/OtherOptionsScreen/controlsPanel",
			"FrontendScene/OtherOptionsScreen.fingersControlsButton=FrontendScene/OtherOptionsScreen/controlsPanel/fingersControlsButton",
			"FrontendScene/OtherOptionsScreen.thumbsControlsButton=FrontendScene/OtherOptionsScreen/controlsPanel/thumbsControlsButton",
			"FrontendScene/OtherOptionsScreen.helpPanel=FrontendScene/OtherOptionsScreen/helpPanel",
			"FrontendScene/OtherOptionsScreen.contentContainer=FrontendScene/OtherOptionsScreen/helpPanel/contentContainer",
			"FrontendScene/OtherOptionsScreen.leftArrow=FrontendScene/OtherOptionsScreen/helpPanel/leftArrow",
			"FrontendScene/OtherOptionsScreen.rightArrow=FrontendScene/OtherOptionsScreen/helpPanel/rightArrow",
			"FrontendScene/OtherOptionsScreen.restorePurchaseButton=FrontendScene/OtherOptionsScreen/restorePurchaseButton",
			"FrontendScene/OtherOptionsScreen.languageButton=FrontendScene/OtherOptionsScreen/languageButton",
			"FrontendScene/OtherOptionsScreen.androidMailContactButton=FrontendScene/OtherOptionsScreen/androidMailContactButton",
			"FrontendScene/OtherOptionsScreen.androidResetGameButton=FrontendScene/OtherOptionsScreen/androidResetGameButton",
			"FrontendScene/OtherOptionsScreen.androidAchievementButton=FrontendScene/OtherOptionsScreen/androidAchievementButton",
			"FrontendScene/OtherOptionsScreen.androidLeaderboardButton=FrontendScene/OtherOptionsScreen/androidLeaderboardButton",

			// Credits: the label's parent moves with TweenPosition; tapping a character
			"FrontendScene/OtherCreditsScreen/textPanel:UIPanel",
			"FrontendScene/OtherCreditsScreen/textPanel/Text:TweenPosition",
			"FrontendScene/OtherCreditsScreen/textPanel/Text/creditsLabel:UILabel",
			"FrontendScene/OtherCreditsScreen.textPanel=FrontendScene/OtherCreditsScreen/textPanel",
			"FrontendScene/OtherCreditsScreen.creditsLabel=FrontendScene/OtherCreditsScreen/textPanel/Text/creditsLabel",
			"FrontendScene/OtherCreditsScreen/Characters/parker:CreditsCharacter,UISprite,BoxCollider,UIButtonMessage",
			"FrontendScene/OtherCreditsScreen/Characters/parker.character='parker",
			"FrontendScene/OtherCreditsScreen/Characters/parker.functionName='OnTap",
			"FrontendScene/OtherCreditsScreen/Characters/gina:CreditsCharacter,UISprite,BoxCollider,UIButtonMessage",
			"FrontendScene/OtherCreditsScreen/Characters/gina.character='gina",
			"FrontendScene/OtherCreditsScreen/Characters/gina.functionName='OnTap",
			"FrontendScene/OtherCreditsScreen/Characters/dolph:CreditsCharacter,UISprite,BoxCollider,UIButtonMessage",
			"FrontendScene/OtherCreditsScreen/Characters/dolph.character='dolph",
			"FrontendScene/OtherCreditsScreen/Characters/dolph.functionName='OnTap",
			"FrontendScene/OtherCreditsScreen/Characters/sammo:CreditsCharacter,UISprite,BoxCollider,UIButtonMessage",
			"FrontendScene/OtherCreditsScreen/Characters/sammo.character='sammo",
			"FrontendScene/OtherCreditsScreen/Characters/sammo.functionName='OnTap",

			// Selection: MenuSceneOther's Google Play buttons
			"FrontendScene/OtherSelectionScreen/AchievementsButton>FrontendScene/OtherSelectionScreen.OnAchievementsGP",
			"FrontendScene/OtherSelectionScreen/LeaderboardsButton>FrontendScene/OtherSelectionScreen.OnLeaderboardsGP",

			// Account: ConnexionPanel; the three inputs submit (typed text + "\n") to it
			"FrontendScene/OtherAccountScreen/ConnexionPanel:ConnexionPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLabelPanel/Label:UILabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBUnloggedPanel/LoginButton>FrontendScene/OtherAccountScreen/ConnexionPanel.OnLogin",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBUnloggedPanel/RegisterButton>FrontendScene/OtherAccountScreen/ConnexionPanel.OnRegister",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/LogoutButton>FrontendScene/OtherAccountScreen/ConnexionPanel.OnLogout",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/ResetGamesButton>FrontendScene/OtherAccountScreen/ConnexionPanel.OnResetGames",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/savePasswordButton:UIImageButton,BoxCollider", "FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/savePasswordButton>FrontendScene/OtherAccountScreen/ConnexionPanel.OnSavePassword",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/emailLabel:UILabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.emailLabel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/emailLabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/DisplayNameInput:UIInput",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/DisplayNameInput/userNameLabel:UILabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/DisplayNameInput.eventReceiver=FrontendScene/OtherAccountScreen/ConnexionPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/DisplayNameInput.functionName='OnNewDisplayNameSubmit",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/OldPasswordInput:UIInput",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/OldPasswordInput/oldPasswordLabel:UILabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/OldPasswordInput.eventReceiver=FrontendScene/OtherAccountScreen/ConnexionPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/OldPasswordInput.functionName='OnSubmitOldPassword",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/NewPasswordInput:UIInput",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/NewPasswordInput/newPasswordLabel:UILabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/NewPasswordInput.eventReceiver=FrontendScene/OtherAccountScreen/ConnexionPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/NewPasswordInput.functionName='OnConfirmNewPassword",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.CBLabelPanel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLabelPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.CBUnloggedPanel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBUnloggedPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.CBLoggedPanel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.savePasswordButton=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/savePasswordButton",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.userNameLabel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/DisplayNameInput/userNameLabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.oldPasswordLabel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/OldPasswordInput/oldPasswordLabel",
			"FrontendScene/OtherAccountScreen/ConnexionPanel.newPasswordLabel=FrontendScene/OtherAccountScreen/ConnexionPanel/CBLoggedPanel/NewPasswordInput/newPasswordLabel",

			// King of the Tower: the scroll panel and its floor list, the leaderboard, Fight and find-friend buttons, the
			// chapter and score prefabs
			"FrontendScene/KingOfTheTowerScreen/scrollPanel:UIPanel,UIDraggablePanel",
			"FrontendScene/KingOfTheTowerScreen/scrollPanel/FloorList",
			"FrontendScene/KingOfTheTowerScreen.scrollPanel=FrontendScene/KingOfTheTowerScreen/scrollPanel",
			"FrontendScene/KingOfTheTowerScreen.FloorList=FrontendScene/KingOfTheTowerScreen/scrollPanel/FloorList",
			"FrontendScene/KingOfTheTowerScreen/worldLBButton:UIImageButton,BoxCollider",
			"FrontendScene/KingOfTheTowerScreen/friendsLBButton:UIImageButton,BoxCollider",
			"FrontendScene/KingOfTheTowerScreen.worldLBButton=FrontendScene/KingOfTheTowerScreen/worldLBButton",
			"FrontendScene/KingOfTheTowerScreen.friendsLBButton=FrontendScene/KingOfTheTowerScreen/friendsLBButton",
			"FrontendScene/KingOfTheTowerScreen/worldLBButton>FrontendScene/KingOfTheTowerScreen.OnWorldLB",   // OnWorldLB switches the list
			"FrontendScene/KingOfTheTowerScreen/friendsLBButton>FrontendScene/KingOfTheTowerScreen.OnWorldLB",  // (the shown one's collider is off)
			"FrontendScene/KingOfTheTowerScreen/FightButton>FrontendScene/KingOfTheTowerScreen.OnFight",
			"FrontendScene/KingOfTheTowerScreen/findFriendButton:UIImageButton,BoxCollider", "FrontendScene/KingOfTheTowerScreen/findFriendButton/Background:UISprite",
			"FrontendScene/KingOfTheTowerScreen.findFriendButton=FrontendScene/KingOfTheTowerScreen/findFriendButton",
			"FrontendScene/KingOfTheTowerScreen.chapterItemPrefab=@Menu/ChapterItem",
			"FrontendScene/KingOfTheTowerScreen.scoreElementPrefab=@Menu/ScoreElement",
			// chapters "Chapter<i>" under FloorList, floors FloorList/Chapter<i>/floorsPanel/FloorMenuItem(Clone)/button

			// Fighters: the screen makes one FighterDraggableItem per character ("CharacterItem<i>")
			"FrontendScene/FightersScreen/FightersScrollViewPanel:UIPanel,UIDraggablePanel",
			"FrontendScene/FightersScreen/FightersScrollViewPanel/FightersScrollViewPanelContent",
			"FrontendScene/FightersScreen.FightersScrollViewPanel=FrontendScene/FightersScreen/FightersScrollViewPanel",
			"FrontendScene/FightersScreen.FightersScrollViewPanelContent=FrontendScene/FightersScreen/FightersScrollViewPanel/FightersScrollViewPanelContent",
			"FrontendScene/FightersScreen.FighterDraggableItemPrefab=@Menu/FighterDraggableItem",

			// Train: attack items made from a prefab; assigned-moves slots (touchType per slot)
			"FrontendScene/TrainScreen.TrainAttackItem=@Menu/TrainAttackItem",
			"FrontendScene/TrainScreen.subhitObjectPrefab=@Menu/TrainSubhitObject",
			"FrontendScene/TrainScreen/UnlockedAttackPanel/NotBoughtPanel/BuyButton>FrontendScene/TrainScreen.OnBuy",
			"FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel/EquipButton>FrontendScene/TrainScreen.OnEquip",
			"FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel/SwapButton>FrontendScene/TrainScreen.OnSwap",
			"FrontendScene/TrainScreen.UnlockedAttackPanel=FrontendScene/TrainScreen/UnlockedAttackPanel",
			"FrontendScene/TrainScreen.NotBoughtPanel=FrontendScene/TrainScreen/UnlockedAttackPanel/NotBoughtPanel",
			"FrontendScene/TrainScreen.BoughtPanel=FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel",
			"FrontendScene/TrainScreen.EquipButton=FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel/EquipButton",
			"FrontendScene/TrainScreen.SwapButton=FrontendScene/TrainScreen/UnlockedAttackPanel/BoughtPanel/SwapButton",
			"FrontendScene/TrainScreen/helpPanelButton>FrontendScene/TrainScreen.ShowHelp",
			"FrontendScene/TrainScreen.helpPanelButton=FrontendScene/TrainScreen/helpPanelButton",
			"FrontendScene/TrainScreen/helpPanel/CloseButton>FrontendScene/TrainScreen.OnCloseHelp",
			"FrontendScene/TrainScreen.helpPanel=FrontendScene/TrainScreen/helpPanel",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/CloseButton>FrontendScene/TrainScreen.OnCloseAssignedMoves",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move1:TrainAssignedPanelMove",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move1.touchType='DownDown",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move1/Button:BoxCollider,UILabel", "FrontendScene/TrainScreen/AssignedMovesUIRoot/Move1/Button>FrontendScene/TrainScreen.OnMoveChosen",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move2:TrainAssignedPanelMove",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move2.touchType='UpUp",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move2/Button:BoxCollider,UILabel", "FrontendScene/TrainScreen/AssignedMovesUIRoot/Move2/Button>FrontendScene/TrainScreen.OnMoveChosen",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move3:TrainAssignedPanelMove",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move3.touchType='LeftRight",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move3/Button:BoxCollider,UILabel", "FrontendScene/TrainScreen/AssignedMovesUIRoot/Move3/Button>FrontendScene/TrainScreen.OnMoveChosen",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move4:TrainAssignedPanelMove",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move4.touchType='RightLeft",
			"FrontendScene/TrainScreen/AssignedMovesUIRoot/Move4/Button:BoxCollider,UILabel", "FrontendScene/TrainScreen/AssignedMovesUIRoot/Move4/Button>FrontendScene/TrainScreen.OnMoveChosen",
			"FrontendScene/TrainScreen.AssignedMovesUIRoot=FrontendScene/TrainScreen/AssignedMovesUIRoot",
			"FrontendScene/TrainScreen.Move1=FrontendScene/TrainScreen/AssignedMovesUIRoot/Move1",
			"FrontendScene/TrainScreen.Move2=FrontendScene/TrainScreen/AssignedMovesUIRoot/Move2",
			"FrontendScene/TrainScreen.Move3=FrontendScene/TrainScreen/AssignedMovesUIRoot/Move3",
			"FrontendScene/TrainScreen.Move4=FrontendScene/TrainScreen/AssignedMovesUIRoot/Move4",

			// Shop
			"FrontendScene/ShopScene/ItemsButton>FrontendScene/ShopScene.OnItems",
			"FrontendScene/ShopScene/PerksButton>FrontendScene/ShopScene.OnPerks",
			"FrontendScene/ShopScene/ComfortButton>FrontendScene/ShopScene.OnComfort",
			"FrontendScene/ShopScene/SkinsButton>FrontendScene/ShopScene.OnSkins",
			"FrontendScene/ShopScene/CheatPacksButton>FrontendScene/ShopScene.OnCheatPacks",
			// ShopDetail: items "item<i>" under purchaseList (a tap on item<i>/bgCollider)
			"FrontendScene/ShopDetailScene/purchaseList",
			"FrontendScene/ShopDetailScene/purchaseButton:UIImageButton,BoxCollider", "FrontendScene/ShopDetailScene/purchaseButton>FrontendScene/ShopDetailScene.OnPurchase",
			"FrontendScene/ShopDetailScene.purchaseList=FrontendScene/ShopDetailScene/purchaseList",
			"FrontendScene/ShopDetailScene.purchaseButton=FrontendScene/ShopDetailScene/purchaseButton",
			"FrontendScene/ShopDetailScene.purchaseItemPrefab=@Menu/PurchaseItem",
			"FrontendScene/ShopDetailScene.purchaseItemUnlockSeparatorPrefab=@Menu/PurchaseItemUnlockSeparator",
			"FrontendScene/ShopDetailScene.shopFlyingItemPrefab=@Menu/ShopFlyingItem",
			// Skins: SkinItem(Clone) under skinsList (SkinItem.OnClick on the item itself)
			"FrontendScene/SkinsScene/skinsList",
			"FrontendScene/SkinsScene/notBoughtPanel/buyButton:UIImageButton,BoxCollider", "FrontendScene/SkinsScene/notBoughtPanel/buyButton>FrontendScene/SkinsScene.OnBuy",
			"FrontendScene/SkinsScene/boughtPanel/equipButton>FrontendScene/SkinsScene.OnEquip",
			"FrontendScene/SkinsScene.skinsList=FrontendScene/SkinsScene/skinsList",
			"FrontendScene/SkinsScene.notBoughtPanel=FrontendScene/SkinsScene/notBoughtPanel",
			"FrontendScene/SkinsScene.boughtPanel=FrontendScene/SkinsScene/boughtPanel",
			"FrontendScene/SkinsScene.buyButton=FrontendScene/SkinsScene/notBoughtPanel/buyButton",
			"FrontendScene/SkinsScene.equipButton=FrontendScene/SkinsScene/boughtPanel/equipButton",
			"FrontendScene/SkinsScene.skinItemPrefab=@Menu/SkinItem",

			// Trophies
			"FrontendScene/TrophiesScene.menuTrophieItemPrefab=@Menu/NewMenuTrophieItem",
			"FrontendScene/TrophiesScene.menuTrophiesDarkBgPrefab=@Menu/TrophieDarkBg",
			"FrontendScene/TrophiesScene/trophieShelf",
			"FrontendScene/TrophiesScene.trophieShelf=FrontendScene/TrophiesScene/trophieShelf",
			// the detail panel: a tap on it closes it; its unlocked panel's button opens the trophy's link
			"FrontendScene/TrophiesScene/trophieDetailPanel:TrophieDetailPanel,UISprite,BoxCollider",
			"FrontendScene/TrophiesScene/trophieDetailPanel/lockedPanel/challengeDescriptionContainer",
			"FrontendScene/TrophiesScene/trophieDetailPanel/unlockedPanel/gameName:UILabel",
			"FrontendScene/TrophiesScene/trophieDetailPanel/unlockedPanel/CheckItOutButton>FrontendScene/TrophiesScene/trophieDetailPanel.CheckItOut",
			"FrontendScene/TrophiesScene.trophieDetailPanel=FrontendScene/TrophiesScene/trophieDetailPanel",
			"FrontendScene/TrophiesScene/trophieDetailPanel.lockedPanel=FrontendScene/TrophiesScene/trophieDetailPanel/lockedPanel",
			"FrontendScene/TrophiesScene/trophieDetailPanel.unlockedPanel=FrontendScene/TrophiesScene/trophieDetailPanel/unlockedPanel",
			"FrontendScene/TrophiesScene/trophieDetailPanel.challengeDescriptionContainer=FrontendScene/TrophiesScene/trophieDetailPanel/lockedPanel/challengeDescriptionContainer",
			"FrontendScene/TrophiesScene/trophieDetailPanel.gameName=FrontendScene/TrophiesScene/trophieDetailPanel/unlockedPanel/gameName",
		} },
	};

	static readonly Dictionary<string, string[]> frontendPrefabs = new Dictionary<string, string[]>
	{
		{ "PopUpRoot", new[] {
			"PopUpRoot:PopUpMainPanel",
			"PopUpRoot/Camera/Anchor",
			"PopUpRoot.anchor=PopUpRoot/Camera/Anchor",
		} },

		// PopUpPanels/<name>: root carries the panel class (PopUpPanel when the popup has none: PopUpManager.OnEscape
		// needs one). Buttons send PopUpPanel's OnValidateButtonPressed/OnCancelButtonPressed/OnThirdButtonPressed/
		// OnFourthButtonPressed to the root, which hand them to PopUpMainPanel.
		{ "PopUpPanels/WelcomePanelV2", Popup("WelcomePanelV2", "PopUpPanel", 4) },
		{ "PopUpPanels/EmailConnectPanelV2", Popup("EmailConnectPanelV2", "EmailConnectPanel", 4) },   // fields emailInput, passwordInput (UIInput, filled)
		{ "PopUpPanels/PartnerSelectionPanel", Popup("PartnerSelectionPanel", "PartnerSelectionPanel", 2,   // the recent friends, Facebook, find a friend
			"PartnerSelectionPanel/FirstFriendButton>PartnerSelectionPanel.OnFirstFriendSelected", "PartnerSelectionPanel/SecondFriendButton>PartnerSelectionPanel.OnSecondFriendSelected",
			"PartnerSelectionPanel/ThirdFriendButton>PartnerSelectionPanel.OnThirdFriendSelected", "PartnerSelectionPanel/FourthFriendButton>PartnerSelectionPanel.OnFourthFriendSelected",
			"PartnerSelectionPanel/FriendFBButton>PartnerSelectionPanel.OnFriendFB", "PartnerSelectionPanel/FindFriendButton>PartnerSelectionPanel.OnFindFriend") },
		{ "PopUpPanels/FacebookFriendsPanel", Popup("FacebookFriendsPanel", "FacebookFriendsPanel", 2, "FacebookFriendsPanel/friendsSection", "FacebookFriendsPanel.friendsSection=FacebookFriendsPanel/friendsSection", "FacebookFriendsPanel.friendItemPrefab=@Menu/FriendItem") },
		{ "PopUpPanels/FindFriendPanel", Popup("FindFriendPanel", "FriendSelectionPanel,PopUpPanel", 2) },
		{ "PopUpPanels/CBErrorPanel", Popup("CBErrorPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/CBErrorNoRetryPanel", Popup("CBErrorNoRetryPanel", "PopUpPanel", 1) },
		{ "PopUpPanels/RemoveGameConfirmationPanel", Popup("RemoveGameConfirmationPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/AskPasswordForFBPanel", Popup("AskPasswordForFBPanel", "AskPasswordForFBPanel", 3) }, // passwordInput
		{ "PopUpPanels/CrossPromoPanel", Popup("CrossPromoPanel", "CrossPromoPanel", 2) },                 // titleLabel, contentLabel
		{ "PopUpPanels/InformationPanel", Popup("InformationPanel", "InformationPanel", 1) },
		{ "PopUpPanels/NewAppVersionPanel", Popup("NewAppVersionPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/AppiraterPanel", Popup("AppiraterPanel", "PopUpPanel", 3) },
		{ "PopUpPanels/LeaderboardsPanel", Popup("LeaderboardsPanel", "LeaderboardsPanel", 3,   // after a floor: Validate continues, Cancel quits, Third restarts
			"LeaderboardsPanel/ValidateButton:UIImageButton,BoxCollider,UISprite", "LeaderboardsPanel.soloContinueButton=LeaderboardsPanel/ValidateButton",
			"LeaderboardsPanel/CancelButton:UIImageButton,BoxCollider,UISprite", "LeaderboardsPanel.soloMenuButton=LeaderboardsPanel/CancelButton",
			"LeaderboardsPanel/ThirdButton:UIImageButton,BoxCollider,UISprite", "LeaderboardsPanel.soloRestartButton=LeaderboardsPanel/ThirdButton",
			"LeaderboardsPanel.popupLeaderboardScoreItemPrefab=@Menu/PopupLeaderboardScoreItem") },   // items under scoresSection
		{ "PopUpPanels/DisplayNameChoicePanel", Popup("DisplayNameChoicePanel", "DisplayNameChoicePanel", 2) }, // usernameInput
		{ "PopUpPanels/BetaTestPopUpPanel", Popup("BetaTestPopUpPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/NoSynchAppVersionPanel", Popup("NoSynchAppVersionPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/ForgotPasswordPanel", Popup("ForgotPasswordPanel", "ForgotPasswordPanel", 2) },       // emailInput
		{ "PopUpPanels/NeedToBeConnectedPanel", Popup("NeedToBeConnectedPanel", "NeedToBeConnectedPanel,PopUpPanel", 2, "NeedToBeConnectedPanel/loginButton:UIImageButton,BoxCollider", "NeedToBeConnectedPanel.loginButton=NeedToBeConnectedPanel/loginButton") },
		{ "PopUpPanels/CharacterSelectionPanel", Popup("CharacterSelectionPanel", "CharacterSelectionPanel", 1, "CharacterSelectionPanel/charactersSection", "CharacterSelectionPanel.charactersSection=CharacterSelectionPanel/charactersSection", "CharacterSelectionPanel.characterButtonPrefab=@Menu/CharacterSelectionButton") },
		   // buttons: CharacterSelectionPanel(Clone)/charactersSection/<character>; Cancel = no character
		{ "PopUpPanels/ResetPPConfirmationPanel", Popup("ResetPPConfirmationPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/ManageCrewPanel", Popup("ManageCrewPanel", "ManageCrewPanel", 2,   // crew list (FriendItem(Clone) under friendsListRoot), remove, invite
			"ManageCrewPanel/manageCrewSection/friendsPanel/friendsListRoot", "ManageCrewPanel.friendsListRoot=ManageCrewPanel/manageCrewSection/friendsPanel/friendsListRoot",
			"ManageCrewPanel.friendItemPrefab=@Menu/FriendItem", "ManageCrewPanel/manageCrewSection/AnimatedDots:AnimatedDots,UILabel",
			"ManageCrewPanel/manageCrewSection/mcRemoveButton:UIImageButton,BoxCollider", "ManageCrewPanel.mcRemoveButton=ManageCrewPanel/manageCrewSection/mcRemoveButton",
			"ManageCrewPanel/manageCrewSection/mcRemoveButton>ManageCrewPanel.OnRemove", "ManageCrewPanel/manageCrewSection/InviteButton>ManageCrewPanel.OnInvite") },
		{ "PopUpPanels/LoadingPanel", Popup("LoadingPanel", "LoadingPanel", 0) },
		{ "PopUpPanels/LogoutConfirmationPanel", Popup("LogoutConfirmationPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/QuitGameConfirmation", Popup("QuitGameConfirmation", "PopUpPanel", 2) },
		{ "PopUpPanels/InviteFriendsPanel", Popup("InviteFriendsPanel", "InviteFriendsPanel", 2,
			"InviteFriendsPanel/fbButton>InviteFriendsPanel.OnFacebook", "InviteFriendsPanel.fbButton=InviteFriendsPanel/fbButton",
			"InviteFriendsPanel/googlePlusButton>InviteFriendsPanel.OnGooglePlus", "InviteFriendsPanel.googlePlusButton=InviteFriendsPanel/googlePlusButton",
			"InviteFriendsPanel/TypeMailButton>InviteFriendsPanel.OnTypeMail") },
		{ "PopUpPanels/InviteNetworkFriendsPanel", Popup("InviteNetworkFriendsPanel", "InviteNetworkFriendsPanel", 1, "InviteNetworkFriendsPanel/AnimatedDots:AnimatedDots,UILabel", "InviteNetworkFriendsPanel.friendItemPrefab=@Menu/FriendItem") },
		{ "PopUpPanels/CancelRelayConfirmationPanel", Popup("CancelRelayConfirmationPanel", "PopUpPanel", 2) },
		{ "PopUpPanels/GPGSNotConnectedPanel", Popup("GPGSNotConnectedPanel", "PopUpPanel", 1) },
		{ "PopUpPanels/LanguagePanel", Popup("LanguagePanel", "LanguagePanel", 2, "LanguagePanel/languagesSection", "LanguagePanel.languagesSection=LanguagePanel/languagesSection", "LanguagePanel.languageItemPrefab=@Menu/LanguageItem") },
		   // language items: LanguagePanel(Clone)/languagesSection/LanguageItem(Clone) (LanguageItem.Click)

		// Items the menus make from prefabs (Resources paths chosen here, wired above with "@"):
		{ "Menu/TowerGameItem", new[] { "TowerGameItem:TowerGameItem", "TowerGameItem/mainButton:UIImageButtonDisabled,BoxCollider", "TowerGameItem.mainButton=TowerGameItem/mainButton",
			"TowerGameItem/mainButton>TowerGameItem.OnMainButtonPressed",
			"TowerGameItem/cancelButton:BoxCollider", "TowerGameItem/cancelButton>TowerGameItem.OnCancelPressed", "TowerGameItem.cancelButton=TowerGameItem/cancelButton",
			// crew games: the main button's label, the two health bars (a HealthBar with a UISlider below it)
			"TowerGameItem/mainButton/Label:UILabel",
			"TowerGameItem/myHealthBar:HealthBar", "TowerGameItem/myHealthBar/bar:UISlider", "TowerGameItem.myHealthBar=TowerGameItem/myHealthBar",
			"TowerGameItem/otherHealthBar:HealthBar", "TowerGameItem/otherHealthBar/bar:UISlider", "TowerGameItem.otherHealthBar=TowerGameItem/otherHealthBar" } },
		{ "Menu/FighterDraggableItem", new[] {
			"FighterDraggableItem:FighterDraggableItem",
			"FighterDraggableItem/characterButton:UIImageButton,BoxCollider",
			"FighterDraggableItem/UnlockedElements/TrainButton>FighterDraggableItem.OnCharacterClicked",   // FightersScene.GetATrainButton
			"FighterDraggableItem/SelectButton>FighterDraggableItem.OnSelectPressed",
			"FighterDraggableItem/LockedElements/buyButton>FighterDraggableItem.OnBuy",
			"FighterDraggableItem/chainsPanel:UIPanel",
			"FighterDraggableItem/chainsPanel/Chains:UISprite",
			"FighterDraggableItem.characterButton=FighterDraggableItem/characterButton",
			"FighterDraggableItem.UnlockedElements=FighterDraggableItem/UnlockedElements",
			"FighterDraggableItem.LockedElements=FighterDraggableItem/LockedElements",
			"FighterDraggableItem.buyButton=FighterDraggableItem/LockedElements/buyButton",
			"FighterDraggableItem.chainsPanel=FighterDraggableItem/chainsPanel",
		} },
		{ "Menu/TrainAttackItem", new[] { "TrainAttackItem:TrainAttackItem,BoxCollider", "TrainAttackItem/BackgroundButton:UIImageButtonDisabled,BoxCollider", "TrainAttackItem.BackgroundButton=TrainAttackItem/BackgroundButton" } },
		{ "Menu/TrainSubhitObject", new[] { "TrainSubhitObject:TrainSubhitObject", "TrainSubhitObject/Label:UILabel" } },
		{ "Menu/PurchaseItem", new[] { "PurchaseItem:PurchaseItem", "PurchaseItem/checkSprite:UISprite", "PurchaseItem.checkSprite=PurchaseItem/checkSprite",
			// the tap: on a child, whose button message Desactivate turns off for a locked item
			"PurchaseItem/bgCollider:BoxCollider", "PurchaseItem/bgCollider>PurchaseItem.OnClick", "PurchaseItem.bgCollider=PurchaseItem/bgCollider" } },
		{ "Menu/SkinItem", new[] { "SkinItem:SkinItem,BoxCollider,UIButtonMessage", "SkinItem/checkSprite:UISprite", "SkinItem.checkSprite=SkinItem/checkSprite" } },
		{ "Menu/PurchaseItemUnlockSeparator", new[] { "PurchaseItemUnlockSeparator:PurchaseItemUnlockSeparator" } },
		{ "Menu/ShopFlyingItem", new[] { "ShopFlyingItem:ShopFlyingItem,UISprite" } },
		{ "Menu/NewMenuTrophieItem", new[] { "NewMenuTrophieItem:NewMenuTrophieItem,BoxCollider", "NewMenuTrophieItem>NewMenuTrophieItem.OnMe", "NewMenuTrophieItem.colliderZone=NewMenuTrophieItem" } },
		{ "Menu/TrophieDarkBg", new[] { "TrophieDarkBg:TrophieDarkBg" } },
		{ "Menu/CharacterSelectionButton", new[] { "CharacterSelectionButton:CharacterSelectionButton,UIButtonMessage,BoxCollider", "CharacterSelectionButton/Portrait:UISlicedSprite", "CharacterSelectionButton/Name:UILabel" } },
		{ "Menu/FriendItem", new[] { "FriendItem:FriendItem,UIImageButton,BoxCollider,UIButtonMessage", "FriendItem.functionName='Click" } },
		{ "Menu/LanguageItem", new[] { "LanguageItem:LanguageItem,UIImageButton,BoxCollider,UIButtonMessage", "LanguageItem.functionName='Click" } },

		{ "Menu/ChapterItem", new[] {
			"ChapterItem:ChapterItem", "ChapterItem/openButton:BoxCollider", "ChapterItem/openButton>ChapterItem.OnOpen",
			"ChapterItem.floorMenuItemPrefab=@Menu/FloorMenuItem",
		} },
		{ "Menu/PopupLeaderboardScoreItem", new[] { "PopupLeaderboardScoreItem:PopupLeaderboardScoreItem",
			"PopupLeaderboardScoreItem/namePart:UILabel", "PopupLeaderboardScoreItem.namePart=PopupLeaderboardScoreItem/namePart",
			"PopupLeaderboardScoreItem/scorePart:UILabel", "PopupLeaderboardScoreItem.scorePart=PopupLeaderboardScoreItem/scorePart",
			"PopupLeaderboardScoreItem/scorePart.localPosition=400,0,0" } },   // room for the name before the score
		{ "Menu/ScoreElement", new[] { "ScoreElement:ScoreElement", "ScoreElement/namePart:UILabel", "ScoreElement/scorePart:UILabel", "ScoreElement.namePart=ScoreElement/namePart", "ScoreElement.scorePart=ScoreElement/scorePart" } },
		{ "Menu/FloorMenuItem", new[] {
			"FloorMenuItem:FloorMenuItem",
			"FloorMenuItem/button:UIImageButtonDisabled,BoxCollider", "FloorMenuItem/button>FloorMenuItem.OnClick",
			"FloorMenuItem/bronzeMedalSprite:UISprite", "FloorMenuItem/silverMedalSprite:UISprite", "FloorMenuItem/goldMedalSprite:UISprite",
			"FloorMenuItem/crown/CrownSprite:UISprite", "FloorMenuItem/perfectFlowSprite:UISprite", "FloorMenuItem/checkBg:UISprite", "FloorMenuItem/checkIcon:UISprite",
			"FloorMenuItem.bronzeMedalSprite=FloorMenuItem/bronzeMedalSprite", "FloorMenuItem.silverMedalSprite=FloorMenuItem/silverMedalSprite",
			"FloorMenuItem.goldMedalSprite=FloorMenuItem/goldMedalSprite", "FloorMenuItem.CrownSprite=FloorMenuItem/crown/CrownSprite",
			"FloorMenuItem.perfectFlowSprite=FloorMenuItem/perfectFlowSprite", "FloorMenuItem.checkBg=FloorMenuItem/checkBg", "FloorMenuItem.checkIcon=FloorMenuItem/checkIcon",
		} },

		// Other prefabs the menus load by name (Resources.Load in the menu files):
		{ "FighterMenuAtlas", new[] { "FighterMenuAtlas:UIAtlas" } },   // FighterDraggableItem (fighters_atlas is "" in the data)
		{ "ShopAtlas", new[] { "ShopAtlas:UIAtlas" } },                 // ShopDetailScene item sprite ("atlas" in shopSettings)
		{ "TrophiesAtlas", new[] { "TrophiesAtlas:UIAtlas" } },         // trophies ("atlas_name")
		{ "kim50", new[] { "kim50:UIFont" } },                          // ForeignFontManager
		{ "LucidaSans50", new[] { "LucidaSans50:UIFont" } },
		{ "UIRootLanguageTest", new[] { "UIRootLanguageTest:UIRoot" } },
		{ "TrophieSprite", new[] { "TrophieSprite:TrophieSprite", "TrophieSprite/Sprite:UISprite" } },   // NewMenuTrophieItem
		{ "TrophiesItemAtlas", new[] { "TrophiesItemAtlas:UIAtlas" } }, // locked trophies
		{ "FlyingPaddos", new[] { "FlyingPaddos:FlyingPaddos" } },      // WelcomeInteractivObject
		// Menu pawn for Train/Skins: "Pawns/players/<Name>_Basic" for parker, dolph, gina, sammo
		// with the fight pawn's mesh Meshes/<Name> (FightTables.cs) and the menu's PawnMenuController, PawnMenuAnimController, Skins.
		// (PawnMenuAnimController before PawnSetup: it hears PawnMeshAttached from PawnSetup.Awake)
		{ "Pawns/players/Parker_Basic", MenuPawn("Parker") },
		{ "Pawns/players/Dolph_Basic", MenuPawn("Dolph") },
		{ "Pawns/players/Gina_Basic", MenuPawn("Gina") },
		{ "Pawns/players/Sammo_Basic", MenuPawn("Sammo") },
	};

	/// <summary>
	/// Merges both frontend tables into GameHost's shared scenes and prefabs dictionaries. The
	/// entries above can be seen there only after this has run. The indexer assignment replaces any
	/// entry already stored under the same key instead of throwing, as Add would. So a key shared
	/// with another table ends up with whichever value was written last, and calling this twice is
	/// harmless. The arrays themselves are stored by reference, not copied, so both dictionaries
	/// hold the same string[] objects.
	/// </summary>
	static void AddFrontendTables()
	{
		// Only the "FrontendScene" key is written here. Any other scene already in scenes is left
		// as it is.
		foreach (KeyValuePair<string, string[]> scene in frontendScenes)
			scenes[scene.Key] = scene.Value;
		// Each prefab path is written one by one. A key such as "Pawns/players/Parker_Basic" that
		// some other table also sets ends up with whichever value was assigned last.
		foreach (KeyValuePair<string, string[]> prefab in frontendPrefabs)
			prefabs[prefab.Key] = prefab.Value;
	}

	// A menu pawn (Train, Skins): the fight pawn's model and mesh with the menu controllers.
	static string[] MenuPawn(string name)
	{
		// For example, "Parker" gives "Parker_Basic". This matches the last part of its key
		// "Pawns/players/Parker_Basic", so the root entry names the prefab's own top object.
		string root = name + "_Basic";
		// For "Gina" this returns five entries. The first is
		// "Gina_Basic:PawnPlayer,Hitable,PawnMenuController,PawnMenuAnimController,Skins,PawnSetup".
		// Then come "Gina_Basic.meshModel=@Meshes/Gina", "Gina_Basic.animationModel='gina",
		// "Gina_Basic.pawnName='gina" and "Gina_Basic.pawnType='gina". The mesh reference keeps
		// the name's original case, while the three text values use its lowercase form. A new menu
		// pawn therefore needs a "Meshes/<Name>" prefab entry with exactly that capitalisation.
		return new[] { root + ":PawnPlayer,Hitable,PawnMenuController,PawnMenuAnimController,Skins,PawnSetup", root + ".meshModel=@Meshes/" + name, root + ".animationModel='" + name.ToLower(),
			root + ".pawnName='" + name.ToLower(), root + ".pawnType='" + name.ToLower() };
	}

	// A popup panel prefab: its class and its buttons (Validate, Cancel, Third, Fourth), which send PopUpPanel's
	// messages to the panel, plus extra entries.
	static string[] Popup(string name, string classes, int buttons, params string[] extra)
	{
		// The root entry comes first, in the form "<name>:<classes>". The classes string is used
		// as given, so a comma list such as "FriendSelectionPanel,PopUpPanel" puts both components
		// on the root.
		List<string> entries = new List<string> { name + ":" + classes };
		// The button names and handler names are parallel arrays, matched by index: ValidateButton
		// goes with OnValidateButtonPressed, CancelButton with OnCancelButtonPressed, and so on.
		// Reordering one array without the other would wire each button to the wrong handler.
		string[] buttonNames = { "ValidateButton", "CancelButton", "ThirdButton", "FourthButton" };
		string[] functions = { "OnValidateButtonPressed", "OnCancelButtonPressed", "OnThirdButtonPressed", "OnFourthButtonPressed" };
		// Buttons are always taken from the front of the list. A count of 2 wires Validate and
		// Cancel, and no count wires Cancel alone. For example, Popup("AskPasswordForFBPanel",
		// "AskPasswordForFBPanel", 3) adds
		// "AskPasswordForFBPanel/ValidateButton>AskPasswordForFBPanel.OnValidateButtonPressed" and
		// the matching Cancel and Third lines. A count of 0 or less, as LoadingPanel uses, adds
		// none. A count above 4 indexes past the arrays and throws IndexOutOfRangeException.
		for (int i = 0; i < buttons; i++)
			entries.Add(name + "/" + buttonNames[i] + ">" + name + "." + functions[i]);
		// Extra entries follow the generated button lines, keeping their own order. With no
		// extras, params gives an empty array and nothing is added. LeaderboardsPanel's component
		// declarations for ValidateButton, CancelButton and ThirdButton therefore come after those
		// buttons' ">" entries.
		entries.AddRange(extra);
		// A fresh array is returned on each call, so no two popup keys share one entries array.
		return entries.ToArray();
	}
}
