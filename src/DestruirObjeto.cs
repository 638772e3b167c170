/*
 * Destroys the listed objects when eventoBoton is set and a click hits this object's collider.
 * Awake finds ContetsManager, NewUI and the cloud recognition target by name, and passes isStatic
 * to that target's handler. When isStatic is set, Start stops the Vuforia cloud target finder and
 * reparents this object's parent under the main camera with fixed local values. A click in that
 * mode first runs the handler's tracking-lost path.
 */
using UnityEngine;
using Vuforia;

public class DestruirObjeto : MonoBehaviour {
	public GameObject[] obj = new GameObject[1];
	
	private Transform conte;
	private Transform newUI;
	public bool isStatic = false;
	public bool eventoBoton = false;
	private CloudRecoTrackableEventHandler cRTEH;

	public Vector3 posinCamera;
	public Vector3 scaleinCamera;
	public Vector3 rotatinCamera;
	
	
 	private void DestruirObjetos(){
		foreach (GameObject o in obj){
			Destroy(o);
		}
    }	
	
	void Awake(){
		if (GameObject.Find("ContetsManager") != null) {
			conte = GameObject.Find("ContetsManager").gameObject.transform;
		}
		if (GameObject.Find("NewUI") != null) {
			newUI = GameObject.Find("NewUI").gameObject.transform;
		}

		if (GameObject.Find ("CloudRecoTarget") != null) {
			cRTEH = GameObject.Find("CloudRecoTarget").GetComponent<CloudRecoTrackableEventHandler>();
			// Setting the flag in Awake lets the handler see it before this object's Start runs.
			cRTEH.isAssetStatic = isStatic;
			
		}
		Debug.Log("Hola aquí estoy, script DestruirObjeto Start");
	}
	
	void Start(){
		if (isStatic){
			ObjectTracker objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
			// If no ObjectTracker exists, the finder is not stopped, but the object is still
			// attached to the camera.
			if (objTracker != null)
				objTracker.TargetFinder.Stop();
			AtachearalaCamara();
		}
	}
	
	void Update () {
		if (eventoBoton)
		{
			if (Input.GetButtonDown("Fire1"))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				if (collider.Raycast(ray, out hit, 10000))
				{
					Debug.Log("ToqueDestruir");
					if (isStatic){
						
						ResetearScanner();
						
					}
					DestruirObjetos();
				}
			}
		}
	}

	private void AtachearalaCamara(){
		// Needs ContetsManager to have been found in Awake. Clearing trackLost stops the
		// components that reset on it each frame from doing so.
		conte.GetComponent<ContetsManager> ().trackLost = false;
		Transform camara = Camera.main.transform;
		Transform parent = this.transform.parent;
		// With false, the parent keeps its local values instead of its world pose, so the lines
		// below place it relative to the camera.
		parent.SetParent(camara, false);
		parent.localPosition = posinCamera;
		parent.localScale = scaleinCamera;
		parent.localRotation = Quaternion.Euler(rotatinCamera);
	}

	private void ResetearScanner(){
		int step = 1;
		try {
			// The static flag is cleared before the handler runs its tracking-lost routine.
			cRTEH.isAssetStatic = false;
			
			cRTEH.JalarTrackingLost();
			
		} catch (System.Exception e) {
			Debug.Log ("!!! Error Try CloudRecoTrackableEventHandler/OnTrackingLost L194 : (" + step +")" + e.Message);
		}
	}
}
