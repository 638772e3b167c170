/*
 * Flips the camera image vertically once, by multiplying its projection matrix by a scale of (1,
 * -1, 1). Backface culling is reversed around each render because a flip on a single axis inverts
 * triangle winding. Every pre-cull also starts the Vuforia object and marker trackers and the
 * camera device.
 */
using UnityEngine;
using Vuforia;

[RequireComponent (typeof (Camera))]

public class CameraRotate : MonoBehaviour {
	
	bool mFlipped;
	bool mFlipHorizontal = false;
	bool mFlipVertical = true;
	bool mFirstCall = true;

	void OnPreCull () 
	{

		if (!mFlipped)
		{
			Camera cam = GetComponent<Camera>();
			Vector3 _scale = new Vector3(mFlipHorizontal ? -1 : 1, mFlipVertical ? -1 : 1, 1);
			Matrix4x4 mat = cam.projectionMatrix * Matrix4x4.Scale(_scale);
			cam.projectionMatrix = mat;
			mFlipped = true;
			mFirstCall = false;
		}

		ObjectTracker objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		MarkerTracker markerTracker = TrackerManager.Instance.GetTracker<MarkerTracker>();
		
		objTracker.Start();
		markerTracker.Start();
		
		CameraDevice.Instance.Start();
		

	}
	
	void OnPreRender () 
	{
		if (mFlipVertical && !mFlipHorizontal || mFlipHorizontal && !mFlipVertical) {
			GL.SetRevertBackfacing (true);
		}

	}
	
	void OnPostRender () 
	{
		if (mFlipVertical && !mFlipHorizontal || mFlipHorizontal && !mFlipVertical) {
			GL.SetRevertBackfacing (false);
		}

	}
}
