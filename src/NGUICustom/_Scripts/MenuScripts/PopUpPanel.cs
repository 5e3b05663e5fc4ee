/// <summary>
/// This is the mother class of every popups
/// Each method here is meant to be overridden
/// </summary>

using UnityEngine;

public class PopUpPanel : MonoBehaviour
{
	protected virtual void OnValidateButtonPressed()
	{
		Transform panelObject = transform.parent.parent.parent; // this script will always be added to a direct child of a given panel (no need to look for parents above the manager on all levels)
		PopUpMainPanel popUp = panelObject.gameObject.GetComponent<PopUpMainPanel>();
		
		if(popUp != null)
			popUp.OnValidateButtonPressed();
		else
			Debug.LogWarning("WARNING: pop up main panel not found!!!");		
	}
	
	protected virtual void OnCancelButtonPressed()
	{
		Transform panelObject = transform.parent.parent.parent; // this script will always be added to a direct child of a given panel (no need to look for parents above the manager on all levels)
		PopUpMainPanel popUp = panelObject.gameObject.GetComponent<PopUpMainPanel>();
		
		if(popUp != null)
			popUp.OnCancelButtonPressed();
		else
			Debug.LogWarning("WARNING: pop up main panel not found!!!");		
	}

	protected virtual void OnThirdButtonPressed()
	{
		Transform panelObject = transform.parent.parent.parent; // this script will always be added to a direct child of a given panel (no need to look for parents above the manager on all levels)
		PopUpMainPanel popUp = panelObject.gameObject.GetComponent<PopUpMainPanel>();
		
		if(popUp != null)
			popUp.OnThirdButtonPressed();
		else
			Debug.LogWarning("WARNING: pop up main panel not found!!!");		
	}

	protected virtual void OnFourthButtonPressed()
	{
		Transform panelObject = transform.parent.parent.parent; // this script will always be added to a direct child of a given panel (no need to look for parents above the manager on all levels)
		PopUpMainPanel popUp = panelObject.gameObject.GetComponent<PopUpMainPanel>();
		
		if(popUp != null)
			popUp.OnFourthButtonPressed();
		else
			Debug.LogWarning("WARNING: pop up main panel not found!!!");		
	}

	public virtual void OnEscape()
	{
		OnCancelButtonPressed();
	}
}
