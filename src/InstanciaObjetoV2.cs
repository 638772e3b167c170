/*
 * Spawns copies of objeto using the pose set in the inspector. This can happen in Start, on each
 * click on this collider while botonazo is set, or through Instanciar.
 */
using UnityEngine;

public class InstanciaObjetoV2 : MonoBehaviour
{
	public Transform objeto;
	
	public bool autoInstanciar;	
	public bool botonazo;	
	public bool SoloUno;
	
	public Vector3 pos = Vector3.zero;
	public Vector3 rot = Vector3.zero;
	public Vector3 sca = Vector3.one;

	// Use this for initialization
	void Start ()
	{
		if (autoInstanciar) {
			Instanciar ();	
		}
	}

	void Update ()
	{
		if (Input.GetButtonDown ("Fire1")  && botonazo) {
			RaycastHit hit = new RaycastHit ();
			// The check on Camera.main avoids building a ray when the scene has no camera tagged
			// as main.
			if (Camera.main != null && transform.collider.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 10000f)) {
				Instanciar ();
				if(SoloUno){
					// Turning off click spawning after the first success makes clicks spawn at
					// most one copy; Instanciar can still be called directly.
					botonazo=false;
				}
			}
		}
	}
	
	
	
	
	public void Instanciar ()
	{
		if (objeto == null) {
			Debug.Log ("!!!ERROR No se ha definido un objeto a instanciar");	
		} else {
			// rot is a set of Euler angles in degrees; sca is applied to the new copy afterwards.
			Transform objI = Instantiate (objeto, pos, Quaternion.Euler (rot)) as Transform;
			objI.localScale = sca;	
		}
	}
	
}
