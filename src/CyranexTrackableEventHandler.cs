/*
 * Shows or hides a Vuforia target's child renderers and colliders as tracking is gained or lost,
 * and starts or stops playback through the GlobalFunctions on triger. Start registers with the
 * TrackableBehaviour on the same GameObject, then hides everything. Each transition also sets
 * trackLost on the object named ContetsManager. Found enables only children tagged "Visible",
 * while lost disables all of them.
 */
using UnityEngine;

public class CyranexTrackableEventHandler : MonoBehaviour, Vuforia.ITrackableEventHandler
{
	
	
	private Vuforia.TrackableBehaviour mTrackableBehaviour;
	public Transform triger;
	
	void Start()
	{
		mTrackableBehaviour = GetComponent<Vuforia.TrackableBehaviour>();
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}

		// Hides the content at start so nothing shows before the first detection.
		OnTrackingLost();
		
	}
	
	public void OnTrackableStateChanged(
		Vuforia.TrackableBehaviour.Status previousStatus,
		Vuforia.TrackableBehaviour.Status newStatus)
	{
		
		// Only DETECTED and TRACKED count as found; any other new status hides the content.
		if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
		    newStatus == Vuforia.TrackableBehaviour.Status.TRACKED)
		{
			
			OnTrackingFound();
		}
		else
		{
			
			OnTrackingLost();
		}
	}
	
	public void OnTrackingFound()
	{
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
		
		// Enable rendering:
		foreach (Renderer component in rendererComponents) 
		{
			print("---component.gameObject.name : " + component.gameObject.name);
			print("---component.tag"+component.tag);
			// Only children tagged Visible are enabled again, so untagged ones stay hidden after
			// the first lost event.
			if(component.tag == "Visible")
				component.enabled = true;
			
		}
		
		// Enable colliders:
		foreach (Collider component in colliderComponents) 
		{
			if(component.tag == "Visible")
				component.enabled = true;		
			
		}
		
		if(triger != null){
			triger.transform.GetComponent<GlobalFunctions>().DisparaInicio(0);
		}else{
			print("---no esta definido triger");
						
		}
		
		Debug.Log("---Trackable " + mTrackableBehaviour.TrackableName + " found");
		GameObject.Find("ContetsManager").GetComponent<ContetsManager>().trackLost = false;
		
	}
	
	
	private void OnTrackingLost()
	{
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
		
		// Disable rendering:
		foreach (Renderer component in rendererComponents) 
		{
			component.enabled = false;
		}
		
		// Disable colliders:
		foreach (Collider component in colliderComponents) 
		{
			component.enabled = false;
		}
		
		if(triger != null){
			triger.transform.GetComponent<GlobalFunctions>().DetieneRepro(0);
		}else{
			print("no esta definido triger");
			
		}
		
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		GameObject.Find("ContetsManager").GetComponent<ContetsManager>().trackLost = true;
	}
	
}
