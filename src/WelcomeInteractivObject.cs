using UnityEngine;

public class WelcomeInteractivObject : MonoBehaviour {

	/// <summary>
	/// Incremented in every Awake and never decremented in this class.
	/// </summary>
	public static int totalObjectCount = 0;
	protected bool spriteDeactivated = false;
	private bool justEnabled;
	
	public bool isHiddenReward = false;
	public string hiddenRewardName;

	// perta gameobject in charge of sprite animation activation
	protected GameObject linkedObject;

	// Some objects are active by default
	protected bool isActive = true;
	public bool initiallyActive = true;

	private void Awake() {
		totalObjectCount++;
	}

	private void OnEnable() {
		justEnabled = true;
	}


	// Used to activate/deactivate the object
	public virtual void OnTap() {
		if (!isActive) {
			Activate();
		} else {
			Deactivate();
		}
		// Flipped only after Activate/Deactivate have run, so overrides still see the old value.
		isActive = !isActive;
		
		if (isHiddenReward) {
			// A tap counts only with a non-empty name, and paddos play only when the manager
			// accepts it.
			if(hiddenRewardName != null
			   && hiddenRewardName.CompareTo(string.Empty) != 0) {
				if(HiddenRewardsManager.instance.TapInteractiveWelcomeElement(hiddenRewardName)) {
					PlayPaddos();
				}
			}
		}
	}
	
	public void PlayPaddos() {
		GameObject paddosPrefab = (GameObject) Resources.Load("FlyingPaddos");
		GameObject paddosGO = NGUITools.AddChild(this.gameObject, paddosPrefab);
		paddosGO.transform.localPosition = Vector3.zero;
	}

	// to be replaced for each kind of object, with its own animation method
	protected virtual void Activate() {
		NGUITools.SetActive(linkedObject, true);
	}
	// to be replaced for each kind of object, with its own animation method
	protected virtual void Deactivate() {
		NGUITools.SetActive(linkedObject, false);
	}

	// use Update instead of Start to avoid execution order errors
	private void Update() {
		if (justEnabled) {
			if (linkedObject == null) {
				// Needs a child UISprite; the first one found becomes linkedObject.
				linkedObject = GetComponentInChildren<UISprite>().gameObject;	
			}

			if (!initiallyActive) {
				isActive = false;
				// Clearing spriteDeactivated makes the check below hide the sprite once.
				spriteDeactivated = false;
			}
			justEnabled = false;
		}
		if (!isActive && !spriteDeactivated) {
			spriteDeactivated = true;
			NGUITools.SetActive(linkedObject, false);
		} 
	}
}
