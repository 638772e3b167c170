using UnityEngine;

/// <summary>
/// Opens url when this collider is clicked with the main camera while botonazo is set, or when
/// CyranexOpenURL is called.
/// </summary>
public class OpenUrlV3 : MonoBehaviour
{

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
	
	/// <summary>
	/// Replaces the link at runtime; later clicks open the new address.
	/// </summary>
	public void SetURL(string link){
		url = link;
	}
	
}
