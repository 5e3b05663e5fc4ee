using UnityEngine;

// "Loading..." dots: the label on this object shows one more dot every interval, up to maxDots, then starts again.
public class AnimatedDots : MonoBehaviour
{
	public float interval = 0.3f;
	public int maxDots = 3;

	private UILabel label;
	private int dots;
	private float timer;

	void Start()
	{
		label = GetComponent<UILabel>();
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (timer < interval)
		{
			return;
		}
		timer = 0f;
		dots = (dots + 1) % (maxDots + 1);
		if (label != null)
		{
			label.text = new string('.', dots);
		}
	}
}
