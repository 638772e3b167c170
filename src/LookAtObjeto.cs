using UnityEngine;


/// <summary>
/// Turns this object every frame so that its forward axis points at objSeguir.
/// </summary>
public class LookAtObjeto : MonoBehaviour {
	
	public Transform objSeguir;
	
	void Update () {
		transform.LookAt(objSeguir);
	}
}
