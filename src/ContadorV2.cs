/*
 * Same click counter as Contador, built on CuentaV2. A click that hits this object's collider
 * advances the count. At completion it runs target's RunAnimationV3 or the CuentaV2 action. Start
 * resets the count, and so does any frame where ContetsManager reports trackLost with
 * RestartOnTrackLost on.
 */
using UnityEngine;

public class ContadorV2 : MonoBehaviour {
	
	public Transform target;
	private ContetsManager contentsM;
	private bool completado  = false;
	public bool unaVez;
	private bool presionado;
	public bool RestartOnTrackLost;
	public CuentaV2 laCuenta;
	
	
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
		// The reset repeats on every frame while tracking is lost.
		if ((contentsM!=null) && contentsM.trackLost && RestartOnTrackLost){
			if (laCuenta != null) laCuenta.Inicializa();
			IniContador ();
		}
		
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			// Clicks that miss this object's collider, or land beyond 10000 units, are ignored.
			if (collider.Raycast(ray, out hit, 10000))
			{
				AumentaCuenta();
			}
		}
		
		
	}
	
	public void AumentaCuenta(){
		// With unaVez, one click is accepted per reset; without it, every click is.
		if ((!presionado && unaVez) || !unaVez) {

			// laCuenta is dereferenced directly here, so it must be set in the inspector.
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
