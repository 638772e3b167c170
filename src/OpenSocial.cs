/*
 * Opens url with the platform's URL handler when this collider is clicked while botonazo is set.
 * Other scripts can also call CyranexOpenURL directly.
 */
using UnityEngine;

public class OpenSocial : MonoBehaviour {
	
	public string url;
	
	public bool externo;
	
	public bool botonazo = true;
	
	void Update ()
	{
		if (Input.GetButtonDown ("Fire1") && botonazo) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f)) {			
				CyranexOpenURL ();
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
