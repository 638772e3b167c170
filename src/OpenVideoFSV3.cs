/*
 * Plays a video full screen when the user taps this object's collider, with the same database
 * check, download and ready gating as OpenVideoFSV2. The difference is that download progress goes
 * to NewGUI's loading bar. When no download is running, a GUI in state 1 returns to the viewing
 * state. The progress display in Update runs only when both ContetsManager and NewGUI were found
 * in Start.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class OpenVideoFSV3 : MonoBehaviour {
	public string urlBase;
	public string nombreVideo;
	
	string rutaArchivo;
	private string bundleURL;
	private ControlDBV2 controladorDB;
	private ContetsManager contents;
	private NewGUI newGUI;
	private WWW www; // Descarga de video
	
	public 	string cameraName = "ARCamera";
	/// <summary>
	/// Cleared when a download starts and restored when its request finishes, which blocks taps
	/// during the download.
	/// </summary>
	public bool ready = true;
	public bool botonazo = true;
	void Start () {
		if(GameObject.Find("DBController")!=null)
			controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
		else
			Debug.Log ("!!!ERROR no se encontro DBController en OpenVideoFS3");
		if(GameObject.Find("ContetsManager")!=null)
			contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager> ();
		else
			Debug.Log ("!!!ERROR no se encontro ContetsManager en OpenVideoFSV3");

		if(GameObject.Find("NewGUI")!=null)
			newGUI = GameObject.Find("NewGUI").GetComponent<NewGUI> ();
		else
			Debug.Log ("!!!ERROR no se encontro NewGUI en OpenVideoFSV3");
	}
	
	// Update is called once per frame
	void Update () {
		// Raycast. Presion del responsable
		if(Input.GetButtonDown("Fire1")&&ready&&botonazo)
		{
			// If no object carries cameraName, the main camera's name is adopted and kept for
			// later taps.
			if(GameObject.Find(cameraName)==null&&Camera.main!=null)
				cameraName = Camera.main.name;
			if(GameObject.Find(cameraName)!=null)
			{
				Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay(Input.mousePosition);	
				RaycastHit hit = new RaycastHit();
				if(transform.collider.Raycast(ray, out hit, 15000.0F))
				{
					if(controladorDB!=null)
						VideoObj (nombreVideo);
				}
			}
		}
		
		// Without ContetsManager or NewGUI, no progress is shown, although taps still work.
		if(contents!=null&&newGUI!=null)
		{
			if(contents.imageTg!=null&&contents.playingVideo&&!contents.trackLost)
			{
				contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").GetComponent<TextMesh>().text=string.Empty;
			}
			// Descarga del video
			try{
				if(contents!=null && newGUI!=null)
				{
					if(www!=null && www.progress<1 &&!contents.playingVideo && !contents.trackLost)
					{
						// SetLoading receives a percentage here, e.g. progress 0.25 is passed as
						// 25.
						print ("----Progreso: "+www.progress);
						//Carga el numero de descarga
						newGUI.SetLoading(www.progress*100);
					}
					else
					{
						// Once the download ends, a video starts playing or tracking is lost, a
						// GUI still in state 1 is moved back with SetVisualizando.
						if(newGUI.GetIntEstadoActual()==1)
							newGUI.SetVisualizando();				
					}			
				}
			}catch{
				Debug.Log ("!!!ERROR  try en OpenVideoFSV2 L65");
			}
		}


	}
	
	/// <summary>
	/// Rebuilds the local path and URL from the name, then chooses between download and direct
	/// playback by whether ExisteOverlay returns -1.
	/// </summary>
	private void VideoObj(string videoName){
		int version = -1;
		
		print ("--Video a mostrar: "+videoName);
		
		rutaArchivo = Application.persistentDataPath + "/" + videoName;
		bundleURL = urlBase + videoName;
		version = controladorDB.ExisteOverlay(videoName);
		print ("version: "+version);
		print ("---bundleURL :"+bundleURL);
		print ("---rutaArchivo :"+rutaArchivo);
		if (version==-1)
		{
			//--CLeanCache Borra todo el cache asignado a mi aplicacion
			Caching.CleanCache();
			
			print("--Se descargara Video, videoName : "+videoName);
			// The local copy is deleted before downloading, so a failed request cannot leave an
			// outdated file in place.
			BorrarArchivoXNombre(videoName);
			ready = false;
			StartCoroutine (DescargaVideo(videoName));	
		}
		else
		{
			Debug.Log("--El archivo ya exite y se desplegara");
			DespliegaVideoFS(videoName);
		}//Despliega video existente
	}
	
	
	
	/// <summary>
	/// Suspends on the WWW until it finishes, then restores ready before checking for an error.
	/// Bytes are written and the database row is inserted only on success.
	/// </summary>
	public IEnumerator DescargaVideo(string videoName)
	{
		
		try{
			
			www = new WWW(bundleURL);
		}catch (System.Exception e)
		{
			Debug.Log("!!!ERROR en DescargaVideo : "+e.Message);}
		
		yield return www;
		Debug.Log("Is Done: "+www.isDone);
		
		Debug.Log("Se descargo video de la direccion: "+bundleURL);
		ready = true;
		if(!string.IsNullOrEmpty(www.error))
		{Debug.Log("!!!ERROR en DescargaVideo : "+www.error);
			www.Dispose();
			www = null;
			yield break;}
		File.WriteAllBytes(rutaArchivo, www.bytes);// Si el archivo existe lo sobreescribe
		if(File.Exists(rutaArchivo))
			Debug.Log ("Se copio el archivo en : "+rutaArchivo);			
		else
			Debug.Log ("No se pudo copiar el archivo en la ruta : "+rutaArchivo);
		www.Dispose();
		www = null;
		
		// The full-screen player is called with the freshly written file before the record is
		// inserted.
		DespliegaVideoFS(videoName);// Aqui ya existe el video, desde el cache
		
		controladorDB.InsertOverlayPorNombre(videoName,"Video",1);	
	}
	
	/// <summary>
	/// Despliegas the video F.
	/// Despliegas video en Pantalla completa
	/// </summary>
	/// <param name="videoName">Video name.</param>
	private bool DespliegaVideoFS(string videoName)
	{
		if (!File.Exists (Application.persistentDataPath+"/"+videoName))
		{Debug.Log("!!!!ERROR-----No exite archivo en DespliegaVideoFS. La ruta es :"+Application.persistentDataPath+"/"+videoName);
			return false;}
		Debug.Log("Se reproducira el video :"+Application.persistentDataPath+"/"+videoName);
		Handheld.PlayFullScreenMovie("file://"+Application.persistentDataPath+"/"+videoName);
		return true;
	}
	
	/// <summary>
	/// Returns true only after deleting an existing file; a missing file or an exception from
	/// File.Delete is logged and returns false.
	/// </summary>
	public bool BorrarArchivoXNombre(string archivo)
	{
		try{
			if(File.Exists(Application.persistentDataPath+"/"+archivo))
			{
				File.Delete(Application.persistentDataPath+"/"+archivo);
				Debug.Log("-- Se borro el archivo en BorrarArchivoXNombre , la ruta es : "+Application.persistentDataPath+"/"+archivo);
				return true;
			}
			else{
				Debug.Log("!!!ERROR en BorrarArchivoXNombre, el archivo no exite en la ruta: "+Application.persistentDataPath+"/"+archivo);
				return false;}
		}
		catch(System.Exception ex)
		{Debug.Log("!!!ERROR en BorrarArchivoXNombre al intentar borrar el archivo "+Application.persistentDataPath+"/"+archivo+
			           ". El error es :"+ex.Message);
			return false;}
		
	}
}
