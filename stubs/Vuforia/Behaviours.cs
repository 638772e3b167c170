// Stand-in for Vuforia's behaviours: the trackables (TrackableBehaviour with its status and event
// handlers, the image and cylinder targets) and the abstract bases of src/Vuforia/*.cs. A trackable's
// status changes when the camera finds or loses it (SetStatus, the Player's `track`) and its handlers
// are told; nothing is seen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public abstract class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		/// <summary>The target's name in its database (a scene may set it); empty: the object's name.</summary>
		public string mTrackableName = "";
		[NonSerialized] Status status = Status.UNKNOWN;
		[NonSerialized] List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler> ();

		public string TrackableName { get { return string.IsNullOrEmpty (mTrackableName) ? name : mTrackableName; } }
		public Status CurrentStatus { get { return status; } }

		public void RegisterTrackableEventHandler (ITrackableEventHandler handler)
		{
			if (handlers == null) handlers = new List<ITrackableEventHandler> ();
			if (!handlers.Contains (handler)) handlers.Add (handler);
		}

		static bool Found (Status s) { return s == Status.DETECTED || s == Status.TRACKED || s == Status.EXTENDED_TRACKED; }

		/// <summary>
		/// The camera finds (TRACKED) or loses (NOT_FOUND) this target; its handlers hear of a change.
		/// Nothing is found while the camera or the object tracker is stopped, or the target is disabled.
		/// </summary>
		public bool SetStatus (Status newStatus)
		{
			if (Found (newStatus)) {
				string why = !isActiveAndEnabled ? "the target is disabled" : Runtime.NotSeeing ();
				if (why != null) {
					Debug.Log ("[Vuforia] " + TrackableName + " not found: " + why);
					return false;
				}
			}
			if (newStatus == status) return false;
			Status previous = status;
			status = newStatus;
			Debug.Log ("[Vuforia] " + TrackableName + " " + newStatus);
			if (handlers != null)
				foreach (ITrackableEventHandler h in handlers.ToArray ()) {
					try {
						h.OnTrackableStateChanged (previous, newStatus);
					} catch (Exception e) {
						Engine.LogException (e);
					}
				}
			return true;
		}
	}

	/// <summary>The image target of a trackable: extended tracking keeps it tracked out of view.</summary>
	public class ImageTarget
	{
		readonly TrackableBehaviour owner;
		bool extended;

		internal ImageTarget (TrackableBehaviour owner) { this.owner = owner; }

		public bool StartExtendedTracking () { return Extend (true); }
		public bool StopExtendedTracking () { return Extend (false); }

		bool Extend (bool on)
		{
			if (extended == on) return true;
			extended = on;
			Debug.Log ("[Vuforia] " + owner.TrackableName + " extended tracking " + (on ? "on" : "off"));
			return true;
		}
	}

	public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour
	{
		[NonSerialized] internal bool foundPending;
		[NonSerialized] ImageTarget target;

		public ImageTarget ImageTarget { get { if (target == null) target = new ImageTarget (this); return target; } }

		/// <summary>Fits the target's scale to its printed size; the stand-in has no sizes to fit.</summary>
		protected virtual bool CorrectScaleImpl () { return false; }

		/// <summary>A target that cloud recognition enabled is reported found on the next frame.</summary>
		internal override void OnFrame ()
		{
			if (!foundPending) return;
			foundPending = false;
			SetStatus (Status.TRACKED);
		}
	}

	public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }

	/// <summary>The plane the camera image is drawn on.</summary>
	public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

	/// <summary>Hides what lies outside the camera image.</summary>
	public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }
}
