using UnityEngine;

/// <summary>
/// Opens url when this collider is clicked. The ray is cast from the camera found by the name
/// cameraName, and nothing happens if no such object exists.
/// </summary>
public class OpenUrl : MonoBehaviour
{

	public string url;

	public bool externo;
	
	public string cameraName = "ARCamera";

	void Update ()
	{
		if (Input.GetButtonDown ("Fire1") && GameObject.Find(cameraName)!=null) {
			Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f)) {
				if (externo) {
					Application.OpenURL (url);
				} else {
					Application.OpenURL (url.ToString());
				}
			}
		}
	}
}
