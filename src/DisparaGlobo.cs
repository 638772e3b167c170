/*
 * Toggles a linked speech bubble when the player clicks this object's collider through the named
 * camera, but only while targetReady is set. Init only logs setup that is missing.
 */
using UnityEngine;

public class DisparaGlobo : MonoBehaviour {

	public bool targetReady = false;
	public Transform globoTrans;
	private Transform camraTrans;
	public string camaraNom = "ARCamera";

	void Start () {
		Init();
	}

	void Update () 
    {
		if(Input.GetButtonDown ("Fire1") && GameObject.Find(camaraNom))
        {
			Ray ray = GameObject.Find(camaraNom).camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit();

			// Only this object's own collider is tested, up to 10000 units, so clicks on other
			// objects do nothing.
			if(collider.Raycast (ray, out hit, 10000.0F) && targetReady)
            {
				MuestraOcultaGlobo();
			}
		}
	}

	/*
	 * Muestra u Oculta animacion en globo
	*/
	public void MuestraOcultaGlobo()
	{
		// Any exception, such as globoTrans lacking a GloboController, is caught and logged
		// instead of escaping Update.
		try{
			if(globoTrans != null){
				// An open bubble gets the hide animation and a closed one the show animation.
				if(globoTrans.GetComponent<GloboController>().globoAbierto){
					globoTrans.GetComponent<GloboController>().OcultaGlobo();
				}else{
					globoTrans.GetComponent<GloboController>().MuestraGlobo();
				}
			}
		}catch{
			Debug.Log("!!!Error en MuestraOcultaGlobo");
		}
	}

    /*
	 * Inicializa
	*/
    private void Init()
    {
        if(globoTrans==null){
			Debug.Log("No se ha asignado un objeto Globo");
		}
		if(GameObject.Find(camaraNom)==null){
			Debug.Log("No se ha encontrado la camara");
		}
    }


}
