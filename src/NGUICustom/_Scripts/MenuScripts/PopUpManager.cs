/*
 * Keeps a single PopUpManager across scene loads. It instantiates and destroys the PopUpRoot
 * prefab, stores the previous pop-up type for back navigation, and forwards escape to the open
 * panel.
 */
using UnityEngine;

public class PopUpManager : MonoBehaviour
{
	static PopUpManager mInst;
	
	/// <summary>
	/// Lazy lookup: it uses an existing manager in the scene, or creates one on a new persistent
	/// GameObject.
	/// </summary>
	public static PopUpManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = FindObjectOfType(typeof(PopUpManager)) as PopUpManager;
				
				if (mInst == null)
				{
					GameObject obj = new GameObject("_PopUpManager"); 
					DontDestroyOnLoad(obj);
					mInst = obj.AddComponent<PopUpManager>();
				}
			}
			return mInst;
		}
	}

	public GameObject PopUpRoot;
	private GameObject mPopUpRoot;

	public PopUpMainPanel.EPopUpType previousType;

	void Awake()
	{
		// A second manager, for example from a reloaded scene, destroys its own GameObject so the
		// first one stays the instance.
		if(mInst == null)
		{
			mInst = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{	
			Destroy (gameObject);
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	internal void OpenPopUp()
	{
		// The comparison uses UnityEngine.Object's bool conversion, so an unassigned or destroyed
		// prefab instantiates nothing.
		if(PopUpRoot == true)
		{
			mPopUpRoot = Instantiate(PopUpRoot) as GameObject;
		}
	}
	
	internal void ClosePopUp()
	{
		Destroy(mPopUpRoot);
		mPopUpRoot = null;
	}

	internal void ChangePopUpState(PopUpMainPanel.EPopUpType formerPopUpType)
	{

	}

	public void OnEscape()
	{
		// Works only while a pop-up is open. It walks from the root's PopUpMainPanel to the
		// PopUpPanel on the created panel, whose default OnEscape acts as cancel.
		mPopUpRoot.GetComponent<PopUpMainPanel>().panelObject.GetComponent<PopUpPanel>().OnEscape();
	}
}
