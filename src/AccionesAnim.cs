/*
 * Called from the bubble animation with 1 or 0 to show or hide the sibling Texto, resize it, and
 * record the open state on the parent's GloboController.
 */
using UnityEngine;

public class AccionesAnim : MonoBehaviour {

    public GloboController control;

	/*
	 * Actualiza o oculta texto de globo a partir de animación
	*/
	void MuestraOcultaTexto(int visi)
	{
		if(transform.parent.Find("Texto") != null && control!=null){
			transform.parent.Find("Texto").renderer.enabled = (visi==1);
			// visi multiplies fontSize, so 1 gives full size and 0 collapses the text to zero
			// scale.
			transform.parent.Find("Texto").transform.localScale = new Vector3(control.fontSize*visi,control.fontSize*visi,control.fontSize*visi);
		}else{
			Debug.Log("No se econtro Texto o GloboController en AccionesAnim/MuestraOcultaTexto");
		}
		transform.parent.GetComponent<GloboController>().globoAbierto = (visi==1);

	}

}
