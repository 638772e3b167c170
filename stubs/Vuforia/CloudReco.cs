// Stand-in for Vuforia's cloud recognition: the behaviour that initialises the object tracker's
// TargetFinder and tells its ICloudRecoEventHandlers, and the entry that plays the cloud service's
// part (CloudRecognition.Recognize, the Player's `reco`): a result reaches the handlers only while
// cloud recognition is initialised and requesting, and the camera and object tracker run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Vuforia
{
	public interface ICloudRecoEventHandler
	{
		void OnInitialized ();
		void OnInitError (TargetFinder.InitState initError);
		void OnUpdateError (TargetFinder.UpdateState updateError);
		void OnStateChanged (bool scanning);
		void OnNewSearchResult (TargetFinder.TargetSearchResult targetSearchResult);
	}

	public abstract class CloudRecoAbstractBehaviour : MonoBehaviour
	{
		[NonSerialized] internal List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler> ();
		[NonSerialized] internal bool initialized;
		bool recoEnabled = true;

		static TargetFinder Finder {
			get {
				ObjectTracker t = TrackerManager.Instance.GetTracker<ObjectTracker> ();
				return t == null ? null : t.TargetFinder;
			}
		}

		/// <summary>Turns the requests to the cloud service on or off (the TargetFinder starts or stops).</summary>
		public bool CloudRecoEnabled {
			get { return recoEnabled; }
			set {
				recoEnabled = value;
				if (!initialized || Finder == null) return;
				if (value) Finder.StartRecognition (); else Finder.Stop ();
				Tell (h => h.OnStateChanged (value));
			}
		}

		/// <summary>A handler that registers after initialisation hears of it at once.</summary>
		public void RegisterEventHandler (ICloudRecoEventHandler handler)
		{
			if (handlers == null) handlers = new List<ICloudRecoEventHandler> ();
			if (handlers.Contains (handler)) return;
			handlers.Add (handler);
			if (initialized) Call (handler, h => h.OnInitialized ());
		}

		void Start ()
		{
			TargetFinder finder = Finder;
			if (finder == null) {
				Debug.Log ("[Vuforia] cloud recognition can't start: the object tracker is not initialised");
				Tell (h => h.OnInitError (TargetFinder.InitState.INIT_ERROR_SERVICE_NOT_AVAILABLE));
				return;
			}
			finder.StartInit ("", "");
			initialized = finder.GetInitState () == TargetFinder.InitState.INIT_SUCCESS;
			if (!initialized) return;
			Tell (h => h.OnInitialized ());
			if (recoEnabled) {
				finder.StartRecognition ();
				Tell (h => h.OnStateChanged (true));
			}
		}

		internal void Tell (Action<ICloudRecoEventHandler> message)
		{
			if (handlers == null) return;
			foreach (ICloudRecoEventHandler h in handlers.ToArray ()) Call (h, message);
		}

		static void Call (ICloudRecoEventHandler h, Action<ICloudRecoEventHandler> message)
		{
			try {
				message (h);
			} catch (Exception e) {
				Engine.LogException (e);
			}
		}
	}

	/// <summary>The cloud service: what the camera finds when it looks at a page.</summary>
	public static class CloudRecognition
	{
		/// <summary>
		/// The cloud service recognises target NAME with that metadata text (uniqueId null or empty: an id
		/// computed from the name). Returns what happened.
		/// </summary>
		public static string Recognize (string targetName, string metadata, string uniqueId)
		{
			CloudRecoAbstractBehaviour[] listening = UnityEngine.Object.FindObjectsOfType (typeof (CloudRecoAbstractBehaviour))
				.Cast<CloudRecoAbstractBehaviour> ().Where (b => b.enabled && b.initialized).ToArray ();
			ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker> ();
			string why = listening.Length == 0 ? "no cloud recognition initialised"
				: Runtime.NotSeeing () ?? (!tracker.TargetFinder.IsRequesting () ? "cloud recognition is off" : null);
			if (why != null) return "not recognised: " + why;
			if (string.IsNullOrEmpty (uniqueId))
				uniqueId = Convert.ToHexString (MD5.HashData (Encoding.UTF8.GetBytes (targetName))).ToLowerInvariant ();
			TargetFinder.TargetSearchResult result = new TargetFinder.TargetSearchResult {
				TargetName = targetName, UniqueTargetId = uniqueId, MetaData = metadata
			};
			foreach (CloudRecoAbstractBehaviour b in listening) b.Tell (h => h.OnNewSearchResult (result));
			return "recognised " + targetName + " (" + uniqueId + ")";
		}
	}
}
