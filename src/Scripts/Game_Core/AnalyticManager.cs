using UnityEngine;
using System.Collections.Generic;

/**
 * Analytics, kept locally: no analytics service is reached.
 **/
public class AnalyticManager {
	private static AnalyticManager mInst;
	
	// Mean delays between two online saves, as reported by OnlineAccountManager.
	public List<float> onlineSaveMeanIntervals = new List<float>();
	
	public static AnalyticManager GetInstance() {
		if (mInst == null) {
			mInst = new AnalyticManager();
		}
		return mInst;
	}
	
	public void ProcessOnlineSave(float meanInterval) {
		onlineSaveMeanIntervals.Add(meanInterval);
		Debug.Log("Analytics: mean interval between online saves " + meanInterval);
	}
}
