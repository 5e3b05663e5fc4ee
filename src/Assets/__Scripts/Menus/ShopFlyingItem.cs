/*
 * Moves a purchased item's image along a gravity arc from its start to a target in exactly 0.8
 * seconds and fades it out over the last 0.2 seconds. It then tells ShopDetailScene that it
 * arrived and destroys itself.
 */
using UnityEngine;

public class ShopFlyingItem : MonoBehaviour
{
	private Vector2 itemCelerity;
	private float travelDuration = 0.8f;
	private float timeLife;
	private float g = -3924.0002f;
	private bool disappearing = false;
	private string itemName;
	
	/// <summary>
	/// Solves the launch velocity: x speed is distance over time, and y speed makes vy*T + g*T*T/2
	/// equal the vertical distance. Example: equal start and end heights give vy = -g*T/2, which
	/// points upward because g is negative.
	/// </summary>
	public void GoTo(Vector3 destination, string item)
	{
		itemCelerity = new Vector2(	(destination.x-transform.localPosition.x)/travelDuration,
									((destination.y-transform.localPosition.y) - travelDuration * travelDuration * g /2) / travelDuration);
	
		timeLife = travelDuration;
		itemName = item;
	}
	
	void Update()
	{
		float deltaTime = Time.deltaTime;
		
		// Exact integration under constant g, so the landing point does not depend on frame rate.
		transform.localPosition = new Vector3(	transform.localPosition.x + itemCelerity.x*deltaTime,
												transform.localPosition.y + (itemCelerity.y*deltaTime+g*deltaTime*deltaTime/2),
												0);
		
		itemCelerity = new Vector2(itemCelerity.x, itemCelerity.y + g*deltaTime);
		timeLife -= deltaTime;
		
		if(timeLife < 0f)
		{
			ShopDetailScene shopDetailScene = (ShopDetailScene)FindObjectOfType(typeof(ShopDetailScene));
			shopDetailScene.FlyingItemArrived(itemName);
			NGUITools.Destroy(gameObject);
		}
		else if(timeLife < 0.2f && !disappearing)
		{
			TweenColor.Begin(transform.GetChild(0).gameObject, 0.2f, new Color(1f, 1f, 1f, 0f));
			disappearing = true;
		}
	}
	
	/// <summary>
	/// Disabling, such as leaving the menu, destroys the flyer without reporting its arrival.
	/// </summary>
	private void OnDisable()
	{
		NGUITools.Destroy(this.gameObject);
	}
}
