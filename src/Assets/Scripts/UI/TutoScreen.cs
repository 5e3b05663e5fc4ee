/*
 * Steps through tutorial sprites by name. OnNext advances the index, and past the last entry
 * OnStop destroys the screen and notifies GUIManager.
 */
using UnityEngine;

public class TutoScreen : MonoBehaviour
{
	public string[] tutoList = {"tuto01", "tuto02", "tuto03"};
	public UISprite currentTutoSprite;
	int index = 0;
	
	// Use this for initialization
	void Start ()
	{
		this.currentTutoSprite.spriteName = tutoList[index];
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
	
	public void OnNext()
	{
		this.index++;
		// With three entries, the third OnNext call makes index 3, which ends the tutorial.
		if (this.index < tutoList.Length)
		{
			this.currentTutoSprite.spriteName = tutoList[index];
		}
		else
		{
			this.OnStop();
		}
	}
	
	public void OnStop()
	{
		NGUITools.Destroy(this.gameObject);
		GUIManager.GetInstance().OnEndTuto();
	}
}
