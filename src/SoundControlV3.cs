/*
 * Plays the AudioSource on target rather than on this object, using the same click mode and timed
 * mode as SoundControlV2. Starting a sound stops every SoundControlV3 listed in otrosAudios. On
 * tracking loss, the sound stops, edoPlay becomes 3 and ready is cleared in both modes. When
 * tracking returns, Init runs again: it restarts the timer and, with autoPlay and iniTime 0, plays
 * at once.
 */
using UnityEngine;

public class SoundControlV3: MonoBehaviour {
	public Transform target;
	public bool autoPlay;
	public float iniTime;
	public float duracion;
	
	private float cTime;
	private int edoPlay;
	private ContetsManager contentsM;
	
	public bool eventoBoton;
	public bool sonar;
	public SoundControlV3[] otrosAudios;
	private bool ready = true;
	
	// Use this for initialization
	void Start () {
		Init();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		
		if(eventoBoton){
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
		}

		if(contentsM != null){
			if(contentsM.trackLost){
				StopAudio();
				// edoPlay 3 marks a stop caused by tracking loss. Only that state triggers the
				// re-init below, so a sound that already finished (state 2) starts again after
				// tracking returns.
				edoPlay = 3;
				ready = false;
			}
			else
				if(edoPlay == 3){
					Debug.Log("Regreso");
					edoPlay = 0;
					ready = true;
					Init();
				}
		}


	}
	
	
	public void PlayAudio(){
		if(target.audio != null){
			target.audio.Play();
			// The other controls are stopped only after this target starts playing.
			if(otrosAudios.Length > 0){
				for (int i = 0; i< otrosAudios.Length; i++){
					otrosAudios[i].StopAudio();
				}
			}
		}
		else{
			Debug.Log("No hay un componente de audio atachado al objeto");
		}
	}
	
	public void StopAudio(){
		if(target.audio != null){
			target.audio.Stop();
		}
		
	}
	
	public void RestartAudio(){
		if(target.audio != null){
			target.audio.time = 0;
			PlayAudio();
		}
		
	}

	public void Init(){
		if(!eventoBoton){
			// An immediate start needs edoPlay to be 0. Otherwise edoPlay is set to 0, so Update
			// starts the sound once iniTime has passed.
			if(autoPlay  && iniTime == 0 && edoPlay == 0){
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

		if(target != null){
			if(target.audio == null)Debug.Log("El target no tiene componente de audio");
		}else{
			Debug.Log("No esta definito el target");
		}
		
		cTime = Time.time;
	}

	/// <summary>
	/// Only 1 enables clicks and timed playback; any other value blocks them until tracking loss
	/// and return reset ready.
	/// </summary>
	public void SetReady(int re){
		ready = re == 1 ? true : false;
	}
}
