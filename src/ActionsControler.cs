/*
 * Steps through a shared list of Aumentado entries. PreparaAccion stores the list and the current
 * index. EjecutaAccion then advances the index, hides entries 0 and 1, and asks the ContetsManager
 * on the same object to display the new entry. Visibility is toggled by enabling or disabling
 * every Renderer and Collider under an entry's gObjeto. Most methods catch every exception and
 * only log it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionsControler : MonoBehaviour {
	List<Acciones> accionesActuales;
	public List<Aumentado> aumentados;
	public int nAumentados;
	public int aumentadoActual;

	public Transform segundoObjeto;

	public void EjecutaAccion(){
		try{
		// The index is advanced before display, so a prepared index of 3 shows entry 4.
		aumentadoActual++;
		Debug.Log("--Aumentado actual en EjecutaAccion :" + aumentadoActual + " no de Aumentados: " + aumentados.Count);
		OcultaMuestraTransfor(0, false);
		OcultaMuestraTransfor(1, false);
		transform.GetComponent<ContetsManager>().DespliegaAumentado(aumentadoActual);
		}catch{ 
			Debug.Log("!!!!!ERROR EjecutaAccion ");
		}
	}
	public void PreparaAccion(ref List<Aumentado> aumList, int aumActual){
		try{
		// Only the caller's list reference is stored, so later changes made through either
		// reference are seen by both.
		aumentados = aumList;
		aumentadoActual = aumActual;
		Debug.Log("PreparaAccion , aumActual: " + aumActual);
		}catch{ 
			Debug.Log("!!!!!ERROR PreparaAccion ");
		}
	}

	public void OcultaMuestraTransfor(int nAumentado, bool visible){
		try{
		// An out-of-range index throws, and the catch below leaves visibility unchanged.
		if(aumentados[nAumentado].gObjeto != null){
			Renderer[] renders = aumentados[nAumentado].gObjeto.GetComponentsInChildren<Renderer>();
			Collider[] colliders = aumentados[nAumentado].gObjeto.GetComponentsInChildren<Collider>();
			foreach (Renderer rend in renders) {
				rend.enabled = visible;
			}
			foreach(Collider collide in colliders){
				collide.enabled = visible;
			}
		}
		}catch{ 
			Debug.Log("!!!!!ERROR OcultaMuestraTransfor ");
		}
	}
	public void SoloVideo(){
		try{
		for(int i=0;i<this.aumentados.Count;i++){
			// Only entries whose tipoAsset is exactly "Asset" are hidden, because the string
			// comparison is case-sensitive.
			if(aumentados[i].tipoAsset == "Asset" && aumentados[i].gObjeto != null){
				OcultaMuestraTransfor(i, false);
			}
		}
		}catch{ 
			Debug.Log("!!!!!ERROR SoloVideo ");
		}
	}	

	public void DestruyeObj(int nAum){
		if(aumentados[nAum]!=null && aumentados[nAum].gObjeto != null){
			Debug.Log("DestruyeObj  Transform:" + aumentados[nAum].gObjeto);
			Destroy(aumentados[nAum].gObjeto.gameObject);
		}
	}

	public void OpenURL(string url) {
		Application.OpenURL(url);
	}
}
