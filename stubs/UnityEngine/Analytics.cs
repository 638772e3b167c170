// Stand-in for the Unity Analytics SDK (UnityEngine.Cloud.Analytics): nothing is sent; each call is a
// log line and a line in analytics.txt in persistentDataPath (name, then the data as JSON).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized }

	public static class UnityAnalytics
	{
		static string appId;

		static void Record (string line)
		{
			Directory.CreateDirectory (Application.persistentDataPath);
			File.AppendAllText (Path.Combine (Application.persistentDataPath, "analytics.txt"), line + "\n");
		}

		public static AnalyticsResult StartSDK (string appId)
		{
			UnityAnalytics.appId = appId;
			Debug.Log ("[Analytics] SDK started, app " + appId);
			Record ("StartSDK\t" + JsonSerializer.Serialize (appId));
			return AnalyticsResult.Ok;
		}

		/// <summary>Records the event; before StartSDK it is recorded too, but the result says so.</summary>
		public static AnalyticsResult CustomEvent (string customEventName, IDictionary<string, object> eventData)
		{
			string data = JsonSerializer.Serialize (eventData ?? new Dictionary<string, object> ());
			Debug.Log ("[Analytics] event " + customEventName + " " + data);
			Record (customEventName + "\t" + data);
			return appId == null ? AnalyticsResult.NotInitialized : AnalyticsResult.Ok;
		}
	}
}
