using UnityEngine;
using Vuforia;

/// <summary>
/// Moves content between the image target and the camera, so it can stay on screen after tracking
/// is lost.
/// </summary>
public class AssetStatic : MonoBehaviour {
	
	///Asset Estatico
	
	
	private CloudRecoTrackableEventHandler cRTEH;
	private ImageTargetBehaviour ITB;
	private Transform cam;
	private ContetsManager CM;
	
	public GameObject btCerrar;
	
	
	[SerializeField]
	private Vector3 posinCamera;
	[SerializeField]
	private Vector3 rotinCamera;     // this is the relative position, i.e it is along with your camera
	[SerializeField]
	private Vector3 scainCamera;

	[SerializeField]
	private Vector3 posinImage;
	[SerializeField]
	private Vector3 rotinImage;  // this is the relative rotation
	[SerializeField]
	private Vector3 scainImage; 
	
	// Use this for initialization
	void Awake () {
		CM = FindObjectOfType<ContetsManager>();
		ITB = FindObjectOfType<ImageTargetBehaviour>();
		cam = Camera.main.transform;

		if (!ITB || !cam || !CM) 
		{
			Debug.Log("Contents Manager or camera not found");
			enabled = false;
			return;
		}

		// Throws if no object named "CloudRecoTarget" exists.
		cRTEH = GameObject.Find("CloudRecoTarget").GetComponent<CloudRecoTrackableEventHandler>();

		if (cRTEH != null) {
			cRTEH.isAssetStatic = true;
		}
		else
			ParentCamera();

		// Reset here, so Start pins content to the camera only if tracking is lost between Awake
		// and Start. Without a handler the content stays where Awake pinned it.
		CM.trackLost = false;
	
	}

	void Start () {
	
		if(CM.trackLost)
			ParentCamera();
		else if(cRTEH != null)
			ParentImage();
	}

	public void ParentImage ()
	{
		Debug.Log("Tracklost: " + CM.trackLost);
		// Unparent media player from main camera
		transform.SetParent(ITB.transform, false);

		// Set the desired relative transform, position, and rotation
		transform.localPosition = posinImage;
		transform.localScale = scainImage;
		transform.localRotation = Quaternion.Euler(rotinImage);
		btCerrar.SetActive(false);

		// Set just before the check, so the ParentCamera branch below is never taken here.
		cRTEH.isAssetStatic = true;

		if(!cRTEH.isAssetStatic)
		{
			ParentCamera();
		}
		Debug.Log("IsAsset staci in cloud reco: " + cRTEH.isAssetStatic);
	}
	
	/// <summary>
	/// Pins content in front of the camera, shows the close button and stops cloud recognition so
	/// no new target replaces it.
	/// </summary>
	public void ParentCamera()
	{
		CM.trackLost = false;

		// Unparent media player from image target
		transform.SetParent(cam, false);
		// Set the desired relative transform, position, and rotation
		transform.localPosition = posinCamera;
		transform.localScale = scainCamera;
		transform.localRotation = Quaternion.Euler(rotinCamera);

		btCerrar.SetActive(true);

		// Detener tracker
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		
		if(tracker != null)
		{
			tracker.TargetFinder.Stop();
		}

	}

	/// <summary>
	/// Tells the handler the content is gone and runs its tracking-lost path before destroying this
	/// object.
	/// </summary>
	public void DestroyObject()
	{
		Debug.Log("Destroy " + gameObject.name);
		if(cRTEH != null)
		{
			cRTEH.isAssetStatic = false;
			cRTEH.JalarTrackingLost();
		}
		Destroy(gameObject);
	}
}
