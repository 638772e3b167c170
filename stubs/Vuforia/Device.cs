// Stand-in for Vuforia's device side: the camera (CameraDevice) and the trackers (TrackerManager,
// ObjectTracker with its TargetFinder, MarkerTracker). They keep their state and log each change;
// nothing is seen. Each loaded level starts Vuforia afresh, as the AR camera of a new scene does:
// back camera initialised and started, torch off, both trackers initialised and started, cloud
// recognition not initialised.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	static class Runtime
	{
		internal static CameraDevice camera;
		internal static TrackerManager trackers;

		static Runtime ()
		{
			Engine.LevelLoaded += level => Reset ();
			Reset ();
		}

		internal static void Touch () { }

		static void Reset ()
		{
			camera = new CameraDevice ();
			trackers = new TrackerManager ();
		}

		/// <summary>Whether the camera sees anything: camera started and object tracker started.</summary>
		internal static string NotSeeing ()
		{
			if (!camera.started) return "the camera is stopped";
			ObjectTracker t = trackers.GetTracker<ObjectTracker> ();
			if (t == null) return "the object tracker is not initialised";
			if (!t.started) return "the object tracker is stopped";
			return null;
		}
	}

	public class CameraDevice
	{
		public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

		internal bool initialized = true, started = true, torch;
		internal CameraDirection direction = CameraDirection.CAMERA_BACK;

		internal CameraDevice () { }

		public static CameraDevice Instance { get { Runtime.Touch (); return Runtime.camera; } }

		static void Log (string s) { Debug.Log ("[CameraDevice] " + s); }

		public bool Init (CameraDirection cameraDirection)
		{
			if (initialized) {
				Log ("Init refused: already initialised");
				return false;
			}
			initialized = true;
			direction = cameraDirection == CameraDirection.CAMERA_FRONT ? CameraDirection.CAMERA_FRONT : CameraDirection.CAMERA_BACK;
			Log ("initialised, " + (direction == CameraDirection.CAMERA_FRONT ? "front" : "back") + " camera");
			return true;
		}

		public bool Deinit ()
		{
			if (!initialized || started) {
				Log ("Deinit refused: " + (started ? "camera started" : "not initialised"));
				return false;
			}
			initialized = false;
			Log ("deinitialised");
			return true;
		}

		public bool Start ()
		{
			if (started) return true;
			if (!initialized) {
				Log ("Start refused: not initialised");
				return false;
			}
			started = true;
			Log ("started");
			return true;
		}

		public bool Stop ()
		{
			if (!started) return false;
			started = false;
			torch = false;
			Log ("stopped");
			return true;
		}

		/// <summary>Only a started back camera has a torch.</summary>
		public bool SetFlashTorchMode (bool on)
		{
			if (!started || direction == CameraDirection.CAMERA_FRONT) {
				Log ("no torch: " + (started ? "front camera" : "camera stopped"));
				return false;
			}
			torch = on;
			Log ("torch " + (on ? "on" : "off"));
			return true;
		}
	}

	public abstract class Tracker
	{
		internal bool started;

		public bool Start ()
		{
			if (started) return true;
			started = true;
			Debug.Log ("[Vuforia] " + GetType ().Name + " started");
			return true;
		}

		public void Stop ()
		{
			if (!started) return;
			started = false;
			Debug.Log ("[Vuforia] " + GetType ().Name + " stopped");
		}
	}

	public class ObjectTracker : Tracker
	{
		readonly TargetFinder finder = new TargetFinder ();
		public TargetFinder TargetFinder { get { return finder; } }
	}

	public class MarkerTracker : Tracker { }

	public class TrackerManager
	{
		readonly Dictionary<Type, Tracker> initialized = new Dictionary<Type, Tracker> ();

		internal TrackerManager ()
		{
			initialized [typeof (ObjectTracker)] = new ObjectTracker { started = true };
			initialized [typeof (MarkerTracker)] = new MarkerTracker { started = true };
		}

		public static TrackerManager Instance { get { Runtime.Touch (); return Runtime.trackers; } }

		/// <summary>The tracker when it is initialised, else null.</summary>
		public T GetTracker<T> () where T : Tracker
		{
			Tracker t;
			return initialized.TryGetValue (typeof (T), out t) ? (T)t : null;
		}

		/// <summary>A new, stopped tracker; the one there when it is already initialised.</summary>
		public T InitTracker<T> () where T : Tracker, new()
		{
			T t = GetTracker<T> ();
			if (t != null) return t;
			t = new T ();
			initialized [typeof (T)] = t;
			Debug.Log ("[Vuforia] " + typeof (T).Name + " initialised");
			return t;
		}

		/// <summary>A started tracker can't be deinitialised.</summary>
		public bool DeinitTracker<T> () where T : Tracker
		{
			T t = GetTracker<T> ();
			if (t == null || t.started) {
				Debug.Log ("[Vuforia] Deinit " + typeof (T).Name + " refused: " + (t == null ? "not initialised" : "tracker started"));
				return false;
			}
			initialized.Remove (typeof (T));
			Debug.Log ("[Vuforia] " + typeof (T).Name + " deinitialised");
			return true;
		}
	}

	public class TargetFinder
	{
		public enum InitState { INIT_DEFAULT, INIT_RUNNING, INIT_SUCCESS, INIT_ERROR_NO_NETWORK_CONNECTION, INIT_ERROR_SERVICE_NOT_AVAILABLE }
		public enum UpdateState { UPDATE_NO_MATCH, UPDATE_NO_REQUEST, UPDATE_RESULTS_AVAILABLE, UPDATE_ERROR_NO_NETWORK_CONNECTION, UPDATE_ERROR_SERVICE_NOT_AVAILABLE }

		/// <summary>One target found by cloud recognition.</summary>
		public struct TargetSearchResult
		{
			public string TargetName;
			public string UniqueTargetId;
			public string MetaData;
		}

		InitState init = InitState.INIT_DEFAULT;
		bool requesting;

		internal TargetFinder () { }

		/// <summary>The stand-in service takes any keys; initialisation ends at once.</summary>
		public bool StartInit (string userAuthKey, string secretAuthKey)
		{
			init = InitState.INIT_SUCCESS;
			Debug.Log ("[Vuforia] cloud recognition initialised");
			return true;
		}

		public InitState GetInitState () { return init; }

		public bool StartRecognition ()
		{
			if (init != InitState.INIT_SUCCESS) return false;
			if (!requesting) Debug.Log ("[Vuforia] cloud recognition requesting");
			requesting = true;
			return true;
		}

		public bool Stop ()
		{
			if (requesting) Debug.Log ("[Vuforia] cloud recognition stopped");
			requesting = false;
			return true;
		}

		public bool IsRequesting () { return requesting; }

		/// <summary>
		/// Tracking of a result on a copy of the target template: the copy and its image target take the
		/// result's name, and the camera reports the target found on the next frame. Null when the object
		/// has no image target.
		/// </summary>
		public ImageTargetAbstractBehaviour EnableTracking (TargetSearchResult result, GameObject go)
		{
			ImageTargetAbstractBehaviour target = go == null ? null : go.GetComponent<ImageTargetAbstractBehaviour> ();
			if (target == null) {
				Debug.Log ("[Vuforia] EnableTracking: no image target on " + (go == null ? "null" : go.name));
				return null;
			}
			go.name = result.TargetName;
			target.mTrackableName = result.TargetName;
			target.foundPending = true;
			Debug.Log ("[Vuforia] tracking enabled on " + result.TargetName);
			return target;
		}
	}
}
