using UnityEngine;

public class CurrentTrophieItem : MonoBehaviour
{
	public UILabel trophieDescription;
	public UILabel trophieCount;
	public UILabel trophieTypeLabel;
	public UISprite trophieTypeBackground;
	public UISprite trophieBackground;

	// Use this for initialization
	void Start ()
	{	
	}

	public void Init(Challenge challenge)
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public float getHeight()
	{
		return trophieBackground.gameObject.transform.localScale.y;
	}
}
