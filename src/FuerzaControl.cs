/*
 * Pushes the target's rigidbody with a single impulse along dir. This happens when this collider
 * is clicked while botonazo is set, or whenever another script calls ApplicaFuerza.
 */
using UnityEngine;

public class FuerzaControl : MonoBehaviour
{
	public Transform target;
	public Vector3 dir;
	public bool botonazo;

	// Use this for initialization
	void Start ()
	{
		if (target == null) {
			Debug.Log ("Falta el target");			
		}

	}
	
	void Update ()
	{
		if (Input.GetButtonDown ("Fire1") && botonazo) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f)) {					
				ApplicaFuerza ();
			}
		}
	}
	
	
	public void ApplicaFuerza ()
	{
		// dir is read as a world-space force vector, so both its length and its direction set the
		// push.
		target.rigidbody.AddForce (dir, ForceMode.Impulse);
	}
	
}
