using UnityEngine;

/// <summary>
/// Opens url when this collider is clicked while botonazo is set. The ray is cast from the camera
/// named cameraName, or from the main camera when that name finds nothing.
/// </summary>
public class OpenUrlV2 : MonoBehaviour
{

	public string url;
	
	public bool externo;

	public string cameraName = "ARCamera";
	
	public bool botonazo = true;

	void Update ()
	{
		if (Input.GetButtonDown ("Fire1") && botonazo) {
			
			if(GameObject.Find(cameraName)==null && Camera.main != null){
				// Takes the main camera's name in place of the old one. The change persists, so
				// later clicks look up that camera.
				cameraName = Camera.main.name;		
			}
			
			//si ya se hizo la comparacion
			if (GameObject.Find(cameraName)!=null) 
			{
				
				Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit = new RaycastHit ();
				if (transform.collider.Raycast (ray, out hit, 10000f)) {			
					CyranexOpenURL ();
				}
			}
		}
	}
	
	
	
	
	public void CyranexOpenURL ()
	{
		if (externo) {		
			Application.OpenURL (url);
		} else {
			Application.OpenURL (url.ToString());
		}
	}
	
}
