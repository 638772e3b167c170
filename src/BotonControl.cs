/*
 * Acts as a button: when Fire1 is released over its own collider, as seen from the ARCamera
 * object, it forwards its action to GlobalFunctions.FunctionX on the same object, adding
 * aditionalSTR when that is non-empty. Start applies an optional texture and plays an optional
 * animation.
 */
using UnityEngine;

public class BotonControl : MonoBehaviour {
	public string action;
	public bool visible;
	public Texture2D imagen;
	public string nomAnimacion;
	public string aditionalSTR;
	// Use this for initialization
	void Start () {
	if(imagen != null)
		transform.renderer.material.mainTexture = imagen;
	if(nomAnimacion != string.Empty){
			animation.Play(nomAnimacion);
		}
	}
	
	// Update is called once per frame
	void Update () {
	if(Input.GetButtonUp("Fire1")){
			Ray ray = GameObject.Find("ARCamera").camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (transform.collider.Raycast (ray, out hit, 2000.0F)){
				if(aditionalSTR == string.Empty || aditionalSTR.Length == 0){
					transform.GetComponent<GlobalFunctions>().FunctionX(action);
				}else{
					transform.GetComponent<GlobalFunctions>().FunctionX(action, aditionalSTR);
				}
			}
		}
	}
	
	public void StartPLay(){}
}
