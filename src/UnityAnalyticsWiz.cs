/*
 * Starts the Unity Analytics SDK with the inspector-set project id.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;


public class UnityAnalyticsWiz : MonoBehaviour {
	
	public string projID;
	
	void Start () {
		UnityAnalytics.StartSDK(projID);
	}
}
