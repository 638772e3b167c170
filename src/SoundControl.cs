/*
 * Plays this object's AudioSource once, iniTime seconds after Start, and stops it duracion seconds
 * later. edoPlay tracks the state: 0 is waiting, 1 is playing and 2 is done. While the
 * ContetsManager reports trackLost, the sound is stopped and the timed logic pauses. If no manager
 * is found, ready stays false, so only an autoPlay start with iniTime 0 can play.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour {
	public bool autoPlay;
	public float iniTime;
	public float duracion;
	
	private float cTime;
	private int edoPlay;
	private ContetsManager contentsM;

	private bool ready = true;
	// Use this for initialization
	void Start () {
		if(autoPlay  && iniTime == 0){
			PlayAudio();
			edoPlay = 1;
			Debug.Log("EdoPlay : "+edoPlay);
		}
		else
			edoPlay = 0;

		if(GameObject.Find("ContetsManager") != null)
			contentsM = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		else{
			Debug.Log("!!!ERROR No se encontro ContetsManager en SoundControl/Start");
			ready = false;
		}

		cTime = Time.time;
	
	}
	
	// Update is called once per frame
	void Update () {
		// Times count from Start, not from when tracking returns. For example, iniTime 2 and
		// duracion 3 play from about 2 s to 5 s.
		if(Time.time - cTime >= iniTime && edoPlay == 0 && ready){
			PlayAudio();
			edoPlay = 1;
		}
		else
			if(Time.time - cTime >= iniTime+duracion && edoPlay == 1 && ready){
				StopAudio();
				edoPlay = 2;
			}

		if(contentsM != null){
			if(contentsM.trackLost){
				StopAudio();
				ready = false;
			}
			else
				ready = true;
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

	/// <summary>
	/// Sets the playback time to 0 before playing, so the sound restarts from the beginning.
	/// </summary>
	public void RestartAudio(){
		if(transform.audio != null){
			audio.time = 0;
			PlayAudio();
		}
		
	}
}
