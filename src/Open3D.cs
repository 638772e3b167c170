/*
 * Each click on this collider, as seen through the camera named camaraName, flips oculto. It then
 * shows the entries of muestraTrans whose indices appear in indicesMostrar and hides the rest, or
 * does the reverse. Showing and hiding turns on or off every renderer and collider under each
 * entry.
 */
using UnityEngine;

public class Open3D : MonoBehaviour
{
	public string url;
	
	public Transform[] muestraTrans;

	
	private ContetsManager contents;
	private Transform imgTarget;
	
	
	public int[] indicesMostrar;	
	public bool targetReady = true;	
	
	public string camaraName = "ARCamera";
	private bool oculto = true;
	

	// Use this for initialization
	void Start ()
	{
		
	}
	
	void Update ()
	{		
		if (Input.GetButtonDown ("Fire1")  && GameObject.Find(camaraName)!=null) 
		{			
			Ray ray = GameObject.Find(camaraName).camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f) && targetReady) {				
				// oculto starts as true, so the first click sets it to false. Listed indices then
				// become visible and the others are hidden; the second click reverses this.
				oculto = !oculto;
				MuestraTransformSolo();				
			}			
		}
	}
	
	
	
	public void MuestraTransformSolo ()
	{	
		for (int i=0; i<muestraTrans.Length; i++) {
			if (muestraTrans [i] != null) {				
				if(EstaEnLaLista(i)){
					MuestraOcultaTrans(muestraTrans[i],!oculto);					
				}else{
					MuestraOcultaTrans(muestraTrans[i],oculto);	
				}				
			} else {
				Debug.Log ("--!!ERROR  El objeto con indice " + i + " es nulo");	
			}
			
		}
	}
	
	/// <summary>
	/// A linear search through indicesMostrar; an empty array means no index is listed.
	/// </summary>
	private bool EstaEnLaLista(int index){
		
		for (int i=0; i<indicesMostrar.Length; i++) {			
			if(indicesMostrar[i]==index){
				return true;			
			}						
		}
		return false;
	}
	
	
	
	//Metodo que muestra u oculta
	public void MuestraOcultaTrans (Transform trans, bool visible)
	{
		try {
			// GetComponentsInChildren also returns the transform's own components. Disabling
			// colliders means hidden objects can no longer be clicked.
			Renderer[] renderComponents = trans.GetComponentsInChildren<Renderer> ();
			Collider[] colliderComponents = trans.GetComponentsInChildren<Collider> ();
			
			foreach (Renderer component in renderComponents) {
				component.enabled = visible;
			}			
			foreach (Collider component in colliderComponents) {
				component.enabled = visible;
			}			
		} catch {
			Debug.Log ("!!!!!ERROR OcultaMuestraTransfor ");
		}
		
	}
	
}
