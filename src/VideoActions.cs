using UnityEngine;

/// <summary>
/// Plays or stops video on a target when this object's collider is tapped, using the camera named
/// by cameraName.
/// </summary>
public class VideoActions : MonoBehaviour {
	public Transform target; //Objeto al que se le va a dar video
	
	public bool targetReady; //Automatico, dice si right quele a tarjet o no
	public bool selfTarget;
	public string targetName;
	
	public int action; //0 Play, 1 Stop
	public string cameraName = "ARCamera";
	
	
	ContetsManager contents;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		
		// Fires on release, so one tap triggers once.
		if(Input.GetButtonUp("Fire1")){
			
			if(GameObject.Find(cameraName)!=null)
			{
				
				Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				
				if (transform.collider.Raycast (ray, out hit, 10000.0F)){
					// targetReady stays false until Init runs, so taps before Init are ignored.
					if(targetReady){ //Porque necesita Start y Upate, lo llame con evento de lugar
						switch(action){
						case 0:
							Play();
							break;
						case 1:
							Stop();
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Must be called before any tap counts; it resolves the target and clears targetReady if the
	/// target, its MovieControl or the ContetsManager is missing.
	/// </summary>
	public void Init()
	{
		if(selfTarget){
			target = transform;
			targetReady = true;
		}else if(GameObject.Find(targetName)!= null){
			target = GameObject.Find(targetName).transform;
			targetReady = true;
		}
		else{
			targetReady = false;
			Debug.Log("!!!No se encuentra '" + target + "' en VideActions/Init  ");
		}
		
		if(targetReady){
			if(target.GetComponent<MovieControl>() == null){
				targetReady = false;
				Debug.Log("!!!El target no tiene el componente de video"); 
			}
		}
		
		if(GameObject.Find("ContetsManager") != null && GameObject.Find("ContetsManager").GetComponent<ContetsManager>() != null){
			contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		}else{
			targetReady = false;
			Debug.Log("!!! No se encontro GameObject.Find('ContetsManager').GetComponent<ContetsManager>() en VideActions/Init"); 
		}
	}
	
	public void Play()
	{
		// Does nothing while the ContetsManager reports a video already playing.
		if(targetReady && !contents.playingVideo){
			target.GetComponent<MovieControl>().PlayMovie();
		}
	}
	public void Stop()
	{
		if(targetReady && !contents.playingVideo){
			target.GetComponent<MovieControl>().StopPlay();
		}
	}
	
}
