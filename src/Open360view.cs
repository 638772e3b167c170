/*
 * Saves the view to open next, and the chosen model, in PlayerPrefs, then loads the "Loading"
 * scene. This starts automatically in Start, on a click when the mode is BOTONAZO, or through a
 * call to OpenView360. Inside the 360view and VRView scenes, Start instead hides objDesabilita and
 * shows objHabilita.
 */
using UnityEngine;

public class Open360view : MonoBehaviour
{
	public enum tiposAccion
	{
		AUTOMATICO,
		BOTONAZO,
		ANIMACION
	}

	public enum Escenas
	{
		V360,
		VR
	}

	private ContetsManager contents;

	public tiposAccion tipoAccion;

	public Transform objDesabilita;
	public Transform objHabilita;

	public int autoAum;
	public Escenas escena;
	
	public bool ready = true;

	// Use this for initialization
	void Start ()
	{
		if (GameObject.Find ("ContetsManager") != null) {
			contents = GameObject.Find ("ContetsManager").GetComponent<ContetsManager> ();
		} else {
			Debug.Log ("!!!ERROR no se encontro ContetsManager en Open360view");	
		}


		// The scene-name check stops AUTOMATICO from opening the view again once the 360 or VR
		// scene is already loaded.
		if (tipoAccion == tiposAccion.AUTOMATICO && Application.loadedLevelName != "360view" && Application.loadedLevelName != "VRView") {
			OpenView360 (autoAum);	
		}
		
		if(Application.loadedLevelName == "360view" || Application.loadedLevelName == "VRView"){
			if(objDesabilita!=null){objDesabilita.gameObject.SetActive(false);}			
			if(objHabilita!=null){objHabilita.gameObject.SetActive(true);}			
		}
		
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetButtonDown ("Fire1") && ready && tipoAccion == tiposAccion.BOTONAZO ) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f) && ready) {
				OpenView360 (autoAum);	
			}
		}
	}

	public void OpenView360 (int aum=0)
	{			
		if(contents!=null)
		{
			// aum is an index into aumentados and must lie within its range. The name is saved
			// only when ContetsManager was found.
			PlayerPrefs.SetString("Aumendato", contents.GetComponent<ActionsControler>().aumentados[aum].nombreObj);
		}			
		
		if (escena == Escenas.V360) {
			PlayerPrefs.SetString ("NextScene", "360view");
		} else if (escena == Escenas.VR) {
			PlayerPrefs.SetString ("NextScene", "VRView");
		}
		
		PlayerPrefs.SetInt ("IDImagen", 0);
		PlayerPrefs.SetInt ("Orientacion", 1);
		Application.LoadLevel ("Loading");
	}
	
	/// <summary>
	/// Any positive value enables clicks; zero or a negative value disables them.
	/// </summary>
	public void SetReady(int intVal)
	{
		ready = (intVal>0)?true:false;
		
	}
}
