/*
 * Plays a video full screen with Handheld.PlayFullScreenMovie when the user taps this object's
 * collider through the camera named cameraName. If the database has no record of the name, a
 * coroutine downloads it from urlBase plus the name into persistentDataPath. It then plays the
 * file and inserts the record, and a recorded name plays at once. Taps are accepted only while www
 * is null, so one download runs at a time. Update shows the progress as a percentage in the
 * TextMesh at contents.imageTg/VideoSec/Porcentaje.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class OpenVideoFS : MonoBehaviour {
	public string urlBase;
	public string nombreVideo;
	
	string rutaArchivo;
	private string bundleURL;
	private ControlDBV2 controladorDB;
	private ContetsManager contents;
	private WWW www; // Descarga de video

	/// <summary>
	/// The camera is looked up by this name on each tap-check frame; if no object has the name,
	/// taps do nothing.
	/// </summary>
	public 	string cameraName = "ARCamera";
	
	void Start () {
		if(GameObject.Find("DBController")!=null)
			controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
		else
			Debug.Log ("!!!ERROR no se encontro DBController en OpenVideoFS");
		if(GameObject.Find("ContetsManager")!=null)
			contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager> ();
		else
			Debug.Log ("!!!ERROR no se encontro ContetsManager en OpenVideoFS");
	}
	
	// Update is called once per frame
	void Update () {
		// Raycast. Presion del responsable
		if(www==null&&GameObject.Find(cameraName)!=null&&Input.GetButtonDown("Fire1"))
		{
			// The ray is cast from the named camera, not Camera.main, and only this object's own
			// collider is tested.
			Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay(Input.mousePosition);	
			RaycastHit hit = new RaycastHit();
			if(transform.collider.Raycast(ray, out hit, 15000.0F))
			{
				VideoObj (nombreVideo);
			}
		}
		// Descarga del video
		if(contents.playingVideo&&!contents.trackLost&&contents.imageTg!=null)
		{
			// While a video plays with the target tracked, the percentage text is blanked.
			contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").GetComponent<TextMesh>().text=string.Empty;
		}
		// The empty catch hides any error, for example a missing VideoSec or Porcentaje child.
		try{
		if(www!=null&&www.progress<1&&!contents.playingVideo && !contents.trackLost)
		{
			print ("----Progreso: "+www.progress);
			//Carga el numero de descarga
			if(contents.imageTg!=null)
			{
				contents.imageTg.transform.Find("VideoSec").renderer.enabled = true;
				contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").renderer.enabled = true;
				// The "#.#%" format multiplies by 100 and drops zero digits, e.g. 0.456 gives
				// "45.6%", 0.5 gives "50%" and 0 gives just "%".
				contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").GetComponent<TextMesh>().text=www.progress.ToString("#.#%");
			}
		}
		else
		{if(contents.imageTg!=null)
			{
				// With no download in progress, both the background and the percentage text are
				// hidden.
				contents.imageTg.transform.Find("VideoSec").renderer.enabled = false;

				contents.imageTg.transform.Find("VideoSec").Find("Porcentaje").renderer.enabled = false;
			}
		}
		}catch{}
	}
	
	/// <summary>
	/// A result of -1 from ExisteOverlay clears the cache and starts a download; any other value
	/// plays the stored file at once.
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
		if (version==-1){
			//--CLeanCache Borra todo el cache asignado a mi aplicacion
			Caching.CleanCache();
			
			print("--Se descargara Video, videoName : "+videoName);
			StartCoroutine (DescargaVideo(videoName));
		}
		else{
			Debug.Log("--El archivo ya exite y se desplegara");
			DespliegaVideoFS(videoName);
		}//Despliega video existente
	}
	
	
	
	/// <summary>
	/// On a request error, the coroutine disposes the WWW and stops without writing or recording
	/// anything. So a failed download leaves no database row, and the next tap tries again.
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
		if(!string.IsNullOrEmpty(www.error))
		{Debug.Log("!!!ERROR en DescargaVideo : "+www.error);
			www.Dispose();
			www = null;
			yield break;}
		
		Debug.Log("Se descargo video de la direccion: "+bundleURL);
		File.WriteAllBytes(rutaArchivo, www.bytes);// Si el archivo existe lo sobreescribe
		if(File.Exists(rutaArchivo))
			Debug.Log ("Se copio el archivo en : "+rutaArchivo);			
		else
			Debug.Log ("No se pudo copiar el archivo en la ruta : "+rutaArchivo);
		// Nulling www reopens taps, because Update accepts them only while www is null.
		www.Dispose();
		www = null;
		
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
}
