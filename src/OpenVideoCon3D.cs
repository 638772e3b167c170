/*
 * Plays a video on this object's parent when the user taps this object's collider. VideoObj checks
 * the database for the video name. A result of -1 clears the cache, deletes any local copy, blocks
 * taps with ready and starts the DescargaVideo coroutine. That coroutine writes the bytes under
 * persistentDataPath, calls LoadVideo and records the name. Otherwise LoadVideo plays the stored
 * file at once. While a download runs, Update passes its progress to NewGUI. VideoObj sets
 * rutaArchivo and bundleURL, and the coroutine reads them after its yield.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class OpenVideoCon3D : MonoBehaviour {
	/// <summary>
	/// Joined directly to the video name with no separator added, so it must carry its own trailing
	/// slash.
	/// </summary>
	public string urlBase;
	/// <summary>
	/// Used as the local file name under persistentDataPath, as the URL suffix and as the database
	/// key.
	/// </summary>
	public string nombreVideo;
	
	/// <summary>
	/// Set by VideoObj and again by LoadVideo; DescargaVideo writes to it and CreaVideoGO hands it
	/// to the player, so it must be set before either runs.
	/// </summary>
	string rutaArchivo;
	private string bundleURL;
	private ControlDBV2 controladorDB;

	private ContetsManager contents;
	private NewGUI newGUI;
	/// <summary>
	/// Non-null only while a download is running or has just finished; DescargaVideo disposes and
	/// nulls it, which ends the progress display in Update.
	/// </summary>
	private WWW www; // Descarga de video

	/// <summary>
	/// False from the start of a download until its request completes, so taps during a download
	/// are ignored.
	/// </summary>
	public  bool ready = true;
	public bool botonazo = true;

	/// <summary>
	/// Collaborators are found by GameObject name; a missing one is logged and stays null, and
	/// Update checks these before use.
	/// </summary>
	void Start () {
		if(GameObject.Find("DBController")!=null)
			controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
		else
			Debug.Log ("!!!ERROR no se encontro DBController en OpenVideoCon3D");
		if(GameObject.Find("ContetsManager")!=null)
			contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager> ();
		else
			Debug.Log ("!!!ERROR no se encontro ContetsManager en OpenVideoCon3D");

		if(GameObject.Find("NewGUI")!=null)
			newGUI = GameObject.Find("NewGUI").GetComponent<NewGUI> ();
		else
			Debug.Log ("!!!ERROR no se encontro NewGUI en OpenVideoCon3D");
	}
	// Update is called once per frame
	void Update () {
		// Raycast. Presion del responsable
		if(Input.GetButtonDown("Fire1") && ready && botonazo)
		{
			// Collider.Raycast tests only this object's own collider, so other objects in front of
			// it do not block the tap; the ray reaches at most 15000 units.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);	
			RaycastHit hit = new RaycastHit();
			if(transform.collider.Raycast(ray, out hit, 15000.0F))
			{
				if(controladorDB!=null)
					VideoObj (nombreVideo);
			}
		}

		// Descarga del video
		try{
			// The loading bar shows only while a download is running, no video plays and the
			// target is tracked; otherwise a GUI left in state 1 is switched to the viewing state.
			if(contents!=null && newGUI!=null)
			{
				if(www!=null && www.progress<1 &&!contents.playingVideo && !contents.trackLost)
				{
					print ("----Progreso: "+www.progress);
					// Progress is passed here as a 0-1 fraction.
					newGUI.SetLoading(www.progress);

				}
				else
				{
					if(newGUI.GetIntEstadoActual()==1)
						newGUI.SetVisualizando();				
				}			
			}
		}catch{
			// Any exception is swallowed and logged, so Update still runs on the next frame.
			Debug.Log ("!!!ERROR  try en OpenVideoFSV4 L78");
		}


	}
	
	/// <summary>
	/// ExisteOverlay returns -1 when the name has no record, which selects the download path; any
	/// other value goes straight to LoadVideo.
	/// </summary>
	public void VideoObj(string videoName){
		int version = -1;
		
		print ("--Video a mostrar: "+videoName);
		
		rutaArchivo = Application.persistentDataPath + "/" + videoName;
		bundleURL = urlBase + videoName;
		version = controladorDB.ExisteOverlay(videoName);
		print ("version: "+version);
		print ("---bundleURL :"+bundleURL);
		print ("---rutaArchivo :"+rutaArchivo);
		if (version==-1){
			//--CLeanCache Borra todo el cache asignado a mi aplicacion
			Caching.CleanCache();
			
			print("--Se descargara Video, videoName : "+videoName);
			// The local copy is removed before downloading, so an old file cannot stand in if the
			// new request fails.
			BorrarArchivoXNombre(videoName);
			// Cleared before the coroutine starts, so a second tap in the same session cannot
			// start a parallel download.
			ready = false;
			StartCoroutine (DescargaVideo(videoName));
		}
		else{
			Debug.Log("--El archivo ya exite y se desplegara");
			LoadVideo(videoName);
		}//Despliega video existente
	}
	
	
	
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
		// Restored before the error check, so taps work again after a failed download as well as
		// after a successful one.
		ready = true;
		if(!string.IsNullOrEmpty(www.error))
		{Debug.Log("!!!ERROR en DescargaVideo : "+www.error);
			www.Dispose();
			www = null;
			yield break;}
		// The bytes are written only when the request succeeded, and the database row is
		// added only after playback has started.
		File.WriteAllBytes(rutaArchivo, www.bytes);// Si el archivo existe lo sobreescribe
		// This check only logs; LoadVideo runs either way and handles a missing file itself.
		if(File.Exists(rutaArchivo))
			Debug.Log ("Se copio el archivo en : "+rutaArchivo);			
		else
			Debug.Log ("No se pudo copiar el archivo en la ruta : "+rutaArchivo);
		// Disposing and nulling www here stops Update from reading progress on a finished request.
		www.Dispose();
		www = null;
		
		LoadVideo(videoName);
		controladorDB.InsertOverlayPorNombre(videoName,"Video",1);	
	}
	
	/// <summary>
	/// Despliegas the video F.
	/// Despliegas video en Pantalla completa
	/// </summary>
	/// <param name="videoName">Video name.</param>
	public void DespliegaVideoFS(string videoName)
	{
		if (!File.Exists (Application.persistentDataPath+"/"+videoName))
			Debug.Log("!!!!ERROR-----No exite archivo en DespliegaVideoFS. La ruta es :"+Application.persistentDataPath+"/"+videoName);
		Debug.Log("Se reproducira el video :"+Application.persistentDataPath+"/"+videoName);
		Handheld.PlayFullScreenMovie("file://"+Application.persistentDataPath+"/"+videoName);
	}
	
	/// <summary>
	/// Returns true only when the file existed and was deleted; returns false when it is absent or
	/// when File.Delete throws, and the exception message is logged.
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


	/// <summary>
	/// With the file present, LoadVideo stores the path in contents and replaces any "Video" child
	/// of the parent with a fresh one. It starts MovieControl playback only while the target is
	/// tracked. Without the file, it removes the database record and the file by bare name and
	/// marks tracking as lost.
	/// </summary>
	public void LoadVideo(string archivo){
		
		rutaArchivo = Application.persistentDataPath + "/" + archivo;
		if(File.Exists(rutaArchivo))
		{ 
			print("--Existe Archivo en LoadVideo : "+rutaArchivo);
			contents.rutaArchivo=rutaArchivo;
			//--Crear un objeto Video
			if(transform.parent.Find("Video")==null)
				CreaVideoGO();
			else
			{DestroyImmediate(transform.parent.Find("Video").gameObject);// Si existe lo borra
				// The old child went with DestroyImmediate, not Destroy, so the later
				// transform.parent.Find("Video") calls reach this new instance and not one still
				// waiting to be destroyed.
				CreaVideoGO();
			}
			if(!contents.trackLost)
			{
				//--INicia Video y lo muestra
				if(transform.parent.Find("Video").transform.GetComponent<MovieControl>()!=null)
					transform.parent.Find("Video").transform.GetComponent<MovieControl>().StartPlay(rutaArchivo);
				else
					print("!!!! ERROR--- Falta ImageTarget/Video/MovieControl");
			}
			else
			{
				// While tracking is lost, the new video's renderers and colliders are hidden and
				// no playback starts.
				MuestraOcultaTrans( transform.parent.Find("Video"),false);
			}
			// The video is left visible only while the target is tracked.
			MuestraOcultaTrans( transform.parent.Find("Video"),!contents.trackLost);
		}

		else 
		{
			print("!!!EROR El archivo no existe en OpenVideoCon3D/LoadVideo  L236:"+rutaArchivo );
			string rutaApp = Application.persistentDataPath +"/";
			Debug.Log("!!!ERROR se borrara el video");
			Debug.Log("ruta: "+rutaArchivo);
			// Stripping the persistentDataPath prefix recovers the bare name, e.g. ".../clip.mp4"
			// becomes "clip.mp4", which is the key the database and BorrarArchivoXNombre expect.
			controladorDB.BorraObjetoXOverlay(rutaArchivo.Substring(rutaApp.Length));
			BorrarArchivoXNombre(rutaArchivo.Substring(rutaApp.Length));
			// Setting trackLost makes Update stop showing the loading bar.
			contents.trackLost = true;
			
		}
	}
	/// <summary>
	/// Enables or disables every Renderer and Collider on trans and its children; disabled
	/// colliders also stop receiving raycast hits. A null trans throws inside the try and is only
	/// logged.
	/// </summary>
	public void MuestraOcultaTrans(Transform trans, bool visible)
	{
		try{
			Renderer[] arrayRender;
			Collider[] arrayCollider;
			arrayRender = trans.GetComponentsInChildren<Renderer>();
			arrayCollider = trans.GetComponentsInChildren<Collider>();
			
			
			foreach (var render in arrayRender) {
				render.enabled = visible;
			}
			foreach(var collLocal in arrayCollider)
			{
				collLocal.enabled = visible;
			}
		}
		catch{
			Debug.Log ("!!!!!ERROR OcultaMuestraTransfor ");			
		}
	}
	/// <summary>
	/// Instantiates the "Video" prefab from Resources under this object's parent and resets its
	/// local position and rotation. It gives the prefab's VideoPlaybackBehaviour the current
	/// rutaArchivo, so the caller must set that field first.
	/// </summary>
	public void CreaVideoGO() {
		GameObject go;
		go =  (GameObject)Instantiate(Resources.Load("Video", typeof(GameObject)));

		go.name = "Video";
		go.transform.parent = transform.parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = new Vector3(80, 80, 100.03f);
		
		VideoPlaybackBehaviour video = go.GetComponentInChildren<VideoPlaybackBehaviour>();
		
		
		video.Inicia2(rutaArchivo);
	}
}
