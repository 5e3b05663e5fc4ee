/*
 * Keeps one persistent audio manager alive across scenes: it clones sound-source prefabs into
 * slots indexed by SoundEvent, stores menu clips in slots indexed by MenuSoundEvent, and owns a
 * single music object. Loading comes in three tiers: always-loaded, front-end and in-game. Before
 * anything is cloned, InGameAudioLoad works out which voice types the round needs, so only their
 * voice sources are loaded. Game code plays sounds through the static Trigger and Stop methods,
 * and GameEventManager events drive volume, music, pitch and scene-change unloading. On a scene
 * change, every source whose tag is not the always-loaded tag is destroyed, and every clip slot
 * not flagged always-loaded is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
		// audio source loading type tags
		private static string InGameAudioTag = "InGameAudioTag";
		private static string FrontEndAudioTag = "FrontEndAudioTag";
		private static string AlwaysLoadedAudioTag = "AlwaysLoadedAudioTag";
		/// <summary>
		/// Root under Resources for per-voice prefabs. LoadInGameAudioSource appends
		/// "folder/prefix+VoiceName" to it, and LoadInGameAudioSourceSpecific appends
		/// "VoiceName/name".
		/// </summary>
		private static string inGameAudioSourcePath = "Sounds/AudioSources/InGame/";

		/// <summary>
		/// Set by the first Awake and used by the static wrappers. Until that Awake runs, those
		/// wrappers do nothing.
		/// </summary>
		private static SoundManager instance = null;

		/// <summary>
		/// Entry i must name CharacterVoiceType value i. The entries are used both in debug logs
		/// and to build Resources prefab paths, so reordering either list loads the wrong prefabs.
		/// </summary>
		private static string[] characterVoiceTypeStrings = {
				"Male",
				"Weird",
				"MaleTough",
				"MaleFat",
				"Female",
				"Gina",
				"Parker",
				"Dolph",
				"Sammo",
				"ViewtifulJoe",
				"Lester",
				"Ryu",
				"Ken",
				"ChunLi",
				"Blanka",
				"Max"
		};

		#region Enums

		/// <summary>
		/// Max is not a real tier. GetTagForLoadingType maps it, like AlwaysLoaded, to the
		/// always-loaded tag.
		/// </summary>
		public enum LoadingTye {
				AlwaysLoaded,
				FrontEnd,
				InGame,
				Max
		}

		/// <summary>
		/// Max doubles as the count (15) used to size voiceTypeUsed. It also serves as the "no main
		/// character yet" value set in Awake.
		/// </summary>
		public enum CharacterVoiceType {
				Male,
				Weird,
				MaleTough,
				MaleFat,
				Female,
				Gina,
				Parker,
				Dolph,
				Sammo,
				ViewtifulJoe,
				Lester,
				Ryu,
				Ken,
				ChunLi,
				Blanka,
				Max
		};

		public enum MusicType {
				Menu,
				Gameplay,
				Boss,
				Credits,
				Cinematic,
				None
		};

		/// <summary>
		/// Several blocks here must keep the exact order of CharacterVoiceType, because
		/// LoadInGameAudioSource reaches a member by adding a voice index to a block's first
		/// member. MaxCount is the slot count for audioSourceList.
		/// </summary>
		public enum SoundEvent
		{
				ImpactLight,
				ImpactStrong,
				ImpactBlocked,
				ImpactLaunched,
				ImpactWall,
				ImpactCounter,
				Move,
				ChargeStart,
				ChargeIdle,
				ChargeRelease,
				Woosh,
				Jump,
				BombShoot,
				BombExplode,
				CoinsAppear,
				/// <summary>
				/// The Ko, Ouch and OuchBig blocks each hold 15 members in CharacterVoiceType order
				/// from Male to Blanka. For example, KoMale + 11 (Ryu) lands on KoRyu.
				/// </summary>
				KoMale,
				KoWeird,
				KoMaleTough,
				KoMaleFat,
				KoFemale,
				KoGina,
				KoParker,
				KoDolph,
				KoSammo,
				KoViewtifulJoe,
				KoLester,
				KoRyu,
				KoKen,
				KoChunLi,
				KoBlanka,
				OuchMale,
				OuchWeird,
				OuchMaleTough,
				OuchMaleFat,
				OuchFemale,
				OuchGina,
				OuchParker,
				OuchDolph,
				OuchSammo,
				OuchViewtifulJoe,
				OuchLester,
				OuchRyu,
				OuchKen,
				OuchChunLi,
				OuchBlanka,
				OuchBigMale,
				OuchBigWeird,
				OuchBigMaleTough,
				OuchBigMaleFat,
				OuchBigFemale,
				OuchBigGina,
				OuchBigParker,
				OuchBigDolph,
				OuchBigSammo,
				OuchBigViewtifulJoe,
				OuchBigLester,
				OuchBigRyu,
				OuchBigKen,
				OuchBigChunLi,
				OuchBigBlanka,

				/// <summary>
				/// The Victory block starts at Gina and covers the ten voices from Gina to Blanka.
				/// It is addressed as VictoryGina + (voice - Gina).
				/// </summary>
				VictoryGina,
				VictoryParker,
				VictoryDolph,
				VictorySammo,
				VictoryViewtifulJoe,
				VictoryLester,
				VictoryRyu,
				VictoryKen,
				VictoryChunLi,
				VictoryBlanka,

				RefillLittleOne,
				MorphTransform,

				/// <summary>
				/// These members are each loaded one by one through LoadInGameAudioSourceSpecific,
				/// not by offset. HadokenCharge is shared by three voice types.
				/// </summary>
				LesterGunIdle,
				LesterGunShot,
				HadokenCharge,
				HadokenRyu,
				HadokenKen,
				ShoryukenRyu,
				ShoryukenKen,
				HurricaneKickRyu,
				HurricaneKickKen,
				SpinningBirdKickChunLi,
				KikokenChunLi,
				LightningKickChunLi,
				ShoutOfEarthBlanka,

				/// <summary>
				/// Used as the list size and also as the "no sound" result of
				/// GetSoundEventFrontString. OnTriggerSound checks for it before indexing.
				/// </summary>
				MaxCount,
		};

		/// <summary>
		/// MaxCount sizes audioClipList and audioClipLoadingTypeList, and the other members index
		/// into them.
		/// </summary>
		public enum MenuSoundEvent
		{
				UnlockCharacter,
				UnlockPowerMove,
				ScoreIncrement,
				ScoreTotalIncrement,
				CoinsIncrement,
				WinPaddos,
				MedalAppearBronze,
				MedalAppearSilver,
				MedalAppearGold,
				TrophyUnlock,
				ChallengePanelAppear,
				ShopMenuItemUnfold,
				PopupAlert,
				ChallengeChecked,
				TutoChecked,
				FightReady,
				FightStart,
				Victory,
				Defeat,
				Pause,
				SuperMove,
				BuyOk,
				BuyNotOk,
				RefillRise,
				LostCrown,
				ButtonPressed,
				ButtonReleasedSmall,
				ButtonReleasedBig,
				ButtonReleasedVerySmall,
				MaxCount,

		};

#endregion


		/// <summary>
		/// Only FrontEnd and InGame get their own tags. AlwaysLoaded and Max both fall through to
		/// the always-loaded tag.
		/// </summary>
		string GetTagForLoadingType(LoadingTye loadingType) {
				string result;

				if (loadingType == LoadingTye.FrontEnd) {
						result = FrontEndAudioTag;
				}
				else if (loadingType == LoadingTye.InGame) {
						result = InGameAudioTag;
				}
				else {
						result = AlwaysLoadedAudioTag;
				}
				return result;
		}

#region properties

		/// <summary>
		/// Null before the first Awake. Callers that use Instance directly, rather than the static
		/// Trigger methods, must check it themselves.
		/// </summary>
		public static SoundManager Instance {
				get {
						return instance;
				}
		}

		/// <summary>
		/// One flag per CharacterVoiceType, 15 in all, set when the coming round needs that voice.
		/// LoadInGameAudioSource and LoadInGameAudioSourceSpecific load voice prefabs only for
		/// flagged entries.
		/// </summary>
		public List<bool> voiceTypeUsed {
				get;set;
		}

		/// <summary>
		/// Clears the list and rebuilds it as 15 false entries. Awake and InGameAudioLoad run this
		/// before any flag is set by index, since an empty list would throw.
		/// </summary>
		void ResetVoiceTypeUsed(){
				voiceTypeUsed.Clear();
				for(int i = 0; i < (int)CharacterVoiceType.Max; ++i) {
						voiceTypeUsed.Add(false);
				}
		}

		/// <summary>
		/// Logs the name of each voice that is flagged, using characterVoiceTypeStrings as the
		/// index-to-name table.
		/// </summary>
		void DebugLogVoiceTypeUsed(){
				for(int i = 0; i < (int)CharacterVoiceType.Max; ++i) {
						if(voiceTypeUsed[i])
								Debug.LogWarning(characterVoiceTypeStrings[i] + " used");
				}
		}

		/// <summary>
		/// Compares with case-sensitive ordinal string.Equals, so "Ryu" does not match "ryu". Null,
		/// empty and unrecognised strings all return Male, so the result is never Max and always
		/// indexes voiceTypeUsed safely.
		/// </summary>
		public static CharacterVoiceType GetVoiceTypeFromString(string voiceType) {
				CharacterVoiceType result = CharacterVoiceType.Male;

				if(!string.IsNullOrEmpty(voiceType)) {
						if(string.Equals(voiceType, "male"))
								result = CharacterVoiceType.Male;
						else if(string.Equals(voiceType, "weird"))
								result = CharacterVoiceType.Weird;
						else if(string.Equals(voiceType, "male_tough"))
								result = CharacterVoiceType.MaleTough;
						else if(string.Equals(voiceType, "male_fat"))
								result = CharacterVoiceType.MaleFat;
						else if(string.Equals(voiceType, "female"))
								result = CharacterVoiceType.Female;
						else if(string.Equals(voiceType, "gina"))
								result = CharacterVoiceType.Gina;
						else if(string.Equals(voiceType, "parker"))
								result = CharacterVoiceType.Parker;
						else if(string.Equals(voiceType, "dolph"))
								result = CharacterVoiceType.Dolph;
						else if(string.Equals(voiceType, "sammo"))
								result = CharacterVoiceType.Sammo;
						else if(string.Equals(voiceType, "viewtiful_joe"))
								result = CharacterVoiceType.ViewtifulJoe;
						else if(string.Equals(voiceType, "lester"))
								result = CharacterVoiceType.Lester;
						else if(string.Equals(voiceType, "ryu"))
								result = CharacterVoiceType.Ryu;
						else if(string.Equals(voiceType, "ken"))
								result = CharacterVoiceType.Ken;
						else if(string.Equals(voiceType, "chunli"))
								result = CharacterVoiceType.ChunLi;
						else if(string.Equals(voiceType, "blanka"))
								result = CharacterVoiceType.Blanka;
				}

				return result;
		}

		/// <summary>
		/// Holds Max from Awake until InGameAudioLoad sets it from the main character's name.
		/// </summary>
		CharacterVoiceType currentInGameMCVoiceType {
				get;set;
		}

		/// <summary>
		/// The combo-streak, super-meter and combo-break objects are created by
		/// LoadAllInGameAudioSources, parented here, and destroyed on scene change.
		/// AudioThresholdEvent forwards values to the first two.
		/// </summary>
		public GameObject comboStreakInstance {
				get;set;
		}

		public GameObject superMeterInstance {
				get;set;
		}

		public GameObject comboStreakBreakInstance {
				get;set;
		}

		/// <summary>
		/// The one current music object. PlayMusic replaces it, and volume, pitch and fade code act
		/// on its AudioSource only when it is non-null.
		/// </summary>
		public GameObject musicIntance {
				get;set;
		}

		public MusicType currentMusicType {
				get;set;
		}

		/// <summary>
		/// Prefabs assigned in the inspector and cloned by PlayMusic for the non-gameplay music
		/// types. Gameplay music is loaded by name from Resources instead.
		/// </summary>
		public GameObject audioSourceMusicMenu;
		public GameObject audioSourceMusicBoss;
		public GameObject audioSourceMusicCredits;
		public GameObject audioSourceMusicCinematic;

		/// <summary>
		/// Holds one slot per SoundEvent, MaxCount in all, filled with null in Awake. A slot stays
		/// null until a matching prefab is cloned, and null slots are skipped silently on play and
		/// stop.
		/// </summary>
		List<AudioSource> audioSourceList;


		/// <summary>
		/// Holds one clip per MenuSoundEvent. These clips are played through this object's own
		/// AudioSource rather than through separate sources.
		/// </summary>
		List<AudioClip> audioClipList;
		/// <summary>
		/// Set to true, in step with audioClipList, only for clips loaded with AlwaysLoaded. Those
		/// slots survive UnloadInGameAudioSources, and the flag is never cleared.
		/// </summary>
		List<bool> audioClipLoadingTypeList;

		/// <summary>
		/// Stays at 0 when Tweakables disables sound, because OnAudioVolumeChange then ignores
		/// updates. volumeMusic follows the same rule for music.
		/// </summary>
		public float volumeSound {
				get;set;
		}

		public float volumeMusic {
				get;set;
		}

#endregion


		/// <summary>
		/// Sets up the singleton and the slot lists, loads the always-loaded container, sets base
		/// volumes, subscribes to game events, and then applies the stored player volumes.
		/// </summary>
		void Awake() {
				// A later duplicate destroys its own GameObject. Its OnDestroy still removes
				// handlers it never added, and removing a delegate that is not subscribed has no
				// effect.
				if (instance != null && instance != this) {
						Destroy(this.gameObject);
				} else {
						instance = this;
						DontDestroyOnLoad (this.gameObject);
						// Max here means no main character voice has been chosen yet.
						currentInGameMCVoiceType = CharacterVoiceType.Max;

						voiceTypeUsed = new List<bool>();
						ResetVoiceTypeUsed();

						// LoadAudioSource and LoadAudioClip write by index, so both lists must
						// already hold MaxCount null slots before any loader runs.
						audioSourceList = new List<AudioSource>();
						for (int i = 0; i < (int)SoundEvent.MaxCount; ++i) {
								audioSourceList.Add(null);
						}

						// The clip list is sized by MenuSoundEvent.MaxCount, not SoundEvent,
						// because it is indexed by menu events.
						audioClipList = new List<AudioClip>();
						audioClipLoadingTypeList = new List<bool>();
						for(int i = 0; i < (int)MenuSoundEvent.MaxCount; ++i) {
								audioClipList.Add (null);
								audioClipLoadingTypeList.Add(false);
						}

						// Runs after the lists exist, so anything the instantiated container loads
						// has slots to land in.
						AlwaysLoadedAudioLoad();
						// Disabled music or sound starts at 0. It stays there, because
						// OnAudioVolumeChange ignores changes while the matching Tweakables flag
						// is set.
						if (Tweakables.disableMusic) {
								volumeMusic = 0f;
						}
						else {
								volumeMusic = 1f;
						}
						if (Tweakables.disableSounds) {
								volumeSound = 0f;
						} else {
								volumeSound = 1f;
						}
						// This object's own AudioSource carries the menu clips, so its volume
						// tracks the sound setting.
						audio.volume = volumeSound;

			currentMusicType = MusicType.None;
						
            // The handlers are subscribed before the two AudioVolumeChange calls below, so this
            // instance's OnAudioVolumeChange is among the listeners when the stored player volumes
            // are broadcast.
            GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
            GameEventManager.OnPlayMusic += OnPlayMusic;
            GameEventManager.OnChangeScene += OnChangeScene;
						GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
						GameEventManager.OnSuperMoveMultiplierChanged += OnSuperMoveMultiplierChanged;
						GameEventManager.OnNewEnnemyWave += OnNewEnnemyWave;
						GameEventManager.OnGameRestart += OnGameRestart;
						GameEventManager.OnVariableMotionStart += OnVariableMotionStart;

            // Restores the volumes saved in PlayerParameters by raising the same event the volume
            // setters use. Music and sound go through one path.
            float musicVolume = PlayerParameters.getInstance().GetVolumeMusic();
            GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Music, musicVolume);

						float soundVolume = PlayerParameters.getInstance().GetVolumeSound();
						GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Sound, soundVolume);
				}
		}

		/// <summary>
		/// Removes every handler added in Awake, so that a destroyed manager is not called by later
		/// events.
		/// </summary>
		void OnDestroy() {
				GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;
				GameEventManager.OnPlayMusic -= OnPlayMusic;
				GameEventManager.OnChangeScene -= OnChangeScene;
				GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
				GameEventManager.OnSuperMoveMultiplierChanged -= OnSuperMoveMultiplierChanged;
				GameEventManager.OnNewEnnemyWave -= OnNewEnnemyWave;
				GameEventManager.OnGameRestart -= OnGameRestart;
				GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
		}

		/// <summary>
		/// Only instantiates the container prefab from Resources; its clips reach this class
		/// through LoadAllAlwaysLoadedAudioSources.
		/// </summary>
		public void AlwaysLoadedAudioLoad(){
				Instantiate(Resources.Load("Sounds/Containers/AlwaysLoadedAudioContainer"));
		}

		public void FrontEndAudioLoad(){
				Instantiate(Resources.Load("Sounds/Containers/FrontEndAudioContainer"));
		}

		/// <summary>
		/// The order matters: the flags are reset, then set from the round's enemies, then set for
		/// the main character, and only then is the container instantiated. The voice loaders read
		/// these flags when they run.
		/// </summary>
		public void InGameAudioLoad(string inGameCharacterName, RoundInfo currentRoundInfo){

				ResetVoiceTypeUsed();
				FillVoiceTypeUsed(currentRoundInfo);

				currentInGameMCVoiceType = GetVoiceTypeFromString(inGameCharacterName);
				// GetVoiceTypeFromString never returns Max, so this index is always within the 15
				// flags.
				voiceTypeUsed[(int)currentInGameMCVoiceType] = true;
				Instantiate(Resources.Load("Sounds/Containers/InGameAudioSourceContainer"));
		}

		/// <summary>
		/// Writes the Woosh source slot and several button and popup clip slots. All are tagged or
		/// flagged always-loaded, so scene changes keep them.
		/// </summary>
		public void LoadAllAlwaysLoadedAudioSources(AlwaysLoadedAudioContainer container) {
				//Load audiosource
				LoadAudioSource(SoundEvent.Woosh, container.audioSourceWoosh, LoadingTye.AlwaysLoaded);

				//Load Audioclip
				LoadAudioClip(MenuSoundEvent.ButtonPressed, container.audioClipButtonPressed, LoadingTye.AlwaysLoaded);
				LoadAudioClip(MenuSoundEvent.ButtonReleasedVerySmall, container.audioClipButtonReleasedVerySmall, LoadingTye.AlwaysLoaded);
				LoadAudioClip(MenuSoundEvent.ButtonReleasedSmall, container.audioClipButtonReleasedSmall, LoadingTye.AlwaysLoaded);
				LoadAudioClip(MenuSoundEvent.ButtonReleasedBig, container.audioClipButtonReleasedBig, LoadingTye.AlwaysLoaded);
				LoadAudioClip(MenuSoundEvent.PopupAlert, container.audioClipPopupAlert, LoadingTye.AlwaysLoaded);
				LoadAudioClip(MenuSoundEvent.ChallengeChecked, container.audioClipChallengeChecked, LoadingTye.AlwaysLoaded);
				LoadAudioClip(MenuSoundEvent.TutoChecked, container.audioClipTutoChecked, LoadingTye.AlwaysLoaded);
		}

		/// <summary>
		/// Loads one prefab per flagged voice and derives each target slot by offset from
		/// soundEventReference. With mainCharacterOnly, the loop starts at Gina, and the offset
		/// cancels that start so that Gina maps to the block's first member.
		/// </summary>
		void LoadInGameAudioSource(SoundEvent soundEventReference, string folder, string audioSourcePrefix, bool mainCharacterOnly = false) {
				int startIndex = 0;
				int indexOffset = 0;
				if(mainCharacterOnly){
						// Example: Gina is index 5, so startIndex is 5 and indexOffset is -5.
						// Voice Ryu (11) then maps to VictoryGina + 11 - 5, which is VictoryRyu.
						startIndex = (int)CharacterVoiceType.Gina;
						indexOffset = -startIndex;
				}

				for(int i = startIndex; i < (int)CharacterVoiceType.Max; ++i) {
						bool used = voiceTypeUsed[i];
						if(used) {
								string prefabString = inGameAudioSourcePath + folder + "/" + audioSourcePrefix + characterVoiceTypeStrings[i];
								// Example: with reference KoMale and i = 4 (Female), the slot is
								// KoMale + 4, which is KoFemale. The prefab path ends in
								// ".../KO/AudioSourceKoFemale".
								SoundEvent concreteSoundEvent = (SoundEvent)((int)soundEventReference + i + indexOffset);
								LoadAudioSource(concreteSoundEvent, prefabString, LoadingTye.InGame);
						}
				}
		}

		/// <summary>
		/// Loads a named prefab from the voice's own folder into a fixed slot, and only when that
		/// voice is flagged in voiceTypeUsed.
		/// </summary>
		void LoadInGameAudioSourceSpecific(SoundEvent soundEvent, CharacterVoiceType voiceType, string audioSourceName) {
				bool used = voiceTypeUsed[(int)voiceType];
				if(used) {
						string prefabString = inGameAudioSourcePath + characterVoiceTypeStrings[(int)voiceType] + "/" + audioSourceName;
						LoadAudioSource(soundEvent, prefabString, LoadingTye.InGame);
				}
		}

		/// <summary>
		/// Fills the in-game source slots from the container's inspector prefabs, then loads the
		/// per-voice blocks and special-move sources from Resources. It then clones the three
		/// threshold objects and stores the in-game menu clips.
		/// </summary>
		public void LoadAllInGameAudioSources(InGameAudioSourceContainer container) {
				//Load audiosource
				LoadAudioSource(SoundEvent.ImpactLight, container.audioSourceImpactLight, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ImpactStrong, container.audioSourceImpactStrong, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ImpactBlocked, container.audioSourceImpactBlocked, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ImpactLaunched, container.audioSourceImpactLaunched, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ImpactWall, container.audioSourceImpactWall, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ImpactCounter, container.audioSourceImpactCounter, LoadingTye.InGame);

				LoadAudioSource(SoundEvent.Move, container.audioSourceMove, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ChargeStart, container.audioSourceChargeStart, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ChargeIdle, container.audioSourceChargeIdle, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.ChargeRelease, container.audioSourceChargeRelease, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.Jump, container.audioSourceJump, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.BombShoot, container.audioSourceBombShoot, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.BombExplode, container.audioSourceBombExplode, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.CoinsAppear, container.audioSourceCoinsAppear, LoadingTye.InGame);

				// The Ko, Ouch and OuchBig blocks cover every voice from Male onward. Victory
				// covers only Gina onward, because its block starts there.
				LoadInGameAudioSource(SoundEvent.KoMale, "KO", "AudioSourceKo", false);

				LoadInGameAudioSource (SoundEvent.OuchMale, "Ouch", "AudioSourceOuch", false);
				LoadInGameAudioSource (SoundEvent.OuchBigMale, "OuchBig", "AudioSourceOuchBigOuch", false);

				LoadInGameAudioSource (SoundEvent.VictoryGina, "Victory", "AudioSourceVictory", true);

				LoadAudioSource(SoundEvent.RefillLittleOne, container.audioSourceRefillLittleOne, LoadingTye.InGame);
				LoadAudioSource(SoundEvent.MorphTransform, container.audioSourceMorphTransform, LoadingTye.InGame);

				LoadInGameAudioSourceSpecific(SoundEvent.LesterGunIdle, CharacterVoiceType.Lester, "AudioSourceLesterGunIdle");
				LoadInGameAudioSourceSpecific(SoundEvent.LesterGunShot, CharacterVoiceType.Lester, "AudioSourceLesterGunShot");
				// These three calls target one slot. When several of these voices are flagged, the
				// call made later overwrites the slot with its source.
				LoadInGameAudioSourceSpecific(SoundEvent.HadokenCharge, CharacterVoiceType.Ryu, "AudioSourceHadokenChargeRyu");
				LoadInGameAudioSourceSpecific(SoundEvent.HadokenCharge, CharacterVoiceType.Ken, "AudioSourceHadokenChargeKen");
				LoadInGameAudioSourceSpecific(SoundEvent.HadokenCharge, CharacterVoiceType.ChunLi, "AudioSourceHadokenChargeChunli");
				LoadInGameAudioSourceSpecific(SoundEvent.HadokenRyu, CharacterVoiceType.Ryu, "AudioSourceHadokenRyu");
				LoadInGameAudioSourceSpecific(SoundEvent.HadokenKen, CharacterVoiceType.Ken, "AudioSourceHadokenKen");
				LoadInGameAudioSourceSpecific(SoundEvent.ShoryukenRyu, CharacterVoiceType.Ryu, "AudioSourceShoryukenRyu");
				LoadInGameAudioSourceSpecific(SoundEvent.ShoryukenKen, CharacterVoiceType.Ken, "AudioSourceShoryukenKen");
				LoadInGameAudioSourceSpecific(SoundEvent.HurricaneKickRyu, CharacterVoiceType.Ryu, "AudioSourceHurricaneKickRyu");
				LoadInGameAudioSourceSpecific(SoundEvent.HurricaneKickKen, CharacterVoiceType.Ken, "AudioSourceHurricaneKickKen");
				LoadInGameAudioSourceSpecific(SoundEvent.SpinningBirdKickChunLi, CharacterVoiceType.ChunLi, "AudioSourceSpinningBirdKickChunLi");
				LoadInGameAudioSourceSpecific(SoundEvent.KikokenChunLi, CharacterVoiceType.ChunLi, "AudioSourceKikokenChunLi");
				LoadInGameAudioSourceSpecific(SoundEvent.LightningKickChunLi, CharacterVoiceType.ChunLi, "AudioSourceLightningKickChunLi");
				LoadInGameAudioSourceSpecific(SoundEvent.ShoutOfEarthBlanka, CharacterVoiceType.Blanka, "AudioSourceShoutOfEarthBlanka");

				// The threshold objects are cloned only when the container provides a prefab.
				// Otherwise the matching property stays null, and AudioThresholdEvent ignores it.
				if(container.audioSourceComboStreak) {
						comboStreakInstance = (GameObject)Instantiate(container.audioSourceComboStreak);
						comboStreakInstance.transform.parent = gameObject.transform;
				}

				if(container.audioSourceSuperMeter) {
						superMeterInstance = (GameObject)Instantiate(container.audioSourceSuperMeter);
						superMeterInstance.transform.parent = gameObject.transform;
				}

				if(container.audioSourceComboStreakBreak) {
						comboStreakBreakInstance = (GameObject)Instantiate(container.audioSourceComboStreakBreak);
						comboStreakBreakInstance.transform.parent = gameObject.transform;
				}

				// These clips are loaded with InGame, so their flags stay false, and
				// UnloadInGameAudioSources clears them on the next scene change.
				LoadAudioClip(MenuSoundEvent.ScoreIncrement, container.audioClipScoreIncrement, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.ScoreTotalIncrement, container.audioClipScoreTotalIncrement, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.CoinsIncrement, container.audioClipCoinsIncrement, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.WinPaddos, container.audioClipWinPaddos, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.MedalAppearBronze, container.audioClipMedalAppearBronze, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.MedalAppearSilver, container.audioClipMedalAppearSilver, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.MedalAppearGold, container.audioClipMedalAppearGold, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.TrophyUnlock, container.audioClipTrophyUnlock, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.ChallengePanelAppear, container.audioClipChallengePanelAppear, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.FightReady, container.audioClipFightReady, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.FightStart, container.audioClipFightStart, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.Victory, container.audioClipVictory, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.Defeat, container.audioClipDefeat, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.Pause, container.audioClipPause, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.SuperMove, container.audioClipSuperMove, LoadingTye.InGame);
				LoadAudioClip(MenuSoundEvent.RefillRise, container.audioClipRefillRise, LoadingTye.InGame);
		}

		/// <summary>
		/// Front-end clips are not flagged either, so scene changes clear them too, just like the
		/// in-game clips.
		/// </summary>
		public void LoadAllFrontEndAudioSources(FrontEndAudioContainer container) {
				LoadAudioClip(MenuSoundEvent.UnlockCharacter, container.audioClipUnlockCharacter, LoadingTye.FrontEnd);
				LoadAudioClip(MenuSoundEvent.UnlockPowerMove, container.audioClipUnlockPowerMove, LoadingTye.FrontEnd);
				LoadAudioClip(MenuSoundEvent.ShopMenuItemUnfold, container.audioClipShopMenuItemUnfold, LoadingTye.FrontEnd);
				LoadAudioClip(MenuSoundEvent.BuyOk, container.audioClipBuyOk, LoadingTye.FrontEnd);
				LoadAudioClip(MenuSoundEvent.BuyNotOk, container.audioClipBuyNotOk, LoadingTye.FrontEnd);
				LoadAudioClip(MenuSoundEvent.LostCrown, container.audioClipLostCrown, LoadingTye.FrontEnd);
		}


		/// <summary>
		/// Clones the prefab under this persistent object, so the clone outlives scene loads until
		/// it is destroyed explicitly. The clone's AudioSource is stored in the event's slot, and a
		/// null prefab leaves the slot unchanged.
		/// </summary>
		void LoadAudioSource(SoundEvent soundEvent, GameObject audioSourceObject, LoadingTye loadingType) {
				if(audioSourceObject) {
					GameObject cloneObject = (GameObject)Instantiate(audioSourceObject);
			 			cloneObject.transform.parent = gameObject.transform;
			 			// UnloadInGameAudioSources reads this tag later to tell kept sources from
			 			// disposable ones.
			 			cloneObject.tag = GetTagForLoadingType(loadingType);
						audioSourceList[(int)soundEvent] = cloneObject.audio;
				}
		}

		/// <summary>
		/// An empty path or a failed Resources.Load skips quietly, leaving the slot as it was, so
		/// missing voice prefabs cause no error.
		/// </summary>
		void LoadAudioSource(SoundEvent soundEvent, string audioSourcePrefabPath, LoadingTye loadingType) {
				if(!string.IsNullOrEmpty(audioSourcePrefabPath)) {
						GameObject newObject = (GameObject)Resources.Load(audioSourcePrefabPath, typeof(GameObject));

						if(newObject) {
						LoadAudioSource(soundEvent, newObject, loadingType);
						}
				}
		}

		/// <summary>
		/// A null clip leaves the existing slot untouched. Only AlwaysLoaded sets the keep flag;
		/// other types leave whatever flag is already there.
		/// </summary>
		void LoadAudioClip(MenuSoundEvent soundEvent, AudioClip audioClip, LoadingTye loadingType) {
				if(audioClip != null) {
			 		audioClipList[(int)soundEvent] = audioClip;
						// This flag is the only thing that protects a clip slot from being cleared
						// in UnloadInGameAudioSources.
						if(loadingType == LoadingTye.AlwaysLoaded){
								audioClipLoadingTypeList[(int)soundEvent] = true;
						}
				}
		}

		/// <summary>
		/// Plays the slot's source if it is loaded. Unlike OnTriggerSound, it has no MaxCount
		/// check, so it requires a real event.
		/// </summary>
		void OnSoundEvent(SoundEvent soundEvent) {
				AudioSource audioSource = audioSourceList[(int)soundEvent];
				if(audioSource) {
			 			PlaySoundOnAudioSource(audioSource);
				}
		}

		/// <summary>
		/// The static entry point for gameplay code. It does nothing when no manager exists yet.
		/// </summary>
		public static void TriggerSound(SoundEvent soundEvent) {
				if(instance) {
						Instance.OnTriggerSound(soundEvent);
				}
		}

		public void OnTriggerSound(SoundEvent soundEvent) {
			// MaxCount is the "unknown" result of GetSoundEventFrontString and equals the list
			// length, so indexing with it would be out of range.
			if (soundEvent != SoundEvent.MaxCount) {
					AudioSource audioSource = audioSourceList[(int)soundEvent];
					if (audioSource) {
								PlaySoundOnAudioSource(audioSource);
					}
			}
		}

		/// <summary>
		/// Uses an AudioClipContainer on the same object, when present, to pick the clip.
		/// </summary>
		public static void PlaySoundOnAudioSource(AudioSource audioSource) {
				AudioClip audioClip = null;
				AudioClipContainer audioClipContainer = audioSource.GetComponent<AudioClipContainer>();

				if(audioClipContainer) {
						audioClip = audioClipContainer.GetAudioClip();
				}

				// PlayOneShot lets repeated triggers overlap on one source. The fallback Play
				// restarts the source's own assigned clip.
				if(audioClip) {
						audioSource.PlayOneShot(audioClip);
				}
				else {
						audioSource.Play();
				}
		}

		/// <summary>
		/// The static counterpart of OnStopSound. It does nothing until a manager exists.
		/// </summary>
		public static void StopSound(SoundEvent soundEvent) {
				if(instance) {
						Instance.OnStopSound(soundEvent);
				}
		}

		/// <summary>
		/// Stop halts everything on the source, including one-shots. The event must be below
		/// MaxCount for the index to be valid.
		/// </summary>
		public void OnStopSound(SoundEvent soundEvent) {
				AudioSource audioSource = audioSourceList[(int)soundEvent];
				if(audioSource) {
			 			audioSource.Stop();
				}
		}

		/// <summary>
		/// The static entry point for menu clips. It does nothing before a manager exists.
		/// </summary>
		public static void TriggerMenuSound(MenuSoundEvent soundEvent) {
				if(instance) {
						Instance.OnTriggerMenuSound(soundEvent);
				}
		}

		/// <summary>
		/// Plays through this object's AudioSource, whose volume follows volumeSound. Cleared or
		/// never-loaded slots are skipped.
		/// </summary>
		public void OnTriggerMenuSound(MenuSoundEvent soundEvent) {
				AudioClip audioClip = audioClipList[(int)soundEvent];
				if(audioClip) {
						audio.PlayOneShot(audioClip);
				}
		}

	/// <summary>
	/// Maps a text sound name to a SoundEvent with exact, case-sensitive matching. Null, empty or
	/// unmatched names return MaxCount, which OnTriggerSound treats as no sound.
	/// </summary>
	public static SoundEvent GetSoundEventFrontString(string soundName) {
				SoundEvent result = SoundEvent.MaxCount;

				if(!string.IsNullOrEmpty(soundName)) {
						// "1" and "2" are accepted as aliases for the small and big hits.
						if(string.Equals(soundName, "hit_small") || string.Equals(soundName, "1"))
				{
					result = SoundEvent.ImpactLight;
				}
				else if(string.Equals(soundName, "hit_big") || string.Equals(soundName, "2"))
				{
					result = SoundEvent.ImpactStrong;
				}
				else if(string.Equals(soundName, "victory"))
						{
					// A plain "victory" maps to the first member of the Victory block.
					result = SoundEvent.VictoryGina;
				}
				else if(string.Equals(soundName, "hadoken_ryu"))
				{
					result = SoundEvent.HadokenRyu;
				}
				else if(string.Equals(soundName, "hadoken_ken"))
				{
					result = SoundEvent.HadokenKen;
				}
				else if(string.Equals(soundName, "shoryuken_ryu"))
				{
					result = SoundEvent.ShoryukenRyu;
				}
				else if(string.Equals(soundName, "shoryuken_ken"))
				{
					result = SoundEvent.ShoryukenKen;
				}
				else if(string.Equals(soundName, "hurricanekick_ryu"))
				{
					result = SoundEvent.HurricaneKickRyu;
				}
				else if(string.Equals(soundName, "hurricanekick_ken"))
				{
					result = SoundEvent.HurricaneKickKen;
				}
				else if(string.Equals(soundName, "spinningbirdkick_chunli"))
				{
					result = SoundEvent.SpinningBirdKickChunLi;
				}
				else if(string.Equals(soundName, "kikoken_chunli"))
				{
					result = SoundEvent.KikokenChunLi;
				}
				else if(string.Equals(soundName, "lightningkick_chunli"))
				{
					result = SoundEvent.LightningKickChunLi;
				}
				else if(string.Equals(soundName, "shoutofearth_blanka"))
				{
					result = SoundEvent.ShoutOfEarthBlanka;
				}
				}
				return result;
		}

	/// <summary>
	/// A switch mapping each voice to its Ko member. It is equivalent to KoMale plus the voice
	/// index, but written out so the mapping does not depend on enum order.
	/// </summary>
	public static SoundEvent GetKoSoundEvent(CharacterVoiceType voiceType)
	{
		SoundEvent result = SoundEvent.KoMale;
		switch (voiceType) {
		case CharacterVoiceType.Male:
			result = SoundEvent.KoMale;
				break;
		case CharacterVoiceType.Weird:
			result = SoundEvent.KoWeird;
				break;
		case CharacterVoiceType.MaleTough:
			result = SoundEvent.KoMaleTough;
				break;
		case CharacterVoiceType.MaleFat:
			result = SoundEvent.KoMaleFat;
				break;
		case CharacterVoiceType.Female:
			result = SoundEvent.KoFemale;
				break;
		case CharacterVoiceType.Gina:
			result = SoundEvent.KoGina;
				break;
		case CharacterVoiceType.Parker:
			result = SoundEvent.KoParker;
				break;
		case CharacterVoiceType.Dolph:
			result = SoundEvent.KoDolph;
				break;
		case CharacterVoiceType.Sammo:
			result = SoundEvent.KoSammo;
				break;
		case CharacterVoiceType.ViewtifulJoe:
			result = SoundEvent.KoViewtifulJoe;
				break;
		case CharacterVoiceType.Lester:
			result = SoundEvent.KoLester;
				break;
		case CharacterVoiceType.Ryu:
			result = SoundEvent.KoRyu;
				break;
		case CharacterVoiceType.Ken:
			result = SoundEvent.KoKen;
				break;
		case CharacterVoiceType.ChunLi:
			result = SoundEvent.KoChunLi;
				break;
		case CharacterVoiceType.Blanka:
			result = SoundEvent.KoBlanka;
				break;
		// Max and any out-of-range value fall back to the Male variant. The two Ouch mappers below
		// follow the same pattern.
		default:
			result = SoundEvent.KoMale;
				break;
		}
				return result;
	}

	public static SoundEvent GetOuchSoundEvent(CharacterVoiceType voiceType)
	{
		SoundEvent result = SoundEvent.OuchMale;
		switch (voiceType) {
		case CharacterVoiceType.Male:
			result = SoundEvent.OuchMale;
				break;
		case CharacterVoiceType.Weird:
			result = SoundEvent.OuchWeird;
				break;
		case CharacterVoiceType.MaleTough:
			result = SoundEvent.OuchMaleTough;
				break;
		case CharacterVoiceType.MaleFat:
			result = SoundEvent.OuchMaleFat;
				break;
		case CharacterVoiceType.Female:
			result = SoundEvent.OuchFemale;
				break;
		case CharacterVoiceType.Gina:
			result = SoundEvent.OuchGina;
				break;
		case CharacterVoiceType.Parker:
			result = SoundEvent.OuchParker;
				break;
		case CharacterVoiceType.Dolph:
			result = SoundEvent.OuchDolph;
				break;
		case CharacterVoiceType.Sammo:
			result = SoundEvent.OuchSammo;
				break;
		case CharacterVoiceType.ViewtifulJoe:
			result = SoundEvent.OuchViewtifulJoe;
				break;
		case CharacterVoiceType.Lester:
			result = SoundEvent.OuchLester;
				break;
		case CharacterVoiceType.Ryu:
			result = SoundEvent.OuchRyu;
				break;
		case CharacterVoiceType.Ken:
			result = SoundEvent.OuchKen;
				break;
		case CharacterVoiceType.ChunLi:
			result = SoundEvent.OuchChunLi;
				break;
		case CharacterVoiceType.Blanka:
			result = SoundEvent.OuchBlanka;
				break;
		default:
			result = SoundEvent.OuchMale;
				break;
		}
				return result;
	}

	public static SoundEvent GetOuchBigSoundEvent(CharacterVoiceType voiceType)
	{
		SoundEvent result = SoundEvent.OuchBigMale;
		switch (voiceType) {
		case CharacterVoiceType.Male:
			result = SoundEvent.OuchBigMale;
				break;
		case CharacterVoiceType.Weird:
			result = SoundEvent.OuchBigWeird;
				break;
		case CharacterVoiceType.MaleTough:
			result = SoundEvent.OuchBigMaleTough;
				break;
		case CharacterVoiceType.MaleFat:
			result = SoundEvent.OuchBigMaleFat;
				break;
		case CharacterVoiceType.Female:
			result = SoundEvent.OuchBigFemale;
				break;
		case CharacterVoiceType.Gina:
			result = SoundEvent.OuchBigGina;
				break;
		case CharacterVoiceType.Parker:
			result = SoundEvent.OuchBigParker;
				break;
		case CharacterVoiceType.Dolph:
			result = SoundEvent.OuchBigDolph;
				break;
		case CharacterVoiceType.Sammo:
			result = SoundEvent.OuchBigSammo;
				break;
		case CharacterVoiceType.ViewtifulJoe:
			result = SoundEvent.OuchBigViewtifulJoe;
				break;
		case CharacterVoiceType.Lester:
			result = SoundEvent.OuchBigLester;
				break;
		case CharacterVoiceType.Ryu:
			result = SoundEvent.OuchBigRyu;
				break;
		case CharacterVoiceType.Ken:
			result = SoundEvent.OuchBigKen;
				break;
		case CharacterVoiceType.ChunLi:
			result = SoundEvent.OuchBigChunLi;
				break;
		case CharacterVoiceType.Blanka:
			result = SoundEvent.OuchBigBlanka;
				break;
		default:
			result = SoundEvent.OuchBigMale;
				break;
		}
				return result;
	}

	/// <summary>
	/// There are victory members only from Gina onward. Male, Weird, MaleTough, MaleFat, Female and
	/// Max fall to the default, VictoryParker.
	/// </summary>
	public static SoundEvent GetVictorySoundEvent(CharacterVoiceType voiceType)
	{
		SoundEvent result = SoundEvent.VictoryParker;
		switch (voiceType) {
		case CharacterVoiceType.Gina:
			result = SoundEvent.VictoryGina;
				break;
		case CharacterVoiceType.Parker:
			result = SoundEvent.VictoryParker;
				break;
		case CharacterVoiceType.Dolph:
			result = SoundEvent.VictoryDolph;
				break;
		case CharacterVoiceType.Sammo:
			result = SoundEvent.VictorySammo;
				break;
		case CharacterVoiceType.ViewtifulJoe:
			result = SoundEvent.VictoryViewtifulJoe;
				break;
		case CharacterVoiceType.Lester:
			result = SoundEvent.VictoryLester;
				break;
		case CharacterVoiceType.Ryu:
			result = SoundEvent.VictoryRyu;
				break;
		case CharacterVoiceType.Ken:
			result = SoundEvent.VictoryKen;
				break;
		case CharacterVoiceType.ChunLi:
			result = SoundEvent.VictoryChunLi;
				break;
		case CharacterVoiceType.Blanka:
			result = SoundEvent.VictoryBlanka;
				break;
		default:
			result = SoundEvent.VictoryParker;
				break;
		}
				return result;
	}

    /// <summary>
    /// Handles the volume event raised by Awake and by the volume setters, storing the ratio and
    /// applying it to the live sources.
    /// </summary>
    private void OnAudioVolumeChange(VolumeSetter.AudioType type, float volumeRatio)
    {
			if (type == VolumeSetter.AudioType.Sound)
			{
				// While sound or music is disabled by Tweakables, the change is dropped entirely,
				// so the stored volume stays at 0 as well.
				if(!Tweakables.disableSounds) {
					volumeSound = volumeRatio;
					audio.volume = volumeRatio;
				}
      } 
			else if (type == VolumeSetter.AudioType.Music)
			{
				if(!Tweakables.disableMusic) {
					volumeMusic = volumeRatio;
					if(musicIntance) {
						musicIntance.audio.volume = volumeRatio;
					}
				}
      }
    }

    /// <summary>
    /// Stops the current music, detaches it from this object and drops the reference, then clones
    /// the prefab for the requested type.
    /// </summary>
    void PlayMusic(MusicType musicType, string prefabName) {
				StopMusic();
				// The old music object is unparented here, so it no longer follows this object
				// across scene loads.
				if(musicIntance) {
			musicIntance.transform.parent = null;
			musicIntance = null;
				}

				if(musicType == MusicType.Menu) {
						musicIntance = (GameObject)Instantiate(audioSourceMusicMenu);
				}
				else if(musicType == MusicType.Credits) {
						musicIntance = (GameObject)Instantiate(audioSourceMusicCredits);
				}
				else if(musicType == MusicType.Cinematic) {
						musicIntance = (GameObject)Instantiate(audioSourceMusicCinematic);
				}
				else if(musicType == MusicType.Boss) {
						musicIntance = (GameObject)Instantiate(audioSourceMusicBoss);
				}
				else if(musicType == MusicType.Gameplay) {
						// Gameplay music needs a prefab name under "Sounds/AudioSources/Music/".
						// With no name, no music starts, and the old music stays stopped.
						if(!string.IsNullOrEmpty(prefabName)) {
								string finalMusicPath = "Sounds/AudioSources/Music/" + prefabName;
								musicIntance = (GameObject)Instantiate(Resources.Load(finalMusicPath));
						}
				}

				// currentMusicType changes only when a new music object was actually created.
				// MusicType.None never creates one.
				if(musicIntance) {
						musicIntance.transform.parent = gameObject.transform;
						musicIntance.audio.Play();
						currentMusicType = musicType;
				}
    }

		/// <summary>
		/// Stops any running fade first, so a fade that is still running cannot keep writing volume
		/// to a music object that PlayMusic has replaced.
		/// </summary>
		void StopMusic() {
				if(musicIntance) {
						StopAllCoroutines();
			 	 			musicIntance.audio.Stop();
				}
		}

    void OnPlayMusic(MusicType musicType, string prefabName)
    {
            PlayMusic(musicType, prefabName);
    }

		/// <summary>
		/// Only fades the music volume to 0 over fadeOutTime seconds; the source keeps playing
		/// silently.
		/// </summary>
		public void StopMusic(float fadeOutTime) {
				StartCoroutine(this.FadeOutMusic(fadeOutTime));
		}

		/// <summary>
		/// Lerps from the starting volume to 0 as i runs from 0 past 1, yielding once per frame.
		/// </summary>
		private IEnumerator FadeOutMusic(float timer) {
				float start = musicIntance.audio.volume;
				float end = 0f;
				float i = 0f;
				// Example: with timer 1 at 60 frames per second, i grows by about 0.0167 a frame
				// and ends after about 60 frames. A timer of 0 makes step infinite, and Lerp
				// clamps, so the volume drops to 0 in one frame.
				float step = 1f / timer;
				while (i <= 1) {
					i += step * Time.deltaTime;
					musicIntance.audio.volume = Mathf.Lerp(start,end,i);
					yield return null;
				}
		}

    /// <summary>
    /// Fades the music out over one second unless the intro comes from the splash screen, then
    /// unloads the per-scene audio.
    /// </summary>
    void OnChangeScene()
    {
				if(musicIntance) {
						if(!MenuManager.getInstance().introFromSplash)
								StopMusic(1f);
				}
			
				UnloadInGameAudioSources();
    }

		/// <summary>
		/// Passes a value to the AudioThresholdEvent component on the given object. A missing
		/// object or component is ignored.
		/// </summary>
		void AudioThresholdEvent(GameObject go, int valueParam) {
				if(go) {
						AudioThresholdEvent audioThresholdEvent = go.GetComponent<AudioThresholdEvent>();
						if(audioThresholdEvent)
								audioThresholdEvent.EventForValue(valueParam);
				}
		}

		void OnComboStreakChanged(int comboStreak) {
				AudioThresholdEvent(comboStreakInstance, comboStreak);
		}

		/// <summary>
		/// Only the multiplier is forwarded to the super-meter object; varietyAttackCount is not
		/// used.
		/// </summary>
		void OnSuperMoveMultiplierChanged(int superMoveMultiplier, int varietyAttackCount) {
				AudioThresholdEvent(superMeterInstance, superMoveMultiplier);
		}

		/// <summary>
		/// Raises the music pitch on the last wave of a round that has more than one wave.
		/// </summary>
		void OnNewEnnemyWave(int waveNumber, int waveTotal) {
				// Example: wave 3 of 3 sets the pitch, and wave 2 of 3 does not. Wave 1 of 1 is
				// excluded by the waveNumber != 1 check.
				if(musicIntance && waveNumber != 1 && waveNumber == waveTotal) {
						musicIntance.audio.pitch = Tweakables.lastWaveMusicPitch;
				}
		}

		/// <summary>
		/// Undoes the last-wave pitch change and the music fade or mute by resetting pitch to 1 and
		/// calling the music object's VolumeSetter.
		/// </summary>
		void OnGameRestart() {
				if(musicIntance) {
						musicIntance.audio.pitch = 1;
						VolumeSetter volumeSetter = musicIntance.GetComponent<VolumeSetter>();
						if(volumeSetter) {
						volumeSetter.ResetVolume();
						}
						else {
							Debug.LogWarning("Missing VolumeSetter component on " + musicIntance);
						}
				}
		}

		/// <summary>
		/// Mutes the music at once, without a fade, and plays the FightStart menu clip.
		/// OnGameRestart later restores the volume through VolumeSetter.
		/// </summary>
		void OnVariableMotionStart() {
				if(musicIntance) {
						musicIntance.audio.volume = 0;
				}
				TriggerMenuSound(MenuSoundEvent.FightStart);
		}

		/// <summary>
		/// Destroys every source whose tag is not the always-loaded tag, which includes both
		/// in-game and front-end sources, and nulls their slots. It then destroys the three
		/// threshold objects and clears every clip slot not flagged always-loaded.
		/// </summary>
		void UnloadInGameAudioSources() {
				if(audioSourceList != null) {
						for(int i = 0; i < (int)SoundEvent.MaxCount; ++i) {
								AudioSource audioSource = audioSourceList[i];
								if(audioSource) {
										// The tag set in LoadAudioSource is the only marker used
										// here, so a source cloned without that path would be
										// unloaded too.
										if(audioSource.gameObject.tag.Equals(AlwaysLoadedAudioTag) == false) {
												Destroy(audioSource.gameObject);
												audioSourceList[i] = null;
										}
								}
						}
				}

				if (comboStreakInstance) {
			 			Destroy(comboStreakInstance);
						comboStreakInstance = null;
				}

				if (superMeterInstance) {
			 			Destroy(superMeterInstance);
						superMeterInstance = null;
				}

				if (comboStreakBreakInstance) {
			 			Destroy(comboStreakBreakInstance);
						comboStreakBreakInstance = null;
				}

				// Front-end and in-game clips are both unflagged, so both are dropped here and
				// must be loaded again by their containers.
				for(int i = 0; i < (int)MenuSoundEvent.MaxCount; ++i) {
						if(audioClipLoadingTypeList[i] == false) {
								audioClipList[i] = null;
						}
				}
		}

		/// <summary>
		/// Returns null before Awake has built the list, or when the slot was never loaded or has
		/// been cleared.
		/// </summary>
		public AudioClip GetAudioClipForMenuEvent(MenuSoundEvent menuEvent) {
				AudioClip result = null;

				if(audioClipList != null) {
						result = audioClipList[(int)menuEvent];
				}
				return result;
		}

		/// <summary>
		/// Pauses all audio through the global AudioListener while the application is out of focus,
		/// and resumes it on return.
		/// </summary>
		private void OnApplicationFocus(bool focusStatus)
		{
				bool pauseValue = !focusStatus;

				Debug.Log("OnApplicationFocus " + focusStatus + " called, setting AudioListener.pause to " + pauseValue);
				AudioListener.pause = pauseValue;
		}

		/// <summary>
		/// Flags the voice type of every enemy in every wave of the round, reading each enemy's
		/// "voice_type" from GameParameters.
		/// </summary>
		void FillVoiceTypeUsed(RoundInfo currentRoundInfo){
				foreach(WaveInfo waveInfo in currentRoundInfo.waveInfoList) {
			foreach(WaveEnemyInfo waveEnemyInfo in waveInfo.enemyInfoList) {
							object voiceTypeObj = GameParameters.GetInstance().GetObjectForCharacter(waveEnemyInfo.type, true, "voice_type");
							// A null or empty voice type is logged as an error, and no flag is set
							// for that enemy.
							if(!string.IsNullOrEmpty((string)voiceTypeObj)) {
									// Unrecognised strings map to Male, so the Male flag is set
									// for them and Male voice prefabs get loaded.
									CharacterVoiceType characterVoiceType = GetVoiceTypeFromString((string)voiceTypeObj);
									voiceTypeUsed[(int)characterVoiceType] = true;
							}
							else{
									Debug.LogError("cant get GP_VOICE_TYPE for character type " + waveEnemyInfo.type);
							}
					}
				}
		}
}
