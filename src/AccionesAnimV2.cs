/*
 * Called with 1 or 0 to show or hide the assigned Texto transform at the controller's fontSize and
 * record the open state on the grandparent's GloboControllerV2.
 */
using UnityEngine;

public class AccionesAnimV2 : MonoBehaviour {

    public GloboControllerV2 control;
    public Transform textoGO;

	/*
	 * Actualiza o oculta texto de globo a partir de animación
	*/
    public void MuestraOcultaTexto(int visi)
    {
        if (textoGO != null && control != null)
        {
            textoGO.renderer.enabled = (visi == 1);
            textoGO.transform.localScale = new Vector3(control.fontSize * visi, control.fontSize * visi, control.fontSize * visi);
        }
        else
        {
            Debug.Log("No se econtro Texto o GloboController en AccionesAnim/MuestraOcultaTexto");
        }
        // This runs even when the guard above fails, so a missing textoGO still updates the open
        // flag.
        transform.parent.parent.GetComponent<GloboControllerV2>().globoAbierto = (visi == 1);

    }

}
