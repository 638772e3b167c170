/*
 * A click on this object's collider sends target back to its start position, then slides it toward
 * posFin until every axis is within tolerancia. botonazo enables clicks, and lock2do ignores them
 * while a move is running.
 */
using UnityEngine;

public class DesplazamientoControl : MonoBehaviour {
	
	public Transform target;
	public Vector3 posFin;
	public float vel;
	public bool botonazo;
	public bool lock2do;
	private float lerpTime;
	private bool moving = false;
	private Vector3 iniPos;
	public float tolerancia = .01f;
	
	
	// Use this for initialization
	void Start () {
		if (target != null) {
			// iniPos is captured once here, and every later move starts from it.
			iniPos = target.transform.position;
		} else {
			Debug.Log("Falta el target");
		}
	}

	void Update () {
		if (Input.GetButtonDown("Fire1") && botonazo)
		{
			if (!lock2do || !moving){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				if (collider.Raycast(ray, out hit, 10000))
				{
					IniMov ();
				}
			}
		}

		
		if (moving){
			Desplaza();
		}
	}
	
	public void IniMov(){
		moving = true;
		// An interrupted move snaps back and starts over.
		target.position = iniPos; 
		lerpTime = Time.time;  
	}
	
	public void Desplaza(){
		
		if ((Mathf.Abs(target.position.x - posFin.x) > tolerancia) || (Mathf.Abs(target.position.y - posFin.y) > tolerancia) || (Mathf.Abs(target.position.z - posFin.z) > tolerancia))
		{
			// The factor is elapsed time × vel; with vel 0.5 it reaches 1 after 2 s. Vector3.Slerp
			// treats the points as directions from the world origin, so the path arcs. Past 1 the
			// factor is clamped, so the object lands on posFin and the next frame ends the move.
			target.position = Vector3.Slerp(iniPos, posFin, (Time.time - lerpTime) * vel);
		} else {
			moving = false;
		}
	}
}
