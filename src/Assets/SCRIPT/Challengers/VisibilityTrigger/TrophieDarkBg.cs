using UnityEngine;

public class TrophieDarkBg : MonoBehaviour
{
	public UISprite bgSprite;
	// Use this for initialization
	void Start()
	{
	}
	// Update is called once per frame
	void Update()
	{
	}

}
