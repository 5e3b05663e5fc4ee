/*
 * A short-lived marker that starts at the start object's position, fades in, and moves to a point
 * 200 units right of the end object. It fades out in its last tenth of a second and then destroys
 * itself.
 */
using UnityEngine;

public class RescueLittleOne : MonoBehaviour
{
	private float counter;
	private float travelDuration = 0.5f;
	private float alphaDuration = 0.1f;
	
	private void Start()
	{
	}
	
	public void Init( GameObject start, GameObject end )
	{
		transform.localPosition = start.transform.localPosition;
		GetComponentInChildren<UILabel>().alpha = 0f;
		
		TweenColor.Begin( transform.GetChild(0).gameObject, alphaDuration, new Color(1f, 1f, 1f, 1f ));
		
		TweenPosition.Begin( gameObject, travelDuration, end.transform.localPosition + new Vector3(200f, 0f, 1f ));
		
		counter = Time.realtimeSinceStartup + travelDuration;
	}
	
	private void Update()
	{
		if( counter - Time.realtimeSinceStartup < 0f )
		{
			NGUITools.Destroy( gameObject );
		}
		else if( counter - Time.realtimeSinceStartup <= alphaDuration )
		{
			// The fade-out tween is restarted on every frame within the final alphaDuration
			// seconds.
			TweenColor.Begin( transform.GetChild(0).gameObject, alphaDuration, new Color(1f, 1f, 1f, 0f));
		}
	}
}
