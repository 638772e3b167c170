/*
 * Plays this object's AudioSource in one of two modes. With eventoBoton, each Fire1 click on this
 * object's collider plays the sound if sonar is set and stops it otherwise. Without it, the timed
 * mode plays after iniTime seconds and stops duracion seconds later, using edoPlay 0, 1 and 2 as
 * waiting, playing and done. In timed mode, a duracion of 0 or less means the sound is never
 * stopped by time. Tracking loss from the ContetsManager stops the sound only in timed mode.
 */
using UnityEngine;

public class SoundControlV2: MonoBehaviour {
	public bool autoPlay;
	public float iniTime;
	public float duracion;
	
	private float cTime;
	private int edoPlay;
	private ContetsManager contentsM;

	public bool eventoBoton;
	public bool sonar;
	private bool ready = true;
	// Use this for initialization
	void Start () {
		// In button mode, edoPlay stays at its default and the timed branch of Update never runs.
		if(!eventoBoton){
			if(autoPlay  && iniTime == 0){
				PlayAudio();
				edoPlay = 1;
				Debug.Log("EdoPlay : "+edoPlay);
			}
			else
				edoPlay = 0;
		}
		if(GameObject.Find("ContetsManager") != null)
			contentsM = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		else{
			Debug.Log("!!!ERROR No se encontro ContetsManager en SoundControl/Start");
		}

		cTime = Time.time;
	
	}
	
	// Update is called once per frame
	void Update () {



		if(eventoBoton){
			// ready changes only in the timed branch, so in button mode it keeps its initial true.
			if(Input.GetButtonDown("Fire1")  && ready){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				
				if(transform.collider.Raycast(ray, out hit, 10000)){
					Debug.Log("Sonido");
					if(sonar)
						PlayAudio();
					else
						StopAudio();
				}
			}
		}
		else{
			if(Time.time - cTime >= iniTime && edoPlay == 0 && ready){
				PlayAudio();
				edoPlay = 1;
			}
			else
				if(Time.time - cTime >= iniTime+duracion && edoPlay == 1 && ready && duracion > 0){
					StopAudio();
					edoPlay = 2;
				}

			// A stop from tracking loss happens only in timed mode; ready is set back to true when
			// the track returns.
			if(contentsM != null){
				if(contentsM.trackLost){
					StopAudio();
					ready = false;
				}
				else
					ready = true;
			}
		}
	}
	
	
	public void PlayAudio(){
		if(transform.audio != null){
			audio.Play();
		}
		else{
			Debug.Log("No hay un componente de audio atachado al objeto");
		}
	}
	
	public void StopAudio(){
		if(transform.audio != null){
			audio.Stop();
		}
		
	}
	
	public void RestartAudio(){
		if(transform.audio != null){
			audio.time = 0;
			PlayAudio();
		}
		
	}
}
