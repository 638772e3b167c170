/*
 * Counts Fire1 clicks that hit this object's collider through a Cuenta, and when the count
 * completes it runs target's RunAnimationV3 or else the Cuenta's action. The Cuenta is reset in
 * Start, and again on each frame that ContetsManager reports trackLost while RestartOnTrackLost is
 * set.
 */
using UnityEngine;

public class Contador : MonoBehaviour {
	
	public Transform target;
	private ContetsManager contentsM;
	private bool completado  = false;
	public bool unaVez;
	private bool presionado;
	public bool RestartOnTrackLost;
	public Cuenta laCuenta;
	
	
	void Start () {
		
		if (GameObject.Find ("ContetsManager") != null) {
			contentsM = GameObject.Find ("ContetsManager").GetComponent<ContetsManager>();
		} else {
			Debug.Log ("!!!ERROR No se encontro ContetsManager en Contador/Start");
		}
		
		if (laCuenta != null) {
			laCuenta.Inicializa();
		} else {
			Debug.Log("No se ha definido una cuenta");
		}
	}
	
	void Update () {
		// The reset happens before the click test, so a click in a track-lost frame counts from a
		// freshly reset Cuenta.
		if ((contentsM!=null) && contentsM.trackLost && RestartOnTrackLost){
			if (laCuenta != null) laCuenta.Inicializa();
			IniContador ();
		}
		
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			// Only this object's collider is tested, up to 10000 units.
			if (collider.Raycast(ray, out hit, 10000))
			{
				AumentaCuenta();
			}
		}
		
		
	}
	
	public void AumentaCuenta(){
		// unaVez accepts one click until IniContador clears presionado.
		if ((!presionado && unaVez) || !unaVez) {

			// This call uses laCuenta without a null check, so a Cuenta must be assigned.
			if (laCuenta.AumentaCuenta ()) {
				if (target != null) {
					target.GetComponent<RunAnimationV3> ().RunAnim (-1);
				} else {
					laCuenta.RunAction();
				}
			}
			presionado = true;
		}
	}
	
	public void IniContador(){
		presionado = false;
	}
}
