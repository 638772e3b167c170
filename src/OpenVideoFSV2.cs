using UnityEngine;
using System.Collections;
using System.IO;

public class OpenVideoFSV2 : MonoBehaviour {
	public string urlBase;
	public string nombreVideo;
	
	string rutaArchivo;
	private string bundleURL;
	private ControlDBV2 controladorDB;
	private ContetsManager contents;
	private WWW www; // Descarga de video
	
	/// <summary>
	/// Replaced by Camera.main's name on a tap when no object carries this name.
	/// </summary>
	public 	string cameraName = "ARCamera";
	/// <summary>
	/// Cleared by VideoObj when a download starts and restored by DescargaVideo when the request
	/// finishes, so taps are ignored in between.
	/// </summary>
	public bool ready = true;
	public bool botonazo = true;
	void Start () {
		if(GameObject.Find("DBController")!=null)
			controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
		else
			Debug.Log ("!!!ERROR no se encontro DBController en OpenVideoFS");
		if(GameObject.Find("ContetsManager")!=null)
			contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager> ();
		else
			Debug.Log ("!!!ERROR no se encontro ContetsManager en OpenVideoFSV2");
	}
	
	// Update is called once per frame
	void Update () {
		// Raycast. Presion del responsable
		if(Input.GetButtonDown("Fire1")&&ready&&botonazo)
		{
			// The fallback rewrites the field, so later taps find the main camera by name
			// directly.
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
		// All progress display depends on contents, which stays null if ContetsManager was not
		// found in Start.
		if(contents!=null)
		{
		if(contents.imageTg!=null&&contents.playingVideo&&!contents.trackLost)
		{
			contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").GetComponent<TextMesh>().text=string.Empty;
		}
		// Descarga del video
		try{
				if(www!=null&&www.progress<1&&!contents.playingVideo && !contents.trackLost)
				{
					print ("----Progreso: "+www.progress);
					//Carga el numero de descarga
					if(contents.imageTg!=null)
					{
						contents.imageTg.transform.Find("VideoSec").renderer.enabled = true;
						
						contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").renderer.enabled = true;
						// Formatted as a percentage with optional digits, e.g. 0.456 shows
						// "45.6%".
						contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").GetComponent<TextMesh>().text=www.progress.ToString("#.#%");
					}
				}
				else
				{if(contents.imageTg!=null)
					{
						contents.imageTg.transform.Find("VideoSec").renderer.enabled = false;
						
						contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").renderer.enabled = false;
					}
				}
			}catch{
				// The error is logged and Update continues on the next frame.
				Debug.Log ("!!!ERROR  try en OpenVideoFSV2 L65");
			}
		}



	}
	
	/// <summary>
	/// A -1 result means the name has no database record, so it is downloaded; otherwise the stored
	/// file is played full screen.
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
			// The stale copy is removed first, so a failed request cannot leave an old file that a
			// later play would use.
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
	/// The coroutine waits on the WWW, restores ready, and on an error disposes the request and
	/// exits. On success it writes the bytes, plays the file and then inserts the database row, so
	/// only completed downloads are recorded.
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
		// Reset before the error check, so a failed download does not block later taps.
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
		
		// The file was just written, so its existence check normally passes and playback starts.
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
	/// Returns true only when the file existed and was deleted, and false when it is absent or
	/// File.Delete throws; both failure cases are logged.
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
