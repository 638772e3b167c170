using UnityEngine;

/// <summary>
/// Keeps slide buttons in sync: element 0 is the back button, element 1 the forward slide; numText
/// is the number of textures.
/// </summary>
public class VariableControl : MonoBehaviour {

	public ChangeMaterialV3[] objetosCMat; //Es un array de los objetos que pueden cambiar la textura
	public int numText;
	public Transform adelante;
	public Transform finalizar;

	void Start () {

		if(objetosCMat.Length <= 1){
			Debug.Log("Imi Nai");
			return;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Any exception here (too few elements, missing collider) is logged every frame instead of
		// stopping the script.
		try{
		// Control de botones de ADELANTE FINALIZAR
		if(objetosCMat[0].textActu == numText - 1){
			objetosCMat[1].transform.collider.enabled = false;
			adelante.collider.enabled = false;
			finalizar.collider.enabled = true;
		}else{
			objetosCMat[1].transform.collider.enabled = true;
			adelante.collider.enabled = true;
			finalizar.collider.enabled = false;
		}
		//Control de boton Atras
		if(objetosCMat[0].textActu == 0){
			objetosCMat[0].transform.collider.enabled = false;
		}else{
			objetosCMat[0].transform.collider.enabled = true;
		}
		}catch (System.Exception excepcionMsg){
			Debug.Log("!!ERROR en update VAriableControl " + excepcionMsg.Message);
		}
	}
	
	/// <summary>
	/// Writes the same index to every element so all of them show the same texture.
	/// </summary>
	public void CambiaTextura(int text){
			for(int i = 0; i < objetosCMat.Length; i++){
			
			objetosCMat[i].textActu = text;
		}
	}
}
