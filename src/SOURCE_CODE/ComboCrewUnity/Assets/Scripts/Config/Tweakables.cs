using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public static class Tweakables {
	public static bool showInternalNumber = true;

	public static readonly int playerProfileVersion = 2;

	public static readonly string appRateLink = "https://play.google.com/store/apps/details?id=com.ralrotia.combocrew";
	public static readonly string appDownloadLink = "https://play.google.com/store/apps/details?id=com.ralrotia.combocrew";
#if UNITY_EDITOR
	public static readonly string versionsFileLink = "http://www.gamestudio.example/files/arena/arenaandroidDev.txt";
#else
	public static readonly string versionsFileLink = "http://www.gamestudio.example/files/arena/arenaandroid.txt";
#endif
	public static readonly string crossPromoFileLink = "http://www.gamestudio.example/files/arena/crosspromoandroid.txt";
	public static readonly string newsFileLink = "http://www.gamestudio.example/files/arena/newsandroidloc.txt";

	public static readonly string squidsLink = "https://play.google.com/store/search?q=squids+studio&c=apps";
	public static readonly string squidsWWLink = "https://play.google.com/store/search?q=squids+wild+west&c=apps";

	public static string flurryId = "YOUR_FLURRY_API_KEY_ANDROID";
	public static string CrittercismAppID = "YOUR_CRITTERCISM_APP_ID_ANDROID";

	public static readonly string facebookLink = "https://www.facebook.com/ComboCrew";
	public static readonly string twitterLink = "https://twitter.com/@gamestudio";

	public static readonly string fbInviteLink = "http://gamestudio.example/files/combocrew/combocrew_dl.html";
	public static readonly string gpInviteLink = "http://gamestudio.example/files/combocrew/combocrew_dl.html";
	public static readonly string fbInvitePictureUrl = "http://gamestudio.example/files/arena/CC_LogoFacebook.png";
	
	public static readonly string fbInviteLinkNoExternal = "http://gamestudio.example";
	public static readonly string gpInviteLinkNoExternal = "http://gamestudio.example";

	public static readonly string newsSeparator = "   ||   ";

	public static readonly int tipsAmount = 14;

	public static readonly Color newsHighlightColor = Color.yellow;

	public static readonly string betaTestFormLink = "https://docs.google.com/spreadsheet/viewform?formkey=YOUR_FORM_KEY";

	public static readonly List<int> appiraterGoldMedalTriggerLevels = new List<int>( new int[]{21,31});
	public static readonly int appiraterRescueThreshold = 10;

	public static readonly float timerBetweenTwoOnlineSave = 300f;

	public static readonly float challengesFontSize = 50f;
	public static readonly float challengesSpaceBetweenAvatarsAndText = 5f;

	public static bool useExternalLinks = true;

	public static bool useAmazonIAPInsteadOfGooglePlay = false;

	public static bool activeTutos = true;

	public static readonly bool activeCheatCodes = true;
	public static bool activeGodModeCheatCode = false;
	public static readonly bool activeBetaTestPopUp = false;
	public static readonly bool activeDelayBetweenSavesOptionsLabel = false;

	public static readonly bool unlockAllTrophies = false;
	public static readonly bool disableEnemiesAttacking = false;
	
	public static bool oneHitDeath = false;
	public static bool godMode = false;
	
	public static readonly bool loadAllPowerMoveAnims = false;
	
	public static readonly string defaultPawn = "ryu";
	public static bool useThumbControls = false;

	public static readonly bool disableMusic = false;
	public static readonly bool disableSounds = false;
	public static readonly bool disableHudFps = true;
	
	public static bool enableCounterAnytime = true;
	
	public static readonly bool enemyAttackOnlyDuringPowerMoves = true;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelStart = 5;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelEnd = 18;
	public static readonly float enemyAttackOnlyDuringPowerMovesTimer = 6.5f;
	
	public static readonly bool enemyAttackOnlyDuringPowerMovesCC = true;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelStartCC = 1;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelEndCC = 8;
	public static readonly float enemyAttackOnlyDuringPowerMovesTimerCC = 8f;
	
	public static readonly float bystandSwitchLocationTime = 2f;
	
	public static readonly float minDistanceForDistanceAttack = 2.5f;

	public static readonly float rushExtendedDistanceFromTarget = 2.5f;

	public static readonly float minAttackDistance = 2.5f;
	public static readonly float airAttackVerticalRange = 1.5f;

	public static readonly float ouchSoundRatio = 0.3f;
	public static readonly float lastWaveMusicPitch = 1.15f;
	public static readonly float deathBlinkInterval = 0.1f;

	public static readonly float guardShakeIntensity = 0.2f;
	public static readonly float guardShakeDuration = 0.1f;

	public static readonly float facialTimingShort = 1f/15f; //4 frames;
	public static readonly float facialTimingMedium = 0.1f; //6 frames;
	public static readonly float facialTimingLong = 0.2f; //12 frames;
	
	public static readonly int chargeCameraShakeIndex = 0;
	public static readonly float cameraLerpSmoothness = 2f;
	
	public static readonly float superMoveSpeedModifier = 3f;
	public static readonly float distanceForShortVersion = 3f;
	
	public static readonly int layerPawn = 8;
	public static readonly float impulsePropulseValue = 15f;
	public static readonly float minImpulseTargetYToJuggle = 15f;
	public static readonly float minLongRange = 10f;
	public static readonly float verticalPlanAngle = (Mathf.PI/2f)/3f; //30 degress
	public static readonly float cameraAngle = 60f;
	
	public static readonly float pawnHalfHeight = 0.75f;
	public static readonly float hitRangeY = 1.3f;

	public static readonly float pawnSfxOffsetToCamera = 0.85f;

	public static readonly bool enableVariableSpeedMotion = true;
	public static readonly float speedMotionSlow = 0.2f;
	public static readonly float speedMotionFast = 0.8f; //sprites per frame
	public static readonly float speedMotionSoundPitch = 0.5f;

	public static readonly float groundIdleTime = 1f;
	public static readonly float groundIdleTimeDead = 2f;
	public static readonly float groundIdleTimeDeadPlayer = 0.5f;

	public static readonly float comboTimer = 4f;
	public static readonly float comboTimerNewWaveBonus = 2f;

	public static readonly float superMeterIncrementPerNewMove = 0.125f;
	public static readonly float superMeterIncrementPerOldMove = 0.0005f;
	public static readonly float superMeterIncrementPerOldMoveMax = 0.008f;

	public static readonly float perfectFlowBonusPercentage = 0.2f;
	public static readonly bool debugLogScore = false;

	public static readonly float dizzyTime = 4f;
	public static readonly float dizzySfxHeadOffsetY = 0.3f;

	public static readonly float gameLoseTimer = 0.5f;

	public static readonly float hpModifierPower = 2.3f;
	public static readonly float damageModifierSlope = 0.3f;
	public static readonly int levelIncrementPerPlaythrough = 15;

	public static readonly float chargeDamageModifier = 2f;

	public static readonly int pawnPropulsedPawnDamage = 1;
	
	public static readonly float projectileAirTime = 1f;
	public static readonly float projectileAirTimeOnCounter = 2f;
	
	public static readonly bool useDistanceForCounterable = false;

	public static readonly float enemyRingDistanceFromPlayer = 3f;
	public static readonly float enemyRingDistanceInterval = 1f;
	public static readonly int enemyRingCount = 3;
	public static readonly int enemyPointPerRing = 12;
	public static readonly float enemyRingDegreesOffsetPerLayer = 10f;

	public static readonly float enemyMoveAttackMaxTime = 2f;

	public static readonly float enemyOutOfScreenMoveSpeedModifier = 2f;
	public static readonly float enemyRushSpeed = 6.5f;
	public static readonly float enemyAttackInterval = 2f;

	public static readonly int maxSuccessiveCounterForNormalTiming = 2;
	
	public static readonly float attackTimeBuffer = 0f;
	public static readonly float attackTimeMinIncrementIfPlayerCharing = 0f;

	public static readonly float DISTANCE_BUFFER = 1.5f*0.015f;
	public static readonly float NOISE_DISTANCE = 0.4f*0.6f;

	public static readonly float PAWN_MOVE_TO_PLACEMENT_POINT_SPEED_SLOW_MODIFIER = 0.1f;
	public static readonly float DISTANCE_BUFFER_MOVE_SLOW = 1.55f*1.55f;
	public static readonly float DISTANCE_BUFFER_NO_MOVE = 0.24f*0.24f;

	public static readonly float pawnAttackPositionOffset = 0.9f;

	public static readonly float enemySpawnPositionFromMiddle = 1.62f*1.5f;
	public static readonly float enemySpawnPositionNoise = 1.62f*1.5f;
	public static readonly float enemySpawnHeight = 10f;

	public static readonly int maxMultiplierValue = 9999;
	public static float successiveCounterRatio = 0.4f;
	public static bool enableEnemyGuardOnFirstHit = true;
	
	public static readonly float SingleTouchDelay = 0.1f;
	public static readonly float TOUCH_DISTANCE_THRESHOLD_SWIPE = 1.2f;
	public static readonly float TOUCH_DISTANCE_THRESHOLP_TAP = 1.6f;
	public static readonly float superMoveMaxDistanceTouchCheckThreshold = 0.5f;
	public static readonly float TAP_TIME_THRESHOLD = 0.2f;
	public static readonly float TAP_DISTANCE_THRESHOLD = 7f*0.1f;

	public static readonly float swipeDistance = 6f*0.1f;
	public static readonly float swipeMinDistanceBeforeHitDetection = 1.25f;

	public static readonly float pawnDefaultPositionZ =  -1f;

	public static readonly float slowmoDefault = 1f;
	public static readonly float slowmoCoefficient = 0.02f;
	public static readonly float slowmoCoefficientDizzy = 0.5f;
	
	public static readonly string defaultSelectedCharacter = "parker";
	public static readonly float maxPossibleHp = 100f;

	public static readonly int baseAvailableSlotAmount = 4;
	public static readonly int baseAvailablePowermoveSetupSlotAmount = 4;
	public static readonly int availableChallengesAmount = 3;
	
	public static readonly float healingRatio = 5e-05f;
	
	public static readonly float coinsScoreRatio = 1e-4f;
	public static readonly float coinsEnemyLevelMultiplier = 0.5f;

	public static readonly Color trainNormalItemTextColor = new Color(1f,1f,1f,1f);
	public static readonly Color trainSelectedItemTextColor = new Color(1f,0.8f,0f,1f);
	public static readonly Color trainLockedItemTextColor = new Color(1f,0.8f,0f,1f);

	public static readonly Color shopSelectedItemTextColor = new Color(1f,0.8f,0f,1f);
	
	public static readonly float rewardPanelStillDuration = 3f;

	public static readonly float mainMenuNewsCelerity = 8f;
	
	public static readonly float tempBeforeTutoDuration = 1f;
	public static readonly float tempBeforeTutoDurationAfterPause = 0.1f;

	#region endless
	public static readonly float levelSlope = 0.2f;
	
	public static readonly int endlessWaveMin = 3;
	public static readonly int endlessWaveMax = 6;
	public static readonly int endlessEnemyPerWaveMin = 2;
	public static readonly int endlessEnemyPerWaveMax = 7;
	public static readonly int endlessBossInterval = 10;
	public static readonly string endlessBossType = "MrBoss_adv";
	public static readonly bool useEndlessFloorSetup = false;
	public static readonly int endlessFloorNumber = 15;
	#endregion

	public static readonly int rewardChancesCoins = 50;
	public static readonly int rewardChancesPaddos = 20;
	public static readonly int rewardChancesBooster = 30;
	public static readonly int rewardCoinsAmount = 500;
	public static readonly int rewardCoinsAmountSmall = 3;
	public static readonly int rewardCoinsAmountMedium = 9;
	public static readonly int rewardCoinsAmountBig = 25;
	public static readonly int rewardCoinsThresholdMedium = 30;
	public static readonly int rewardCoinsThresholdBig = 300;
	public static readonly int rescueBonusCoins = 50;
	public static readonly float rewardCoinsRangeX = 1f;
	public static readonly float rewardCoinsRangeZ = 0.5f;
	public static readonly float rewardCoinsRangeY = 1.5f;
	public static readonly float rewardCoinsImpulseY = 11f;


	public static readonly bool enableGameCenter = true;
	public static readonly int alphaDogMinFriendsCount = 5;
	public static readonly int saintBernardMinRescueSuccessCount = 100;
	public static readonly int dramaQueenMinAskRescueCount = 100;
	public static readonly int crewLeaderMinFriendsCount = 5;
	public static readonly int bigPackMinFriendsCount = 20;

	public static readonly string swipeTrailPrefabPath = "SFX Prefabs/Trails/SwipeTrailObject";

	public static readonly string[] cbNotificationLanguages = new string[] {"en","fr","it","de","es","pt","ja","ko","ru","nl","zh"};
	public static readonly string[] cbRelaySentNotification = new string[] {"{0} needs your help!","{0} a besoin de toi !","{0} ha bisogno del tuo aiuto!","{0} braucht deine Hilfe!","{0} necesita ayuda!","{0} precisa de sua ajuda!","{0}未亡人が助けを必要としています","{0}은 도움이 필요해요!","{0} нужна твоя помощь!","{0} heeft je hulp nodig!","{0}需要你的救援！"};
	public static readonly string[] cbRelayCompletedNotification = new string[] {"{0} rescued you!","{0} t'a secouru !","{0} ti ha salvato!","{0} hat dich gerettet!","{0} te ha rescatado!","{0} resgatou você!","{0}が救出した！","{0}가 너를 구출！","{0} спас тебя!","{0} heeft je gered!","{0}已经拯救了你！"};

    public static string GetVersionString() {
        return BuildVersion.GetInstance().GetVersionString(showInternalNumber);
    }

	public static string GetBundleId() {
		return BuildVersion.GetInstance().GetBundleId();
	}
}
