using UnityEngine;
using Vuforia;

/// <summary>
/// Handles initialization, update and low error events from the cloud recognition service
/// </summary>
public class SimpleCloudRecoEventHandler : MonoBehaviour, ICloudRecoEventHandler
{
    /// <summary>
    /// ObjectTracker for which to handle events.
    /// </summary>
    private CloudRecoBehaviour mCloudRecoBehaviour;
    private ObjectTracker mObjectTracker;
	public ImageTargetBehaviour ImageTargetTemplate;

	#region ICloudRecoEventHandler Members

	/// <summary>
	/// Called when the CloudRecoBehaviuor is finished initializing
	/// </summary>
	public void OnInitialized()
	{
		print("-- Ini CloudReco");
		mObjectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
	}
	
	/// <summary>
	/// Called when the CloudRecoBehaviuor stops initializing because of an error
	/// </summary>
	/// <param name="initError">The target finder state</param>
	public void OnInitError(TargetFinder.InitState initError)
	{
	}
	
	/// <summary>
	/// Called when the CloudRecoBehaviuor stops updating because of an error
	/// </summary>
	/// <param name="updateError">The error that have occured while trying to peform an update on the cloud recognition service</param>
	public void OnUpdateError(TargetFinder.UpdateState updateError)
	{
	}
	
	/// <summary>
	/// Called when the state of the cloud recognition service changes (started/stopped to listen for results)
	/// </summary>
	/// <param name="scanning"></param>
	public void OnStateChanged(bool scanning)
	{
	}
	
	public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
	{
		// A new target copy is created for every result, even when no metadata arrives.
		GameObject g = (GameObject)Instantiate(ImageTargetTemplate.gameObject);

		if (targetSearchResult.MetaData != null)
		{
			Debug.Log("Se envian Metadatos a ContetsManager");
			
			// Content is parented under the new instance's transform, so it follows that target's
			// visibility handling.
			GameObject.Find("ContetsManager").GetComponent<ContetsManager>().CargaContenido(targetSearchResult.MetaData,targetSearchResult.TargetName, targetSearchResult.UniqueTargetId, g.gameObject.transform);
			
		}

		// Check if tracking was enabled on the target
		ImageTargetAbstractBehaviour behaviour = mObjectTracker.TargetFinder.EnableTracking(targetSearchResult, g);

		if (behaviour != null)
		{
			// The target is currently being tracked
			// Disable the cloud recognition service to conserve CPU power
			mCloudRecoBehaviour.CloudRecoEnabled = false;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Register the event handler at the CloudRecoBehaviour
	/// </summary>
	void Start()
	{
		print("--Start ClouReco");
		
		CloudRecoBehaviour cloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();
		if (cloudRecoBehaviour)
		{
			cloudRecoBehaviour.RegisterEventHandler(this);
		}
		
		// Stored even when the component is missing, which leaves the field null.
		mCloudRecoBehaviour = cloudRecoBehaviour;
	}
}
