/*
 * Schedules destruction of target's GameObject tiempoVida seconds after Start or any later
 * DestruyeElObjeto call. A time of zero or less, or a missing target, schedules nothing.
 */
using UnityEngine;

public class DestruyeObjetoV2 : MonoBehaviour {
	public float tiempoVida;
	public Transform target;

	// Use this for initialization
	void Start () {
		DestruyeElObjeto ();
	}
	
	public void DestruyeElObjeto(){
		if (tiempoVida <= 0) {
			Debug.Log ("No se ha definido un tiempo de vida del objeto");
		
		} else if (target != null) {
			Destroy(target.gameObject, tiempoVida);
		}
		
	}
}
