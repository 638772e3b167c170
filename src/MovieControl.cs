/*
 * Drives the VideoPlaybackBehaviour found on this object or its children. StartPlay or PlayMovie
 * starts playback once the player reports a playable state. Update polls while the player is not
 * ready, and tells the ActionsControler on ContetsManager when the video reaches its end. The
 * flags comenzoSec and esperando are shared between those calls and Update, and videoNoReadyTime
 * times the wait. If the player stays unready past tiempoToleracia, the video's record and file
 * are deleted through ContetsManager and trackLost is set.
 */
using UnityEngine;

public class MovieControl : MonoBehaviour 
{
	public bool fullS = false;
	public string action = "";
	
	VideoPlaybackBehaviour video = new VideoPlaybackBehaviour();
	string ruta = string.Empty;
	
	bool comenzoSec, esperando;
	/// <summary>
	/// A videoNoReadyTime of zero or less means no wait is being timed; tiempoToleracia is the
	/// allowed wait in seconds.
	/// </summary>
	float videoNoReadyTime , tiempoToleracia = 5f;

	ControlDBV2 dbCtrl;	
	
	Transform cManager = null;
	
	bool DEBUG = false;
	
	void Awake()
	{
		// Replaces the field's initial value with the component from this object or its children,
		// and every later call uses that component.
		video =  gameObject.transform.GetComponentInChildren<VideoPlaybackBehaviour>();
	}

	void Start () 
	{
		initMovieP();
	}
	
	void initMovieP()
	{
		if(UnityEngine.Debug.isDebugBuild)
			DEBUG = true;
		
		if(GameObject.Find ("DBController") != null)
		{
			dbCtrl = GameObject.Find ("DBController").GetComponent<ControlDBV2>();
		}
		else
		{
			Debug.Log ("!!!ERROR no se encontro DBController en MovieControl");
		}
		
		if(GameObject.Find ("ContetsManager") != null)
		{
			cManager = GameObject.Find ("ContetsManager").transform;
		}
		else
		{
			Debug.Log ("!!!ERROR no se encontro ContetsManager en MovieControl");
		}
	}

	void Update()
	{
		//si el video llega al final aviso al manager
		if(comenzoSec && video.VideoPlayer.GetStatus() == VideoPlayerHelper.MediaState.REACHED_END && cManager != null)
		{
			if (DEBUG) 
				print ("Termino Video");
			
			// The flag is cleared right after the call, so the end-of-video action runs once per
			// started sequence instead of every frame.
			cManager.GetComponent<ActionsControler>().EjecutaAccion();
			
			comenzoSec = false;
		}

		//si el video deja de estar en espera, reproducir
		if(esperando)
		{
			// While waiting, each frame either retries PlayMovie once the player leaves NOT_READY
			// or feeds the timeout check.
			if(video.VideoPlayer.GetStatus() != VideoPlayerHelper.MediaState.NOT_READY)
			{
				esperando = false;
				PlayMovie();
			}
			else
			{
				BorraVideoPorRetardo("Update() L66");
			}
			
		}
	}

	//espera a que el video esté listo
	public void StartTiempoEspera()
	{
		videoNoReadyTime = Time.time ;
		
		if (DEBUG) 
				Debug.Log("Inica espera MovieControl L91");
	}

	public void PlayMovie()
	{
		if (DEBUG) 
			print("video enable " + gameObject.transform.GetComponent<VideoPlaybackBehaviour>().enabled);
		
		if (DEBUG) 
			print("--- video: " + video.VideoPlayer);

		if(video != null)
		{
			if (video.VideoPlayer.IsPlayableOnTexture())
			{
				if (DEBUG) 
					print("--IsPlayable");
				
				VideoPlayerHelper.MediaState videoState = video.VideoPlayer.GetStatus();
				
				//Esperando hasta que cambie de estado
				if(videoState == VideoPlayerHelper.MediaState.NOT_READY)
				{
					if (DEBUG) 
						print("--Estado  " + videoState);
					
					// Only NOT_READY sets the waiting flag; other states outside the cases below
					// neither play nor wait, and comenzoSec is still set at the end.
					esperando = true;
				}
				
				//si esta listo, reproducir
				if(videoState == VideoPlayerHelper.MediaState.PAUSED || videoState == VideoPlayerHelper.MediaState.READY || videoState == VideoPlayerHelper.MediaState.STOPPED)
				{
					if (DEBUG) 
						print("--caso 1 : ");
					
					if(cManager != null)
						cManager.GetComponent<ContetsManager>().playingVideo = true;
					else
						Debug.Log("!!!ERROR no se encontro cManager en MovieControl/PlayMovie L128");
						
					video.VideoPlayer.Play (fullS, 0f);
				}
				//si se termino, reproducir
				else if(videoState == VideoPlayerHelper.MediaState.REACHED_END)
				{
					print("--caso 2 : ");
					
					// A finished video has its image target scaled with 0 through ContetsManager
					// before it replays from position 0.
					GameObject.Find("ContetsManager").GetComponent<ContetsManager>().EscalaImgTarget(0);
						
					video.VideoPlayer.Play(fullS, 0f);
					
					if(cManager != null)
						cManager.GetComponent<ContetsManager>().playingVideo = true;
					else
						Debug.Log("!!!ERROR no se encontro cManager en MovieControl/PlayMovie L143");
				}
			}
			else
			{
				print("!!!!!!!!--Is not playable");
				esperando = true;
				
				BorraVideoPorRetardo("PlayMovie() L153");
			}
		}
		
		// This is set even when nothing played, so Update watches for REACHED_END and StopMovie
		// will pause.
		comenzoSec = true;
	}

	public void StopMovie()
	{
		if (DEBUG)
			Debug.Log ("StopMovie");

		if(comenzoSec)
		{
			video.VideoPlayer.Pause();
			comenzoSec = false;
	
			if (DEBUG) print("Stop----------");
			
			Debug.Log("--Escena " + Application.loadedLevelName);
			
			if(cManager != null)
			{
				cManager.GetComponent<ContetsManager>().playingVideo = false;
			}
			else
			{
				// When cManager was missing, it is looked up here, but playingVideo is left
				// unchanged.
				cManager = GameObject.Find ("ContetsManager").transform;
			}
		}
	}

	public virtual void StartPlay(string rutaArchivo = "")
	{
		if (DEBUG) 
			print("StartPLay");
		
		// An empty argument keeps the previously stored path; the path only gates playback here,
		// since PlayMovie does not receive it.
		if (rutaArchivo != string.Empty)
			ruta = rutaArchivo;

 		if (DEBUG) 
			print("-- Ruta " + ruta);
		
		//si es que no ha comenzado
		if(!comenzoSec)
		{
			if(ruta != string.Empty)
			{
				VideoPlaybackBehaviour videoPlaybackBehaviour = gameObject.transform.GetComponentInChildren<VideoPlaybackBehaviour>();
				
				if (DEBUG) 
				{
					print("-- videoPlaybackBehavioor " + videoPlaybackBehaviour);
					print("--video en StartPlay : " + (videoPlaybackBehaviour.VideoPlayer != null));
					print("--m_path : " + videoPlaybackBehaviour.m_path);
				}
				
				PlayMovie();
				comenzoSec = true;
			}
		}
	}

	public void StopPlay()
	{
		StopMovie();
	}
	
	//Pantalla Completa
	public void CombioFullS()
	{
		if (DEBUG) 
			print("fullS :" + fullS);
		
		// fullS is flipped only for the restart and flipped back afterwards, so the Play call gets
		// the opposite mode while the stored field ends unchanged.
		fullS = !fullS;
		StopPlay();
		PlayMovie();	
		fullS = !fullS;
	}
	
	//el primer llamado inicia la espera; si el video sigue sin estar listo despues de tiempoToleracia se borra
	public void BorraVideoPorRetardo(string errorInfo = "")
	{
		// Example: a first call at Time.time 10 records 10; a later call at 15.2 finds 5.2 s
		// elapsed, which is more than 5, so it logs, clears waiting, resets the timer and deletes
		// the video.
		if(videoNoReadyTime <= 0f)
		{
			StartTiempoEspera();
		}
		else if(Time.time - videoNoReadyTime > tiempoToleracia)
		{
			Debug.Log("!!!ERROR el video no estuvo listo en " + tiempoToleracia + " s, " + errorInfo);
			esperando = false;
			videoNoReadyTime = 0f;
			BorraVideoPorError();
		}
	}
	
	//borrar videos en la base de datos y el archivo, para que se vuelva a descargar el archivo
	public void BorraVideoPorError()
	{
		string tmpStr = Application.persistentDataPath + "/";
		
		if(cManager != null)
		{
			ruta = cManager.GetComponent<ContetsManager>().RegresaRuta();
			
			if (DEBUG) 
			{
				Debug.Log("!!!ERROR se borrara el video por espera larga en BorraVideoPorError ----------------------");
				Debug.Log("ruta: " + ruta);
				Debug.Log("tmpStr.Length: " + tmpStr.Length);
				Debug.Log("ruta.Substring(tmpStr.Length): " + ruta.Substring(tmpStr.Length));
			}
			
			// The stored path is cut by the length of persistentDataPath plus the slash, so the
			// manager receives only the part after that prefix.
			cManager.GetComponent<ContetsManager>().BorraRegsitroYArchivo(ruta.Substring(tmpStr.Length));
			
			StopMovie();
			
			cManager.GetComponent<ContetsManager>().trackLost = true;
		}
		else
		{
			Debug.Log("!!!ERROR no se encontro cManager en BorraVideoPorError ");
		}
		
	}

}
