/*
 * Counts touches by colliders with a chosen tag and, when the count completes, runs target's
 * RunAnimationV3 or else the Cuenta's own action. Start resets the Cuenta and the one-shot latch.
 * While RestartOnTrackLost is set and ContetsManager reports trackLost, Update repeats that reset
 * every frame.
 */
using UnityEngine;

public class CollisionControl : MonoBehaviour {
	
	public Transform target;
	public Cuenta laCuenta;

	public string colliderTag;
	public bool unaVez;
	public bool RestartOnTrackLost;
	private bool presionado;
	/// <summary>
	/// Found by name in Start. Without it, the track-lost restart in Update never fires.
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
		if ((contentsM!=null) && contentsM.trackLost && RestartOnTrackLost){
			if (laCuenta != null) laCuenta.Inicializa();
			IniContador ();
		}
	
	}

	void OnTriggerEnter(Collider collider) {
		// Compares exact tag strings. An empty colliderTag matches only objects whose tag is
		// empty.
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
		// With unaVez set, only the first call after IniContador passes. Otherwise every call
		// does. The latch is set even when the count is not yet complete.
		if ((!presionado && unaVez) || !unaVez) {
			// With no Cuenta assigned, each accepted touch counts as complete.
			if (laCuenta == null || laCuenta.AumentaCuenta ()) {
				if (target != null) {
					// -1 is passed straight to RunAnim; target must carry a RunAnimationV3.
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
