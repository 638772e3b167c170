/*
 * Shows and hides the entries of muestraTrans when this collider is clicked with the main camera
 * while botonazo and targetReady are set. The method of choosing is the same as in Open3D, but
 * here the flip of ocultar happens only when toggle is set.
 */
using UnityEngine;

public class Open3DV2 : MonoBehaviour
{	
	public Transform[] muestraTrans;
	
	private ContetsManager contents;
	private Transform imgTarget;

	public int[] indicesMostrar;
	
	public bool toggle;	
	public bool targetReady = true;	
	/// <summary>
	/// When true, listed indices are hidden and the others are shown; when false, the reverse. It
	/// can be preset in the inspector.
	/// </summary>
	public bool ocultar=true;
	public bool botonazo=true;
	

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{		
		if (Input.GetButtonDown ("Fire1") && botonazo) {			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f) && targetReady) {
				if(toggle)
				{
					// Without toggle, each click applies the same state again rather than
					// switching it.
					ocultar=!ocultar;
				}
				MuestraTransformSolo();
			}				
		}
	}	
	
	public void MuestraTransformSolo ()
	{	
		for (int i=0; i<muestraTrans.Length; i++) 
		{
			if (muestraTrans [i] != null) 
			{				
				if(EstaEnLaLista(i)){
					// Listed entries always get the opposite visibility from the others.
					MuestraOcultaTrans(muestraTrans[i],!ocultar);					
				}else{
					MuestraOcultaTrans(muestraTrans[i],ocultar);	
				}				
			} else {
				Debug.Log ("--!!ERROR  El objeto con indice " + i + " es nulo");	
			}			
		}		
	}
	
	private bool EstaEnLaLista(int index){
		
		for (int i=0; i<indicesMostrar.Length; i++) 
		{		
			if (indicesMostrar[i]==index){
				return true;			
			}						
		}
		
		return false;
	}
	
	
	
	//Metodo que muestra u oculta
	public void MuestraOcultaTrans (Transform trans, bool visible)
	{
		try {
			// Works on the transform and all its children. An exception anywhere in the loop is
			// caught and logged, and any components not yet reached keep their state.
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
