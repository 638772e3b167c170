/*
 * Moves, scales or rotates target toward endPos while a button is held or after IniciaAvance, then
 * ends, repeats or reverses by tipoAvance. Start captures the starting vector in iniPos. Update
 * sets avanzando on a Fire1 press or release whose ray hits botonAvanza's collider, and while both
 * avanzando and ready hold it calls Avanza. Avanza eases the vector and, once every axis is within
 * tolerancia, snaps to endPos and calls TerminoAvance. SetReady pauses or resumes motion from
 * outside.
 */
using UnityEngine;

public class ControlAvance : MonoBehaviour {
	public Transform target;
	public direcciones direccionAvance;
	public Transform botonAvanza;
	public Transform botonIzq;
	public Transform botonDer;
	public Transform freno;
	public Vector3 endPos;
	public float speed;
	public transformaciones transformacion;
	public tiposAvance tipoAvance;
	public bool loackAt;
	private bool avanzando = false;
	private Vector3 iniPos;
	private float slerpTime;
	public float tolerancia = 0.2f;
	private bool ready = true;
	
	public enum direcciones{
		X,
		Y,
		Z
	}
	
	public enum transformaciones{
		ROTACION,
		POSICION,
		ESCALA
	}
	
	public enum tiposAvance{
		ONCE,
		LOOP,
		BOUNCE
	}
	
	
	// Use this for initialization
	void Start () {
		// Picks local scale, world position or local Euler angles by transformacion. LOOP restores
		// this value and BOUNCE swaps it with endPos.
		iniPos = transformacion == transformaciones.ESCALA ? target.localScale : transformacion == transformaciones.POSICION ? target.position : target.localRotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (botonAvanza.collider.Raycast(ray, out hit, 10000))
			{
				avanzando = true;
				// slerpTime marks the start of the pass, and the interpolation factor in Avanza
				// grows from it.
				slerpTime = Time.time;
			}
		} else if (Input.GetButtonUp("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (botonAvanza.collider.Raycast(ray, out hit, 10000))
			{
				// A release stops motion only when the pointer is still over the button.
				avanzando = false;
			}
		}

		if (avanzando && ready) {
			Avanza ();
		} 



		// A repeat of the tests above, run after Avanza. A hit sets avanzando again but leaves
		// slerpTime alone.
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (botonAvanza.collider.Raycast(ray, out hit, 10000))
			{
				avanzando = true;
			}
		} else if (Input.GetButtonUp("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (botonAvanza.collider.Raycast(ray, out hit, 10000))
			{
				avanzando = false;
			}
		}
		
	}

	public void SetReady(int re){
		// Only 1 enables motion; any other value pauses it and leaves avanzando unchanged.
		if (re == 1) {
			ready = true;
		} else {
			ready = false;
		}
	}
	
	void Avanza(){
		Vector3 actual = transformacion == transformaciones.ESCALA ? target.localScale : transformacion == transformaciones.POSICION ? target.position : target.localRotation.eulerAngles;
		// Same motion as Avanza.cs: a Lerp whose factor grows with the time since the pass began.
		actual = Vector3.Lerp(actual, endPos, (Time.time - slerpTime) * Time.deltaTime * speed);
		// Example: with speed 2, 0.5 s into the pass and a 0.02 s frame, the factor is 0.5 × 0.02
		// × 2 = 0.02, so 2% of the remaining gap per frame. The snap needs all three axes within
		// tolerancia, which defaults to 0.2.
		bool llego = Mathf.Abs(actual.x - endPos.x) < tolerancia && Mathf.Abs(actual.y - endPos.y) < tolerancia && Mathf.Abs(actual.z - endPos.z) < tolerancia;
		if (llego) {
			actual = endPos;
		}
		switch (transformacion) {
		case ControlAvance.transformaciones.ESCALA:
			target.localScale = actual;
			break;
		case ControlAvance.transformaciones.POSICION:
			target.position = actual;
			break;
		case ControlAvance.transformaciones.ROTACION:
			// Rotation is interpolated as Euler angles and rebuilt into a quaternion.
			target.localRotation = Quaternion.Euler(actual);
			break;
		}
		if (llego) {
			TerminoAvance ();
		}
	}
	
	public void IniciaAvance(){
		if (loackAt) {
			// Turns target to face endPos as a world point, whichever transformacion is in use.
			target.LookAt (endPos);
		}
		Debug.Log("IniciaAvance");

		avanzando = true;
		slerpTime = Time.time;
	}
	
	private void TerminoAvance(){
		Debug.Log ("Termino Avance");
		
		switch (tipoAvance) {
		// LOOP jumps back to iniPos and restarts timing while avanzando stays true.
		case ControlAvance.tiposAvance.LOOP:
			switch (transformacion){
			case ControlAvance.transformaciones.ESCALA:
				target.transform.localScale = iniPos;
				break;
			case ControlAvance.transformaciones.POSICION:
				target.transform.position = iniPos;
				break;
			case ControlAvance.transformaciones.ROTACION:
				target.transform.localRotation= Quaternion.Euler(iniPos);
				
				break;
			}
			slerpTime = Time.time;
			break;
		case ControlAvance.tiposAvance.BOUNCE:
			// BOUNCE swaps the endpoints, so the next pass runs back toward the old start and
			// endPos holds the other end.
			Vector3 temp = iniPos;
			iniPos = endPos;
			endPos = temp;
			slerpTime = Time.time;
			break;
		case ControlAvance.tiposAvance.ONCE:
			avanzando = false;
			break;
		default:
			break;
		}
	}
}
