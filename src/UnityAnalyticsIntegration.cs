/*
 * Starts the Unity Analytics SDK with the given app id at Start.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour {

	void Start ()
	{
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
	}

}
