/*
 * Lets a click on this object's own collider step a named target's material through a list whose
 * first entry is the target's starting material. Start calls Init, which finds the target by name
 * and prepends its current material to materiales. Update casts a ray from a camera found by name
 * and, on a hit, calls ChangeMaterial with -1 to advance. ChangeMaterial also takes an explicit
 * index, and matActu holds the current position between calls.
 */
using UnityEngine;

public class ChangeShaderV2 : MonoBehaviour {

	public Material[] materiales;
	public Transform target;
	public bool targetReady = false;
	public string targetName;
	public string camaraName = "ARCamera";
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
            // If no object has the name in camaraName, the name is swapped for the main camera's
            // name, so later clicks find the camera directly.
            if ( GameObject.Find(camaraName) == null && Camera.main != null)
            {
                camaraName = Camera.main.name;
            }

            if (GameObject.Find(camaraName) != null)
            {
                Ray ray = GameObject.Find(camaraName).camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();
                // Only this object's collider is tested, up to 10000 units away, and targetReady
                // keeps clicks from acting before a target has been found.
                if (collider.Raycast(ray, out hit, 10000) && targetReady)
                {
                    ChangeMaterial(-1);
                }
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

		// This runs even when the target was not found, so a target set in the inspector is still
		// used; with none, materiales stays as it is.
		if (target != null && target.renderer.material != null){ 
			// Each call to Init prepends again, so the array grows by one entry per call.
			materiales = AddShaderAtBegining (materiales, target.renderer.material);
		}
	}

	private Material[] AddShaderAtBegining(Material[] array, Material newValue) 
	{
		// Example: three materials become four, with the target's material at index 0 and the old
		// entries at 1 to 3.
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

			// Index -1 advances: at the last slot or beyond, it wraps to 0. Otherwise it moves to
			// matActu + 1 only if that slot is filled; if not, it logs and stays. With four
			// entries and matActu 3, the next call sets entry 0.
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
