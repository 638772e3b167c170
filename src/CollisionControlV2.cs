/*
 * Counts trigger entries by objects with colliderTag through an optional Cuenta, and when it
 * reports completion it fires target's RunAnimationV3 or the Cuenta's RunAction. Start and
 * track-lost frames, when RestartOnTrackLost is set, reset both the count and the presionado
 * latch.
 */
using UnityEngine;

public class CollisionControlV2 : MonoBehaviour {

	public Transform target;
	public Cuenta laCuenta;
	
	public string colliderTag;
	public bool unaVez;
	public bool RestartOnTrackLost;
	private bool presionado;
	/// <summary>
	/// Found by name in Start. Without it, RestartOnTrackLost has no effect.
	/// </summary>
	private ContetsManager contentsM;
	
	void Start () {
		if (GameObject.Find ("ContetsManager") != null) {
			contentsM = GameObject.Find ("ContetsManager").GetComponent<ContetsManager>();
		}
		if (laCuenta != null) {
			laCuenta.Inicializa();
		} else {
			Debug.Log("No se ha definido una cuenta");
		}
		IniContador ();
	}
	
	void Update () {
		// The reset repeats on every frame while trackLost stays true, so counting cannot advance
		// until tracking returns.
		if ((contentsM!=null) && contentsM.trackLost && RestartOnTrackLost){
			if (laCuenta != null) laCuenta.Inicializa();
			IniContador ();
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		// The tag must match exactly for the touch to count.
		if (colliderTag == collider.transform.tag) {
			AumentaCuenta ();
		}
	}
	
	void Om(Collision collision) {
		if (colliderTag == collision.transform.tag) {
			AumentaCuenta ();
		}
	}
	
	public void AumentaCuenta(){
		// If unaVez is set, the call after IniContador is the only one accepted; clearing unaVez
		// accepts them all.
		if ((!presionado && unaVez) || !unaVez) {
			// A null Cuenta is treated as already complete.
			if (laCuenta == null || laCuenta.AumentaCuenta ()) {

				if (target != null) {
					target.GetComponent<RunAnimationV3> ().RunAnim (-1);
				} else {
					laCuenta.RunAction();
				}
			}
			// Set after any accepted call, finished or not.
			presionado = true;
		}
	}
	
	public void IniContador(){
		presionado = false;
	}
}
