using UnityEngine;
using System.Collections;

public class RefillScreen : MonoBehaviour
{
	public RefillPanel refillPanel;

	void Start()
	{
		refillPanel.Prepare(false);
		StartCoroutine(BeginRefill());
	}

	// The refill pawns start one frame after they are added
	IEnumerator BeginRefill()
	{
		yield return null;
		refillPanel.Begin();
	}

	public void End()
	{
		GUIManager.GetInstance().OnEndRefill();
		NGUITools.Destroy(this.gameObject);
	}
}
