/*
 * Holds a list of targets and animation names, plus an index that SetActual and GetActual write
 * and read, starting at -1.
 */
using UnityEngine;

public class ControlVariosObjetos : MonoBehaviour {
	public int adicionla;
	public Transform[] targets;
	public string[] anim;
	public int actual = -1;
	
	
	public void SetActual(int a){
		actual = a;
	}
	
	public int GetActual(){
		return actual;
	}
}
