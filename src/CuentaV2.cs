/*
 * Counts from iniValue up to endValue, reports completion and runs one action on target. It can
 * also write the count to a TextMesh. Inicializa resets the count and the finished flag, and
 * AumentaCuenta advances the count. SendToText shows the value only when it is called.
 */
using UnityEngine;

public class CuentaV2:MonoBehaviour {
	public int iniValue;
	public int endValue;
	private int contador;
	private bool termino = false;
	public Transform target;
	public TextMesh textoSalida;

	public void Inicializa(){
		contador = iniValue;
		termino = false;
	}

	public bool AumentaCuenta(){
		// Once the count reaches endValue it stops there. Example: iniValue 1 and endValue 2
		// returns true on the first call.
		if (contador < endValue) {
			contador++;
		}
		if (contador >= endValue) {
			Debug.Log(termino);
			// termino stays true until Inicializa, even if SetContador lowers the count.
			termino = true;
		}
		Debug.Log(contador);
		return termino;
	}

	public void RunAction(){
		if (target != null) {
			// The checks run in order, and only the first matching component runs. RunAnimationV4
			// is checked last, so a target that also has any earlier type never reaches it.
			if (target.GetComponent<RunAnimationV3> () != null) {
				target.GetComponent<RunAnimationV3> ().RunAnim (-1);
			} else if (target.GetComponent<SoundControlV3> () != null) {
				target.GetComponent<SoundControlV3> ().PlayAudio ();
			} else if (target.GetComponent<DisparaGloboV2> () != null) {
				target.GetComponent<DisparaGloboV2> ().MuestraOcultaGlobo ();
			} else if (target.GetComponent<RunAnimationV2> () != null) {
				target.GetComponent<RunAnimationV2> ().RunAnim ();
			} else if (target.GetComponent<RunAnimationV4> () != null) {
				target.GetComponent<RunAnimationV4> ().RunAnim (-1);
			}

		} else {
			Debug.Log("No hay target en Cuenta");
		}
	}

	public int GetContador(){
		return contador;
	}

	public void SetContador(int cnt){
		contador = cnt;
	}
	
	public void SendToText(){
		// textoSalida must be assigned; the text changes only when this is called.
		textoSalida.text = contador.ToString()	;
	}
}
