using UnityEngine;

public class ReadyScreen : MonoBehaviour
{
	public UILabel readyLabel;

	// The game is frozen (time scale 0) while this screen shows: real time is used
	private float readyDuration = 1.5f;
	private float endDate = -1.0f;

	void Start()
	{
		readyLabel.text = Localization.instance.Get("ready");
		endDate = Time.realtimeSinceStartup + readyDuration;
	}

	void Update()
	{
		if (endDate >= 0.0f && Time.realtimeSinceStartup >= endDate)
		{
			endDate = -1.0f;
			NGUITools.Destroy(this.gameObject);
			GameEventManager.ReadyScreenEnd();
		}
	}
}
