/*
 * Clicking this object's collider toggles a GloboControllerV2 bubble, as long as targetReady is
 * set. Tapping can be switched off with botonazo, and if the named camera is absent the name falls
 * back to Camera.main.
 */
using UnityEngine;

public class DisparaGloboV2 : MonoBehaviour {

	public bool targetReady = false;
	public Transform globoTrans;
	private Transform camraTrans;
    /// <summary>
    /// When false, Update ignores clicks, but MuestraOcultaGlobo can still be called directly.
    /// </summary>
    public bool botonazo = true;
	public string camaraNom = "ARCamera";

	void Start () {
		Init();
	}

	void Update () 
    {
        if (Input.GetButtonDown("Fire1") && botonazo && GameObject.Find(camaraNom))
        {
            Ray ray = GameObject.Find(camaraNom).camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();

            if (collider.Raycast(ray, out hit, 10000.0F) && targetReady)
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
		try{
			if(globoTrans != null){
				if(globoTrans.GetComponent<GloboControllerV2>().globoAbierto){
					globoTrans.GetComponent<GloboControllerV2>().OcultaGlobo();
				}else{
					globoTrans.GetComponent<GloboControllerV2>().MuestraGlobo();
				}
			}
		}catch{
			Debug.Log("!!!Error en MuestraOcultaGlobo. No se encontro globoTrans");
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
		// If no object named camaraNom exists and a main camera is present, the name is replaced
		// so the lookups in Update find it.
		if((GameObject.Find(camaraNom)==null) && (Camera.main!=null) )
        {
            camaraNom = Camera.main.name;
        }
        // Logs only when both the configured name and the fallback failed.
        if ((GameObject.Find(camaraNom) == null))
        {
			Debug.Log("No se ha encontrado la camara");
		}
    }


}
