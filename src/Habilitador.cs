using UnityEngine;

/// <summary>
/// Switches every object in targets on or off. This is driven by clicks and, optionally, by the
/// tracking state of ContetsManager.
/// </summary>
public class Habilitador : MonoBehaviour
{
	public GameObject[] targets;
	public Activacion modoActivacion;
	public enum Activacion
	{
		ACTIVA,
		DESACTIVA,
		INTERCAMBIA	
	}
	
	public bool desactivarOnTrackLost;
	
	private ContetsManager contentsM;
	
	private bool cambioTrack;
	private bool anteiorTrakFound;
	private bool activeValue;
	
	public bool botonazo;
	
	bool ready = true;

	// Use this for initialization
	void Start ()
	{
		if(GameObject.Find("ContetsManager")!=null){
			contentsM = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		}
		else
		{
			Debug.Log("!!!ERROR No se ContetsManager encontro Habilitador");
		}

	}

	// Update is called once per frame
	void Update ()
	{
		// Para desactivar si se pierde el track
		if(contentsM!=null && desactivarOnTrackLost)
		{
			// Marks a change whenever the current tracking state differs from anteiorTrakFound.
			if(contentsM.trackLost && anteiorTrakFound || !contentsM.trackLost && !anteiorTrakFound)
			{
				if(!cambioTrack){cambioTrack = true;}
				anteiorTrakFound = !contentsM.trackLost;
			}			
	
			// On a marked change, deactivates the targets when tracking is lost and reactivates
			// them when it is found.
			if (contentsM.trackLost && cambioTrack){Activar(false);cambioTrack=false;}	
			else if(cambioTrack){cambioTrack=false;Activar(true);}	
		}
		
		// Versión escritorio con botonazo
		if (Input.GetButtonDown ("Fire1") && botonazo) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			// ready gates clicks. SetReady can switch it from outside.
			if (transform.collider.Raycast (ray, out hit, 10000f) && ready) {
				if(modoActivacion==Activacion.ACTIVA){
					Activar(true);	
				}else if(modoActivacion==Activacion.DESACTIVA){
					Activar(false);
				}else if(modoActivacion==Activacion.INTERCAMBIA){
					foreach(GameObject obj in targets){obj.SetActive(!obj.activeSelf);}
				}
			}
		}
	}
	
	public void Activar(bool valor){		
		// Every entry in targets must be non-null.
		foreach(GameObject obj in targets){
			obj.gameObject.SetActive(valor);
		}
	}
	
	public void SetReady(int intValue)
	{
		// Any positive value enables clicks. Zero or a negative value disables them.
		ready = (intValue>0)?true:false;
	}
	
}
