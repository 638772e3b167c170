/*
 * Counts from iniValue up to endValue and reports when the end is reached, and can run one action
 * on target. Inicializa resets the count and the finished flag, so callers run it before counting
 * and again to restart.
 */
using UnityEngine;

public class Cuenta:MonoBehaviour {
	public int iniValue;
	public int endValue;
	private int contador;
	private bool termino = false;
	public Transform target;

	public void Inicializa(){
		contador = iniValue;
		termino = false;
	}

	public bool AumentaCuenta(){
		// The count stops at endValue. Example: iniValue 0 and endValue 3 return false, false,
		// true, and then true from then on. If iniValue is already at or past endValue, the first
		// call returns true.
		if (contador < endValue) {
			contador++;
		}
		if (contador >= endValue) {
			Debug.Log(termino);
			termino = true;
		}
		Debug.Log(contador);
		return termino;
	}

	public void RunAction(){
		// The components are checked in a fixed order, and only the first one found runs.
		if (target != null) {
			if (target.GetComponent<RunAnimationV3> () != null) {
				target.GetComponent<RunAnimationV3> ().RunAnim (-1);
			} else if (target.GetComponent<SoundControlV3> () != null) {
				target.GetComponent<SoundControlV3> ().PlayAudio ();
			} else if (target.GetComponent<DisparaGloboV2> () != null) {
				target.GetComponent<DisparaGloboV2> ().MuestraOcultaGlobo ();
			} else if (target.GetComponent<RunAnimationV2> () != null) {
				target.GetComponent<RunAnimationV2> ().RunAnim ();
			}
		} else {
			Debug.Log("No hay target en Cuenta");
		}
	}

	public int GetContador(){
		return contador;
	}

	/// <summary>
	/// Sets the count without touching termino, so an earlier completion stays reported.
	/// </summary>
	public void SetContador(int cnt){
		contador = cnt;
	}
}
