/*
 * Closes the static asset when a mouse or touch release lands on this object's collider, by
 * calling AssetStatic.DestroyObject.
 */
using UnityEngine;

public class AssetStaticClose : MonoBehaviour {

	public AssetStatic assetStatic;
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonUp(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			if (transform.collider.Raycast (ray, out hit, 10000.0F)){
				Debug.Log("Toco Boton de Cerrar");

				assetStatic.DestroyObject();

			
			}
		}
	}
}
