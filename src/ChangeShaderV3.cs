/*
 * On a click that hits this object's collider, advances a named target's material through a list
 * that starts with the target's own material. Init, called from Start, resolves the target and
 * prepends that material. Update casts a ray from the main camera and calls ChangeMaterial with
 * -1. The current slot is kept in matActu.
 */
using UnityEngine;

public class ChangeShaderV3 : MonoBehaviour {
	
	public Material[] materiales;
	public Transform target;
	public bool targetReady = false;
	public string targetName;
	private int matActu;
	public bool botonazo = true;
	
    void Start()
    {
        Init();
    }
	
	// Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire1") && botonazo)
        {
            // The ray comes from Camera.main, so a camera tagged as main must exist when Fire1 is
            // pressed.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            // The hit test covers only this object's collider, up to 10000 units, and it also
            // needs targetReady set by Init.
            if (collider.Raycast(ray, out hit, 10000) && targetReady)
            {
                ChangeMaterial(-1);
            }
        }
	}

	public void Init(){
		if (GameObject.Find (targetName) != null){
			target = GameObject.Find(targetName).transform;
			targetReady = true;
		} else {
			targetReady = false;
			Debug.Log("No se encuentra '" + targetName + "' en ChangeMaterial/Init  ");
		}

		// This runs even when the target was not found, so the inspector value of target is still
		// used; with none, materiales stays as it is.
		if (target != null && target.renderer.material != null){ 
			// The array gains one entry each time Init runs.
			materiales = AddShaderAtBegining (materiales, target.renderer.material);
		}
	}

	private Material[] AddShaderAtBegining(Material[] array, Material newValue) 
	{
		// Example: an array of 2 becomes 3: the new material goes at 0 and the old ones at 1 and
		// 2.
		int numElements = array.Length + 1;
		Material[] newArray = new Material[numElements];
		newArray[0] = newValue;
		for (int i = 1; i < numElements; i++) 
		{
			newArray[i] = array[i-1];
		}
		return newArray;
	}

	public void ChangeMaterial(int index) {
		try {
			Debug.Log ("matActu :" + matActu);
			Debug.Log ("texturas.Length : " + materiales.Length);

			// Index -1 wraps to 0 from the last slot; otherwise it moves forward one slot only
			// when that slot is filled. A non-negative index within range is applied directly.
			if (index < 0) {

				if (matActu >= (materiales.Length - 1)) {
					target.renderer.material = materiales [0];
					matActu = 0;
			
				} else if (materiales [matActu + 1] != null) {
					matActu = matActu + 1;
					target.renderer.material = materiales [matActu];
					
				} else {
					Debug.Log ("No se pudo cargar la textura siguiente. La actual es: " + matActu);
				}
			} else if (index < materiales.Length && materiales [index] != null) {
				target.renderer.material = materiales [index];
				matActu = index;
			} else {
				Debug.Log ("No se pudo cargar la textura con indice: " + index);
			}
		} catch {
			Debug.Log("!!!ERROR en ChangeTexture: TexturaActual : " + matActu  + " , Length " +  materiales.Length  + " , index : " + index  );
		}
	}
}
