using UnityEngine;

/// <summary>
/// Same as VideoActions but casts from Camera.main and reacts on press instead of release.
/// </summary>
public class VideoActionsV2 : MonoBehaviour {
	public Transform target; //Objeto al que se le va a dar video
	
	public bool targetReady; //Automatico, dice si right quele a tarjet o no
	public bool selfTarget;
	public string targetName;
	
	public int action; //0 Play, 1 Stop
	
	
	ContetsManager contents;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		
		// Fires on press, so a tap that ends off the collider still counts.
		if(Input.GetButtonDown("Fire1")){
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			if (transform.collider.Raycast (ray, out hit, 10000.0F)){
				// targetReady is false until Init has run successfully.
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
	
	/// <summary>
	/// Any missing piece (target, MovieControl, ContetsManager) leaves targetReady false and taps
	/// are ignored.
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
		// Skipped while ContetsManager.playingVideo is true.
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
