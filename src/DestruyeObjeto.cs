/*
 * Destroys its own GameObject tiempoVida seconds after Start; a value of zero or less is logged,
 * but destruction is still scheduled with no delay.
 */
using UnityEngine;

public class DestruyeObjeto : MonoBehaviour {
	public float tiempoVida;

	// Use this for initialization
	void Start () {
		if (tiempoVida <= 0) {
			Debug.Log ("No se ha definido un tiempo de vida del objeto");
		}
		Destroy(this.gameObject, tiempoVida);
	}
}
