// The host's tables for the fight: the arena scene and the prefabs that the fight loads (see GameHost.cs for the format).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// Build in GameHost reads a scene's entries in three passes: objects and components, then
	/// '&gt;' button links, then '=' fields, so the order of entries here does not matter.
	/// HUD/superButton has no ':' entry; the button pass makes it as an empty object, and the field
	/// pass then finds it for HUD.superButton. Floor.layer=9 matches no member of the BoxCollider
	/// or Transform, so it falls through to the GameObject's layer as the int 9.
	/// Managers.arenaLimits=-7,-4,14,5 becomes Rect(-7,-4,14,5) when that field is a Rect.
	/// </summary>
	static readonly Dictionary<string, string[]> fightScenes = new Dictionary<string, string[]>
	{
		{ "Arena", new[] {
			"Main Camera:Camera",
			"Main Camera.tag='MainCamera",
			"Floor:BoxCollider",
			"Floor.layer=9", "Floor.size=400,1,400", "Floor.center=0,-0.5,0",
			"Managers:HitableManager,PawnManager,GUIManager,FightManager,ScoreManager,CoordinateManager,CameraManager,GameController,CameraShake",
			"Managers.arenaLimits=-7,-4,14,5", "Managers.superMoveTimerMax=3",
			"HUD:HUDManager",
			"HUD/scoreLabel:UILabel,IncrementingLabel",
			"HUD/hpBar:HUDBar", "HUD/superBar:HUDBar", "HUD/hpAndSuperBg:HUDHpAndSuperBg",
			"HUD/multiplierRoot/multiplier:HUDMultiplier",
			"HUD/pauseButton:PauseButton", "HUD/lastWavePanel:LastWavePanel",
			"HUD.superButton=HUD/superButton", "HUD.scoreLabel=HUD/scoreLabel", "HUD.hpBar=HUD/hpBar", "HUD.superBar=HUD/superBar",
			"HUD.hpAndSuperBg=HUD/hpAndSuperBg", "HUD.multiplier=HUD/multiplierRoot/multiplier",
			"HUD/superButton>HUD.OnSuperButton",
			"HUD/pauseButton>Managers.OnPause",
		} },
	};

	/// <summary>
	/// Keyed by the Resources path the game loads each prefab by; Build returns the first object
	/// made as the root. An '@' value names a path that is itself a key here, such as InventorySlot
	/// and RescueLittleOne further down. An entry with no ':' part, like
	/// VictoryScreen/medalPanel/pawn/pawn, makes a bare object with no components.
	/// PauseScreen/cheatCodes.visible=1 becomes true for a bool field, and 'OnTap sets the text
	/// OnTap.
	/// </summary>
	static readonly Dictionary<string, string[]> fightPrefabs = new Dictionary<string, string[]>
	{
		{ "Managers/Managers", new[] { "Managers:HitableManager,PawnManager,GUIManager,FightManager,ScoreManager,CoordinateManager,CameraManager,GameController" } },
		{ "GPE/EnemyPlacementPoint", new[] { "EnemyPlacementPoint:EnemyPlacementPoint" } },
		{ "GPE/Ball", new[] { "Ball:Projectile,Hitable,Rigidbody" } },
		{ "SFX Prefabs/Trails/SlashTrailObject", new[] { "SlashTrailObject:SlashTrail,TrailRenderer", "SlashTrailObject/Particles:ParticleSystem" } },
		{ "SFX Prefabs/Trails/SwipeTrailObject", new[] { "SwipeTrailObject:TrailRenderer" } },
		{ "Screens/ReadyScreen", new[] { "ReadyScreen:ReadyScreen" } },
		{ "Screens/MessageScreen", new[] { "MessageScreen:MessageScreen", "MessageScreen>MessageScreen.OnTap" } },
		{ "Screens/KotDialogScreen", new[] { "KotDialogScreen:KotDialogScreen", "KotDialogScreen>KotDialogScreen.OnTap" } },
		{ "Screens/ChallengesReminderScreen", new[] {
			"ChallengesReminderScreen:ChallengesReminderScreen", "ChallengesReminderScreen/tapCollider:BoxCollider",
			"ChallengesReminderScreen/tapHandSprite:TapHandSprite", "ChallengesReminderScreen/tapHandSprite/spriteObject:UISprite",
			"ChallengesReminderScreen.tapCollider=ChallengesReminderScreen/tapCollider",
			"ChallengesReminderScreen.tapHandSprite=ChallengesReminderScreen/tapHandSprite",
			"ChallengesReminderScreen/tapHandSprite.spriteObject=ChallengesReminderScreen/tapHandSprite/spriteObject",
			"ChallengesReminderScreen/tapCollider>ChallengesReminderScreen.OnTap",
		} },
		{ "Screens/UsableBoostersScreen", new[] {
			"UsableBoostersScreen:UsableBoostersScreen", "UsableBoostersScreen.inventorySlotItemPrefab=@Screens/ScreenElements/InventorySlot",
			"UsableBoostersScreen/useItButton:UIImageButton,BoxCollider", "UsableBoostersScreen/useItButton/background:UISprite",
			"UsableBoostersScreen.useItButton=UsableBoostersScreen/useItButton",
			"UsableBoostersScreen/useItButton>UsableBoostersScreen.OnUseIt", "UsableBoostersScreen/doneButton>UsableBoostersScreen.OnDone",
		} },
		{ "Screens/InventoryScreen", new[] {
			"InventoryScreen:InventoryScreen", "InventoryScreen.inventorySlotItemPrefab=@Screens/ScreenElements/InventorySlot",
			"InventoryScreen/doneButton>InventoryScreen.OnDone",
		} },
		{ "MessageAvatars", new[] { "MessageAvatars:UIAtlas" } },
		{ "FlyingPaddosIngame", new[] { "FlyingPaddosIngame:FlyingPaddos,UISprite" } },
		{ "FlyingCoinIngame", new[] { "FlyingCoinIngame:FlyingPaddos,UISprite" } },
		{ "Screens/ScreenElements/InventorySlot", new[] { "InventorySlot:InventoryItemSlot,UIButtonMessage", "InventorySlot.functionName='OnTap" } },
		{ "Screens/RefillScreen", new[] { "RefillScreen:RefillScreen", "RefillScreen/refillPanel:RefillPanel", "RefillScreen.refillPanel=RefillScreen/refillPanel", "RefillScreen/refillPanel/scoreLabel:UILabel,IncrementingLabel", "RefillScreen/refillPanel.scoreLabel=RefillScreen/refillPanel/scoreLabel",
			"RefillScreen/refillPanel.rescueLittleOnePrefab=@Screens/ScreenElements/RescueLittleOne", "RefillScreen/refillPanel/tap>RefillScreen/refillPanel.OnTap",
			"RefillScreen/refillPanel/tapHandSprite:TapHandSprite", "RefillScreen/refillPanel/tapHandSprite/spriteObject:UISprite", "RefillScreen/refillPanel.tapHandSprite=RefillScreen/refillPanel/tapHandSprite",
			"RefillScreen/refillPanel/tapHandSprite.spriteObject=RefillScreen/refillPanel/tapHandSprite/spriteObject" } },
		{ "Screens/ScreenElements/RescueLittleOne", new[] { "RescueLittleOne:RescueLittleOne", "RescueLittleOne/label:UILabel" } },
		{ "Screens/PauseScreen", new[] {
			"PauseScreen:PauseScreen",
			"PauseScreen/Continue>PauseScreen.OnContinue", "PauseScreen/Restart>PauseScreen.OnRestart", "PauseScreen/Quit>PauseScreen.OnQuit",
			"PauseScreen/cheatCodes:CheatCodesManager", "PauseScreen/cheatCodes/cheatLabel:UILabel", "PauseScreen/cheatCodes.cheatLabel=PauseScreen/cheatCodes/cheatLabel",
			"PauseScreen/cheatCodes.visible=1", "PauseScreen/showCheats>PauseScreen/cheatCodes.Show", "PauseScreen/cheatCodes/previous>PauseScreen/cheatCodes.OnPrevious",
			"PauseScreen/cheatCodes/next>PauseScreen/cheatCodes.OnNext", "PauseScreen/cheatCodes/apply>PauseScreen/cheatCodes.ApplyCheat",
		} },
		{ "Screens/VictoryScreen", new[] {
			"VictoryScreen:VictoryScreen",
			"VictoryScreen/scorePanel:ScorePanel", "VictoryScreen/medalPanel:MedalPanel", "VictoryScreen/refillPanel:RefillPanel",
			"VictoryScreen/challengesPanel:ChallengesPanel,UIPanel", "VictoryScreen/rescuePanel:RescuePanel", "VictoryScreen/messagePanel:MessagePanel",
			"VictoryScreen/lostPanel:LostPanel", "VictoryScreen/soloContinuePanel:SoloContinuePanel",
			"VictoryScreen.scorePanel=VictoryScreen/scorePanel", "VictoryScreen.medalPanel=VictoryScreen/medalPanel",
			"VictoryScreen.refillPanel=VictoryScreen/refillPanel", "VictoryScreen.challengesPanel=VictoryScreen/challengesPanel",
			"VictoryScreen.rescuePanel=VictoryScreen/rescuePanel", "VictoryScreen.messagePanel=VictoryScreen/messagePanel",
			"VictoryScreen.lostPanel=VictoryScreen/lostPanel", "VictoryScreen.soloContinuePanel=VictoryScreen/soloContinuePanel",
			"VictoryScreen/scorePanel/coins:UILabel,IncrementingLabel", "VictoryScreen/scorePanel.coins=VictoryScreen/scorePanel/coins",
			"VictoryScreen/refillPanel/scoreLabel:UILabel,IncrementingLabel", "VictoryScreen/refillPanel.scoreLabel=VictoryScreen/refillPanel/scoreLabel",
			"VictoryScreen/refillPanel.rescueLittleOnePrefab=@Screens/ScreenElements/RescueLittleOne",
			"VictoryScreen/medalPanel/pawn:MedalPawn", "VictoryScreen/medalPanel/pawn/pawnCamera:Camera", "VictoryScreen/medalPanel/pawn/pawn",
			"VictoryScreen/medalPanel.pawn=VictoryScreen/medalPanel/pawn", "VictoryScreen/medalPanel/pawn.pawnCamera=VictoryScreen/medalPanel/pawn/pawnCamera",
			"VictoryScreen/medalPanel/pawn.pawn=VictoryScreen/medalPanel/pawn/pawn",
			"VictoryScreen/challengesPanel/fxTrophy:UISprite", "VictoryScreen/challengesPanel/trophyDarkBg:UISprite",
			"VictoryScreen/challengesPanel.fxTrophy=VictoryScreen/challengesPanel/fxTrophy", "VictoryScreen/challengesPanel.trophyDarkBg=VictoryScreen/challengesPanel/trophyDarkBg",
			"VictoryScreen/rescuePanel/firstFriend>VictoryScreen/rescuePanel.OnFirstFriendSelected", "VictoryScreen/rescuePanel/secondFriend>VictoryScreen/rescuePanel.OnSecondFriendSelected",
			"VictoryScreen/rescuePanel/thirdFriend>VictoryScreen/rescuePanel.OnThirdFriendSelected", "VictoryScreen/rescuePanel/fourthFriend>VictoryScreen/rescuePanel.OnFourthFriendSelected",
			"VictoryScreen/rescuePanel/friendFB>VictoryScreen/rescuePanel.OnFriendFB", "VictoryScreen/rescuePanel/findFriend>VictoryScreen/rescuePanel.OnFindFriend",
			"VictoryScreen/rescuePanel/continueSolo>VictoryScreen/rescuePanel.OnContinueSolo", "VictoryScreen/rescuePanel/saveAndQuit>VictoryScreen/rescuePanel.OnSaveAndQuit",
			"VictoryScreen/rescuePanel/rescueHelp>VictoryScreen/rescuePanel.OnRescueHelp", "VictoryScreen/rescuePanel.saveAndQuitButton=VictoryScreen/rescuePanel/saveAndQuit",
			"VictoryScreen/messagePanel/sendButton:UIImageButton,BoxCollider", "VictoryScreen/messagePanel/sendButton/background:UISprite",
			"VictoryScreen/messagePanel.sendButton=VictoryScreen/messagePanel/sendButton", "VictoryScreen/messagePanel/sendButton>VictoryScreen/messagePanel.OnSend",
			"VictoryScreen/messagePanel/skipButton>VictoryScreen/messagePanel.OnSkip", "VictoryScreen/messagePanel/input:UIInput",
			"VictoryScreen/messagePanel/input.eventReceiver=VictoryScreen/messagePanel", "VictoryScreen/messagePanel/input.functionName='OnMessageSubmit",
		} },
	};

	// The fight pawns: Pawns/players/<Name> and Pawns/enemies/<Type>, each with its blank mesh Meshes/<Name>.
	static readonly string[] players = { "Parker", "Dolph", "Gina", "Sammo" };
	/// <summary>
	/// Unlike player names, these keep their case in the clip prefix (see AddPawn), so the
	/// MrBoss_adv clips are looked up as MrBoss_adv_idle and so on.
	/// </summary>
	static readonly string[] enemies = { "Thug", "Punk", "MrBoss_adv" };

	/// <summary>
	/// Called from GameHost's static constructor. Writing through the indexer replaces an entry
	/// already under the same key instead of throwing as Add would. The fightPrefabs copy must come
	/// first, because the next step reads the VictoryScreen entries back from prefabs and would
	/// otherwise throw KeyNotFoundException.
	/// </summary>
	static void AddFightTables()
	{
		foreach (KeyValuePair<string, string[]> scene in fightScenes)
			scenes[scene.Key] = scene.Value;
		foreach (KeyValuePair<string, string[]> prefab in fightPrefabs)
			prefabs[prefab.Key] = prefab.Value;
		// Copied into a list so that the repeated panels below can be generated, then stored back
		// as an array.
		List<string> victory = new List<string>(prefabs["Screens/VictoryScreen"]);
		// Each score name adds six entries, 30 in all. For baseScore these are: a ScoreObject at
		// VictoryScreen/scorePanel/baseScore, its scoreLabel and description children, the
		// scorePanel's baseScore field pointing at it, and its scoreLabel and descriptionLabel
		// fields pointing at those children.
		foreach (string score in new[] { "baseScore", "perfectBonus", "gameTotalScore", "highScore", "rescueScore" })
		{
			string path = "VictoryScreen/scorePanel/" + score;
			victory.AddRange(new[] {
				path + ":ScoreObject", path + "/scoreLabel:UILabel,IncrementingLabel", path + "/description:UILabel", "VictoryScreen/scorePanel." + score + "=" + path,
				path + ".scoreLabel=" + path + "/scoreLabel", path + ".descriptionLabel=" + path + "/description",
			});
		}
		// Each of these five panels gets a tap hand sprite wired to its tapHandSprite field, and a
		// tap child whose button message calls the panel's OnTap; that tap object is made by the
		// button pass.
		foreach (string panel in new[] { "scorePanel", "medalPanel", "lostPanel", "challengesPanel", "refillPanel" })
		{
			string path = "VictoryScreen/" + panel;
			victory.AddRange(new[] {
				path + "/tapHandSprite:TapHandSprite", path + "/tapHandSprite/spriteObject:UISprite", path + ".tapHandSprite=" + path + "/tapHandSprite",
				path + "/tapHandSprite.spriteObject=" + path + "/tapHandSprite/spriteObject", path + "/tap>" + path + ".OnTap",
			});
		}
		// Six challenge slots get a ChallengeObject with a progress label and a won sprite each,
		// linked as in the score loop, 36 entries in all.
		foreach (string challenge in new[] { "firstChallenge", "secondChallenge", "thirdChallenge", "firstNewChallenge", "secondNewChallenge", "thirdNewChallenge" })
		{
			string path = "VictoryScreen/challengesPanel/" + challenge;
			victory.AddRange(new[] {
				path + ":ChallengeObject", path + "/challengeProgressLabel:UILabel,IncrementingLabel", path + "/wonSprite:UISprite",
				path + ".challengeProgressLabel=" + path + "/challengeProgressLabel", path + ".wonSprite=" + path + "/wonSprite",
				"VictoryScreen/challengesPanel." + challenge + "=" + path,
			});
		}
		// An empty value sets nothing: Build adds '<component type>.medalCompletionScript' to
		// EngineLoop.leftEmpty for each component on medalPanel.
		victory.Add("VictoryScreen/medalPanel.medalCompletionScript=");
		prefabs["Screens/VictoryScreen"] = victory.ToArray();
		// The medal bar is its own prefab, rooted at an object named MedalCompletion.
		prefabs["Screens/ScreenElements/MedalCompletion"] = MedalCompletion("MedalCompletion").ToArray();
		// Each of these eight entries has no ':' part, so each prefab is an empty object of that
		// name.
		foreach (string sfx in new[] { "ShadowSprite", "HitSprite", "ChargeAnimations", "SuperMoveAuraParticles", "RescueAuraParticles", "AlertAnimation", "DizzyAnimation", "TagSprite" })
			prefabs["SFX Prefabs/" + sfx] = new[] { sfx };
		foreach (string name in players)
			AddPawn("Pawns/players/", name, "PawnPlayer,Hitable,Rigidbody,PawnPlayerController,PawnPlayerAnimController,Skins,PawnSetup");
		foreach (string name in enemies)
			AddPawn("Pawns/enemies/", name, "PawnAI,Hitable,Rigidbody,PawnAIController,PawnAIAnimController,Skins,PawnSetup");
	}

	// The medal bar: its doors and its three medals.
	static List<string> MedalCompletion(string path)
	{
		// Four entries for the root, its doors and its paddos sprite, then eight for each medal,
		// 28 in all; path is both the root's name and the prefix of every child path.
		List<string> entries = new List<string> {
			path + ":MedalCompletion", path + "/doors:MedalCompletionDoors", path + "/paddosSprite:UISprite", path + ".paddosSprite=" + path + "/paddosSprite",
		};
		// Each medal gets three sprite children and four field links: one from the root to the
		// medal and three from the medal to its sprites.
		foreach (string medal in new[] { "bronzeMedal", "silverMedal", "goldMedal" })
			entries.AddRange(new[] {
				path + "/" + medal + ":MedalCompletionMedalObject", path + "/" + medal + "/alreadyHaveMedalSprite:UISprite",
				path + "/" + medal + "/earnMedal:UISprite", path + "/" + medal + "/fxMedal:UISprite", path + "." + medal + "=" + path + "/" + medal,
				path + "/" + medal + ".alreadyHaveMedalSprite=" + path + "/" + medal + "/alreadyHaveMedalSprite",
				path + "/" + medal + ".earnMedal=" + path + "/" + medal + "/earnMedal", path + "/" + medal + ".fxMedal=" + path + "/" + medal + "/fxMedal",
			});
		return entries;
	}

	/// <summary>
	/// Writes two prefabs per pawn. For "Pawns/players/" and "Parker" the first is
	/// Pawns/players/Parker: a root Parker with the listed components, a PawnColliderSensor child
	/// with a CapsuleCollider, meshModel loaded from Meshes/Parker and animationModel set to
	/// parker. The second is Meshes/Parker, rooted at ParkerMesh.
	/// </summary>
	static void AddPawn(string folder, string name, string components)
	{
		prefabs[folder + name] = new[] {
			name + ":" + components, name + "/PawnColliderSensor:CapsuleCollider",
			name + ".meshModel=@Meshes/" + name, name + ".animationModel='" + name.ToLower(),
		};
		// Only the exact folder text Pawns/players/ lower-cases the clip prefix: Parker gets
		// parker, while the enemy Thug keeps Thug.
		prefabs["Meshes/" + name] = new[] { name + "Mesh:Animation,SkinnedMeshRenderer,LoopingClips", name + "Mesh.clipPrefix='" + (folder == "Pawns/players/" ? name.ToLower() : name) };
	}
}

// Stands in for the loop flag that the model files set on their idle, move, dizzy and on-the-ground clips.
public class LoopingClips : MonoBehaviour
{
	/// <summary>
	/// Joined to each looped suffix with an underscore, so it must match the start of the clip
	/// names in the Animation.
	/// </summary>
	public string clipPrefix;

	void Awake()
	{
		// For the prefix parker these are parker_idle, parker_move, parker_dizzy and
		// parker_idle_ground; other clips keep their wrap mode.
		foreach (string clip in new[] { "idle", "move", "dizzy", "idle_ground" })
			GetComponent<Animation>()[clipPrefix + "_" + clip].wrapMode = WrapMode.Loop;
	}
}

// Stands in for the clip that the music prefabs' AudioSource plays, looping (a blank clip: there is no sound here).
public class MusicClip : MonoBehaviour
{
	/// <summary>
	/// The clip path comes from the GameObject's name, so AudioSourceMusicMenu loads
	/// Sounds/Music/AudioSourceMusicMenu. audio is the AudioSource on this object; each music
	/// prefab lists AudioSource before MusicClip, so it is added first.
	/// </summary>
	void Awake()
	{
		audio.clip = Resources.Load<AudioClip>("Sounds/Music/" + name);
		audio.loop = true;
	}
}
