/*
 * Keeps a single TweakablesManager alive across scene loads and uses the build's setup type to
 * write the static Tweakables settings once, when the first instance wakes. Three switches run in
 * order on the same setup type: the first sets per-platform IDs and the link and IAP flags, the
 * second turns debug features on for dev builds and off otherwise, and the third changes combat
 * rules for DaldeTo only. Fields that no case writes keep their starting values in Tweakables.
 */
using UnityEngine;
using Prime31;

public class TweakablesManager : MonoBehaviour {
	static TweakablesManager instance = null;
	public static TweakablesManager Instance {
		get {
			return instance;
		}
	}
	void Awake() {
		// A later duplicate destroys its whole GameObject, so the setup below runs only for the
		// instance that holds the static slot.
		if(instance != null && instance != this) {
			Destroy(this.gameObject);
		} else {
			instance = this;
			// Persisting across scene loads keeps this instance in the slot, so managers in later
			// scenes are removed.
			DontDestroyOnLoad(this.gameObject);

			BuildVersion.SetupType setupType = BuildVersion.GetInstance().setupType;

			Debug.Log("Seting up tweakables for "+setupType.ToString());
			// A setup type with no case here leaves flurryId, CrittercismAppID and the link and
			// IAP flags unchanged.
			switch(setupType) {
			case BuildVersion.SetupType.IOS_dev:
			case BuildVersion.SetupType.IOS_release:
				Tweakables.flurryId = "YOUR_FLURRY_API_KEY_IOS";
				Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID_IOS";
				break;
			case BuildVersion.SetupType.Google_dev:
			case BuildVersion.SetupType.Google_release:
				Tweakables.useAmazonIAPInsteadOfGooglePlay = false;
				Tweakables.flurryId = "YOUR_FLURRY_API_KEY_ANDROID";
				Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID_ANDROID";
				break;
			case BuildVersion.SetupType.Amazon_dev:
			case BuildVersion.SetupType.Amazon_release:
				Tweakables.useExternalLinks = false;
				Tweakables.useAmazonIAPInsteadOfGooglePlay = true;
				Tweakables.flurryId = "YOUR_FLURRY_API_KEY_ANDROID";
				Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID_AMAZON";
				break;
			case BuildVersion.SetupType.Google_freemium_dev:
			case BuildVersion.SetupType.Google_freemium_release:
				Tweakables.useAmazonIAPInsteadOfGooglePlay = false;
				Tweakables.flurryId = "YOUR_FLURRY_API_KEY_FREEMIUM";
				Tweakables.CrittercismAppID = "YOUR_CRITTERCISM_APP_ID_FREEMIUM";
				break;
			// DaldeTo sets only useExternalLinks, so its IDs and IAP flag keep their starting
			// values.
			case BuildVersion.SetupType.DaldeTo:
				Tweakables.useExternalLinks = false;
				break;
			}

			// Every listed dev type enables both debug flags, and every listed release type plus
			// DaldeTo disables them.
			switch(setupType) {
			case BuildVersion.SetupType.IOS_dev:
			case BuildVersion.SetupType.Google_dev:
			case BuildVersion.SetupType.Amazon_dev:
			case BuildVersion.SetupType.Google_freemium_dev:
				Tweakables.showInternalNumber = true;
				Tweakables.activeGodModeCheatCode = true;
				break;
			case BuildVersion.SetupType.IOS_release:
			case BuildVersion.SetupType.Google_release:
			case BuildVersion.SetupType.Amazon_release:
			case BuildVersion.SetupType.Google_freemium_release:
			case BuildVersion.SetupType.DaldeTo:
				Tweakables.showInternalNumber = false;
				Tweakables.activeGodModeCheatCode = false;
				break;
			}

			// Only DaldeTo changes anything in this switch; every other listed case leaves the
			// counter and guard fields as they are.
			switch(setupType) {
			case BuildVersion.SetupType.IOS_dev:
				break;
			case BuildVersion.SetupType.IOS_release:
				break;
			case BuildVersion.SetupType.Google_dev:
				break;
			case BuildVersion.SetupType.Google_release:
				break;
			case BuildVersion.SetupType.Amazon_dev:
				break;
			case BuildVersion.SetupType.Amazon_release:
				break;
			case BuildVersion.SetupType.Google_freemium_dev:
				break;
			case BuildVersion.SetupType.Google_freemium_release:
				break;
			case BuildVersion.SetupType.DaldeTo:
				Tweakables.enableCounterAnytime = true;
				Tweakables.successiveCounterRatio = 0;
				Tweakables.enableEnemyGuardOnFirstHit = false;
				break;
			}
		}
	}
}
