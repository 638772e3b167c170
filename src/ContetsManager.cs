/*
 * Loads the augmented content attached to a recognised image target and places it under that
 * target. CargaContenido parses the metadata into a list of Aumentado elements, fills in missing
 * defaults, clears the target's children and dispatches element 0 by its tipoAsset. VideoObj and
 * AssetObj compare the version stored by controladorDB with the metadata version, then either
 * download the file into persistentDataPath or show the local copy through DespliegaAumentado. A
 * successful download stores a database record and passes on to the next element, so later
 * elements are reached through that chain. The shared fields rutaArchivo, bundleURL and www carry
 * the current element's path, URL and request between these methods, and Update reads www to drive
 * the loading bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vuforia;

/// <summary>
/// Start needs a scene object named DBController that carries ControlDBV2. LoadAsset also looks up
/// an object named ContetsManager that carries ActionsControler.
/// </summary>
public class ContetsManager : MonoBehaviour {
    /// <summary>
    /// Download URL of the element being handled, made of the element's url followed by its
    /// nombreObj. VideoObj and AssetObj set it, and the download coroutines read it when they
    /// start.
    /// </summary>
    private string bundleURL;
    private string imagekey;
    private string imageName;
    public string url;
    private List<Aumentado> objetos;
    private CyranexJsonParser parser = new CyranexJsonParser();
    /// <summary>
    /// Local path persistentDataPath/nombreObj of the element prepared most recently. VideoObj,
    /// AssetObj and LoadVideo overwrite it, and CreaVideoGO, CargaAsset and RegresaRuta read it.
    /// </summary>
    public string rutaArchivo;
    /// <summary>
    /// Current download request. Update polls its progress for the loading bar, and some download
    /// paths dispose it and set it back to null.
    /// </summary>
    public WWW www;
    /// <summary>
    /// Element count set by Parsea. It bounds the loop that fills defaults and decides whether a
    /// next element is prepared after a download.
    /// </summary>
    private int nDescargables;
    /// <summary>
    /// Incremented each time VideoObj or AssetObj dispatches an element. EscalaImgTarget uses it
    /// when passed -1.
    /// </summary>
    private int objetoActual;
    private int objetoAnterior;
    public Transform imageTg;
    string[] archivos;
    private string plataforma;
    private ControlDBV2 controladorDB;
    public string publicacion;
    public string cuenta;
    public Transform videoRes;
    /// <summary>
    /// While true, Update leaves the loading bar alone and LoadVideo hides a new video instead of
    /// starting it. LoadVideo sets it when a file is missing, and RestartTrack sets it too.
    /// </summary>
    public bool trackLost;
    public bool playingVideo;
    public bool terminodcarga;
	public int appVersion;
    public UIControl newUI;
    public bool extendedT;
    /// <summary>
    /// Turned on by Start in development builds, and it gates most of the log output.
    /// </summary>
    private bool DEBUG=false;
    /// <summary>
    /// Toast text shown when a video download is retried. Start swaps it for the English text.
    /// </summary>
    private string alertaInt = "Error de conexión, Intentando nuevamente";

    // Use this for initialization
    void Start() {
        if (Debug.isDebugBuild)//Si es version para developer
        {
            DEBUG = true;

        }

        // Snapshot of the data folder, used only for the log listing below.
        archivos = Directory.GetFiles(Application.persistentDataPath);
        controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();

        if (DEBUG)
            print("---nArchivos " + archivos.Length);
        if (DEBUG)
            print(Application.persistentDataPath);
        // This loop is not under DEBUG, so every file in the folder is printed in all builds.
        foreach (string item in archivos)
            print("----Archivos" + item);

        // With no saved idioma the default is "English", so the English message is used unless
        // another language has been stored.
        if (PlayerPrefs.GetString("idioma", "English") == "English")
            alertaInt = "connection error, trying again";

    }

    /// <summary>
    /// The id must lie within the list parsed by the last CargaContenido call. Any other id throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string GetObjeto(int id) {
        return objetos[id].nombreObj;
    }

    // Cargar datos del aumentado
   public void CargaContenido(string metadatos, string imagen, string key,Transform imgTg)
   {
       if (DEBUG)
           print("------CargaContenido");
       this.imagekey = key;
       this.imageName = imagen;
       this.imageTg = imgTg;
       objetoActual = 0;
       objetoAnterior = -1;
       // The database controller is told which marker is now active, before any record is looked
       // up or inserted.
       controladorDB.marcador = this.imageName;

       Parsea(metadatos);
       if (objetos.Count > 0)
       {
           // The target behaviour and this component both take the appVersion of the first element
           // only.
           imgTg.GetComponent<ImageTargetBehaviour>().appVersion = objetos[0].appVersion;
		   appVersion = objetos [0].appVersion;
       }
       // With an empty list there is nothing to load, so objetos[0] and DescargaYCarga are not
       // reached.
       if(DEBUG && objetos.Count > 0)
        Debug.Log("###########   "+objetos[0].version);
       if (objetos.Count > 0)
           DescargaYCarga();
       // The ActionsControler on this same object receives the list by ref starting at index 0.
       // This runs even when the list is empty.
       if ((transform.GetComponent<ActionsControler>() != null))
          transform.GetComponent<ActionsControler>().PreparaAccion(ref this.objetos, 0);
       else
       {
           Debug.Log("--No hay acciones");
       }

   }

   /// <summary>
   /// Each element with a blank publicacion or cuenta gets this component's public defaults. The
   /// target's old children are then removed and element 0 is dispatched.
   /// </summary>
   private void DescargaYCarga()
   {
       if (DEBUG)
           Debug.Log("*******************************objetoActual: " + objetoActual);
       for (int i = 0; i < nDescargables; i++)
       {
           if (objetos[i].publicacion.Trim() == string.Empty)
               objetos[i].publicacion = publicacion;
           if (objetos[i].cuenta.Trim() == string.Empty)
               objetos[i].cuenta = cuenta;
       }
       if (imageTg.childCount > 0)
       {
           // Destroy takes effect at the end of the frame, so childCount does not shrink inside
           // this loop and each index is visited once.
           for (int i = 0; i < imageTg.childCount; i++)
               Destroy(imageTg.GetChild(i).gameObject);
       }

		// Only the exact, case-sensitive strings "Video" and "Asset" are recognised. Any other
		// value is logged and nothing is loaded.
		if (objetos[0].tipoAsset == "Video")//Si el asset es de tipo video se llama a la funcion VideoObj
           VideoObj(0);
       else if (objetos[0].tipoAsset == "Asset")//Si el asset es de tipo Asset se llama a la funcion AssetObj
           AssetObj(0);
       else
          print("---!!!!!! Error Tipo de objeto desconocido");
       objetoAnterior++;


   }
    
    void Update()
    {
        
        // While a video is playing and the target is tracked, the bar is zeroed and hidden every
        // frame.
        if (playingVideo && !trackLost)
        {
            
           newUI.SetLoading(0);
           newUI.LoadingVisibilidad(false);
           
        }
        try
        {
            if (www!=null && www.progress < 1 && !playingVideo && !trackLost)
            {
                
                if(DEBUG)
                    print("----Progreso: " + www.progress * 100);
                newUI.LoadingVisibilidad(true);
                newUI.EscaneandoVisibilidad(false);
                newUI.SetLoading(www.progress);
                
            }
            else if (www != null && www.progress >= .98f)
            {
                newUI.LoadingVisibilidad(false);
                newUI.EscaneandoVisibilidad(false);
            }
            
        }
        catch { }
       
    }
    
  /// <summary>
  /// Clears Unity's asset bundle cache. The result is only logged.
  /// </summary>
  public void ClearAllCache()
   {
       bool limpio = Caching.CleanCache();
       if (DEBUG)
           print("limpia cache: " + limpio);
   }

   /// <summary>
   /// Replaces objetos with the list the parser builds from metad and sets nDescargables to its
   /// count. An empty list is only logged, so callers check the count themselves.
   /// </summary>
   private void Parsea(string metad)
   {
       if (DEBUG)
           Debug.Log("String marker: " + metad);

       objetos = parser.ParseString(metad);
       nDescargables = objetos.Count;
       if (DEBUG)
           print("--no. objetos " + nDescargables);
       if (nDescargables == 0)
          print("--- !!!!!! Error No hay ningun objeto por descargar");
   }

   /// <summary>
   /// ExisteOverlay gives the stored version, where -1 means no record. Example: stored 2 with
   /// metadata "3" starts a download, while metadata "2" goes to DespliegaAumentado and plays the
   /// local file.
   /// </summary>
   private void VideoObj(int nAumentado)
   {
       int version = -1;
       if (DEBUG)
           print("Es video: " + objetos[nAumentado].nombreObj);
       rutaArchivo = Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj;
       bundleURL = objetos[nAumentado].url + objetos[nAumentado].nombreObj;
		version = controladorDB.ExisteOverlay(objetos[nAumentado].nombreObj);//Si es igual a -1 significa que no se ha descargado/guardado en la db 
       // The target's event handler is switched into video mode before any download or playback
       // starts.
       imageTg.GetComponent<CloudRecoTrackableEventHandler>().videoEnable = true;
       if (DEBUG)
       {
           print("version: " + version);
           print("---bundleURL :" + bundleURL);
           print("---rutaArchivo :" + rutaArchivo);
           print("--Video Enable (VideoObj): " + imageTg.GetComponent<CloudRecoTrackableEventHandler>().videoEnable);
       }
		// The version text goes through Convert.ToInt16, so non-numeric text or a value outside
		// -32768..32767 throws here.
		if ( version == -1 || Convert.ToInt16 (objetos [nAumentado].version) > version) {
			if (DEBUG)
				print ("Se descargara Video, nAumentado : " + nAumentado);
			ClearAllCache ();
			// Any earlier file with this name is removed before downloading, so the new bytes
			// never mix with a partial copy.
			BorrarArchivoXNombre (objetos [nAumentado].nombreObj);//Borrar el archivo por si acaso existe y no se guardo correctamente
			StartCoroutine (DescargaVideo (nAumentado));
		}
		else
			DespliegaAumentado (nAumentado);
       
		// objetoActual advances once per dispatch, whether a download was started or the local
		// file was shown.
		objetoActual += 1;
	}

   /// <summary>
   /// Works like VideoObj for bundle elements, except that it clears the cache and unloads unused
   /// resources before comparing versions.
   /// </summary>
   private void AssetObj(int nAumentado)
   {
       int versionActual=-1;
       versionActual = controladorDB.ExisteOverlay(objetos[nAumentado].nombreObj);
       if (DEBUG)
             print("--version: " + versionActual);
       // Only the first element switches video mode off. Assets prepared later in the chain leave
       // the flag as it is.
       if (nAumentado == 0)
       {
           imageTg.GetComponent<CloudRecoTrackableEventHandler>().videoEnable = false;
       }
       rutaArchivo = Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj;
       bundleURL = objetos[nAumentado].url +objetos[nAumentado].nombreObj;
       ClearAllCache();
       // Resources.UnloadUnusedAssets frees assets no longer referenced. Its asynchronous
       // operation is not waited for here.
       Resources.UnloadUnusedAssets();
       if (versionActual == -1 || Convert.ToInt16(objetos[nAumentado].version) > versionActual)
        {
           if (DEBUG)
               print("Se descargara asset");
           BorrarArchivoXNombre(objetos[nAumentado].nombreObj);
            StartCoroutine(DescargaAsset(nAumentado));
       }
        else
            DespliegaAumentado(nAumentado);
       objetoActual += 1;
    }
  

    public IEnumerator DescargaVideo (int nAumentado)
    {
        
                // Reads bundleURL as VideoObj has just set it, and replaces the shared www, so
                // Update now shows this request's progress.
                www = new WWW(bundleURL);
        
        yield return www;
        while (!www.isDone)
        {
            
            yield return www;
        }
        if (DEBUG)
            Debug.Log("Is Done: " + www.isDone);
        if (www.isDone)
        {

            if (DEBUG)
                Debug.Log("Se descargo video de la direccion: " + bundleURL);
            // A nombreObj containing ".." or an absolute path would resolve outside
            // persistentDataPath. In that case the request is released and nothing is written.
            if (!EnCarpetaDatos(rutaArchivo))
            {
                Debug.Log("!!!!ERROR Ruta fuera de la carpeta de datos en DescargaVideo : " + rutaArchivo);
                www.Dispose();
                www = null;
                yield break;
            }
            // Writes the whole response body and replaces any file already at that path.
            File.WriteAllBytes(rutaArchivo, www.bytes);
            www.Dispose();
            www = null;
            if (File.Exists (rutaArchivo)) {
				if (DEBUG)
					Debug.Log ("Se copio el archivo en : " + rutaArchivo);
				if (DEBUG)
					Debug.Log ("nAumentado :" + nAumentado);
				if (DEBUG)
					Debug.Log ("nDescargables :" + nDescargables);
				// The record is stored only once the file exists, so the next ExisteOverlay call
				// sees this element's version.
				controladorDB.InsertNewAumentado (objetos[nAumentado], imageName, imagekey);//Guarda registro del overlay en la db
					// When more elements remain, the next one is prepared through AssetObj.
					// VideoObj then runs again for this element and repeats the version check
					// against the record just inserted.
					if (nAumentado < nDescargables - 1) //Si a un existen Asset por descargar, se prepara el siguiente
						AssetObj (nAumentado + 1);
					VideoObj (nAumentado);
				
			} else //Hubo un error al copiar el archivo
				Debug.Log ("!!!!ERROR No se pudo copiar el archivo en DescargaVideo en la ruta : " + rutaArchivo);
            
        }
        else
        {
            
            

            Debug.Log("Se borrara archivo y registro por no descargar correctamente");
            BorraRegsitroYArchivo(objetos[nAumentado].nombreObj);
            EtceteraAndroid.showToast(alertaInt, true);
            VideoObj(nAumentado);
        }
    }

    public IEnumerator DescargaAsset(int nAumentado)
    {
        
        // Replaces the shared www, so Update now shows this request's progress.
        www = new WWW(bundleURL); 
            yield return www;
        try
        {
            if (DEBUG)
                print("Is Done: " + www.isDone);
            // Success needs both completion and an empty error. Otherwise this element's record
            // and file are removed.
            if (www.isDone && String.IsNullOrEmpty(www.error))
            {
                if (DEBUG)
                    Debug.Log("Se descargo Asset " + nAumentado + " de la direccion: " + bundleURL);
                if (DEBUG)
                    print(bundleURL);
                // The destination is rebuilt from this element's name and not taken from
                // rutaArchivo, because the shared field may point at a different element by now.
                string destino = Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj;
                if (!EnCarpetaDatos(destino))
                {
                    Debug.Log("!!ERROR Ruta fuera de la carpeta de datos en DescargaAsset: " + destino);
                    www.Dispose();
                    www = null;
                    yield break;
                }
                File.WriteAllBytes(destino, www.bytes);
                // The cache is cleared once the bytes are written.
                ClearAllCache();
                if (File.Exists(destino))
                {
                    controladorDB.InsertNewAumentado(objetos[nAumentado], imageName, imagekey);
                    // Only element 0 is shown straight from here, because DespliegaAumentado
                    // starts LoadAsset from the saved file. This request's bundle is then unloaded
                    // together with its objects, and the request is disposed. For later elements
                    // www stays set.
                    if (nAumentado == 0) {
                        DespliegaAumentado (nAumentado);
						www.assetBundle.Unload(true);
						www.Dispose();
						www = null;
					}
                    // Passes on to the next element, so the downloads run one after another in
                    // list order.
                    if (nAumentado < nDescargables - 1) //Si a un existen Asset por descargar, se prepara el siguiente
                        AssetObj (nAumentado + 1);
                    if (DEBUG)
                        print("--Existe Archivo en DescargaAsset: " + rutaArchivo);
                }
                else
                    Debug.Log("!!ERROR No se copio el archivo en la ruta: " + rutaArchivo);
            }
            else
            {
                Debug.Log("Se borrara archivo y registro por no descargar correctamente");
                BorraRegsitroYArchivo(objetos[nAumentado].nombreObj);
				DescargaAsset(nAumentado);
            }
        }
       catch (Exception e) { Debug.Log("!!!ERROR en DescargaAsset2 : " + e.Message); };
    }


    /// <summary>
    /// Builds a bundle from the bytes at rutaArchivo, so it loads whichever file was prepared last.
    /// It then places the bundle's main asset under the target using the element's pos, rot and
    /// sca.
    /// </summary>
    public IEnumerator CargaAsset(int nAumentado)
    {
        // Create an asset bundle from the downloaded data.
        AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(File.ReadAllBytes(rutaArchivo));
        yield return acr;

        if (DEBUG)
            Debug.Log ("despues yield");
        AssetBundle assetBundle = acr.assetBundle;
        // Get the asset.
        GameObject paquete = Instantiate(assetBundle.mainAsset) as GameObject;
        // Use as we would any other GameObject.
        paquete.gameObject.name = objetos[nAumentado].nombreObj;
        paquete.transform.parent = imageTg.transform;

        paquete.transform.localPosition = objetos[nAumentado].pos;
        paquete.transform.localRotation = Quaternion.Euler (objetos[nAumentado].rot);
        paquete.transform.localScale = objetos[nAumentado].sca;
        objetos[nAumentado].gObjeto = paquete.transform;
        ClearAllCache();
    }

    public IEnumerator LoadAsset(int nAumentado)
    {
        if (DEBUG)
            Debug.Log("Entro Load Asset");
        // Waits frame by frame until Unity's cache system is ready before opening the local file.
        while (!Caching.ready)
        {
            yield return null;
        }
        if (DEBUG)
            Debug.Log("Empieza Load Asset");
        // A local www: the shared field belongs to the download, and LoadTodo runs several loads at once.
        WWW www = new WWW("file://" + Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj);

        yield return www;
        if (DEBUG)
            Debug.Log("Salio de yield en Load Asset. Archivo: " + "file://" + Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj);
        try
        {
			Debug.Log ("1");
			// A request error ends the coroutine before anything is instantiated.
			if ((www == null) || (!String.IsNullOrEmpty(www.error)))
            {
                if (DEBUG)
                    Debug.Log("--!!!Error el www esta vacio ContetsManager L569");
                yield break;
            }
            else if (DEBUG)
                print("Is Done: " + www.isDone);

            if (File.Exists(Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj) && DEBUG)
                Debug.Log("Existe Asset en LoadAsset : " + Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj);
            else
                Debug.Log("No existe archivo en LoadAsset");
			Debug.Log ("2");
			AssetBundle assetBundle = www.assetBundle;
			Debug.Log ("3");
			// appVersion now follows the element loaded most recently.
			appVersion = objetos [nAumentado].appVersion;
            
                if (assetBundle != null)
                {
                    // Elements after the first call EscalaImgTarget with their index.
                    if (nAumentado > 0)
                        EscalaImgTarget(nAumentado);
					Debug.Log ("4");
					GameObject paquete = assetBundle.mainAsset as GameObject;

					// An instance is placed under the target, with local position, Euler rotation
					// in degrees and scale all taken from the metadata. Its transform is kept in
					// gObjeto.
					paquete = Instantiate (paquete) as GameObject;
					paquete.gameObject.name = objetos [nAumentado].nombreObj;
					paquete.transform.parent = imageTg.transform;
					paquete.transform.localPosition = objetos [nAumentado].pos;
					paquete.transform.localRotation = Quaternion.Euler (objetos [nAumentado].rot);
					paquete.transform.localScale = objetos [nAumentado].sca;
					objetos [nAumentado].gObjeto = paquete.transform;
					
					Debug.Log ("5");
                // The first loaded object becomes ActionsControler.segundoObjeto while that field
                // is empty. Later objects leave it unchanged.
                if (GameObject.Find("ContetsManager").GetComponent<ActionsControler>().segundoObjeto == null)
                {
                        GameObject.Find("ContetsManager").GetComponent<ActionsControler>().segundoObjeto = paquete.transform;
                    }
					Debug.Log ("6");
                // Unload(false) frees the bundle's data and keeps the instance just created.
                assetBundle.Unload(false);
                }
                else
                {
                // The record and file are deleted, so the next version check finds -1 and
                // downloads the bundle again.
                Debug.Log("!!!ERROR en LoadAsset. assetBundle es null. Se borrara el archivo");
                    BorraRegsitroYArchivo(objetos[nAumentado].nombreObj);
                }
                www.Dispose();
                www = null;
        }
        catch (Exception e) { if (DEBUG) Debug.Log("!!!ERROR en Load Asset L615: " + e.Message); };
    }

    /// <summary>
    /// Loads the "Video" prefab from Resources and names it "Video", so the Find("Video") calls in
    /// LoadVideo locate it. It is placed at the target's origin, the file path is passed to Inicia2
    /// and the transform is kept in gObjeto.
    /// </summary>
    public void CreaVideoGO(int nAumentado)
    {
        GameObject video = (GameObject)Instantiate(Resources.Load("Video", typeof(GameObject)));
        video.name = "Video";
        video.transform.parent = imageTg.transform;
        video.transform.localPosition = Vector3.zero;
        video.transform.localRotation = Quaternion.identity;

        VideoPlaybackBehaviour videoP = video.GetComponentInChildren<VideoPlaybackBehaviour>();
        videoP.Inicia2(rutaArchivo);
        objetos[nAumentado].gObjeto = video.transform;
        if (DEBUG)
            Debug.Log("Video creado :" + video);
    }

    /// <summary>
    /// Hará visible el elemento pasado en el dato
    /// </summary>
    /// <param name="nAumentado"> Identificador de la lista de aumentados. No necesariamente número</param>
    /// <returns></returns>
    public bool DespliegaAumentado(int nAumentado)
    {
        if (DEBUG)
            Debug.Log("Aumentado nAumentado: " + nAumentado);
        if (objetos[nAumentado].tipoAsset == "Asset")
        {//Si es asset
            // The bundle is loaded only when the file is on disk. A missing file is only logged,
            // and no download is started from here.
            if (File.Exists(Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj))
            {
                if (DEBUG)
                    Debug.Log("---Existe Archivo en DespliegaAumentado");
                ClearAllCache();
                StartCoroutine(LoadAsset(nAumentado));
            }
            else
                Debug.Log("!!!!ERROR-----No exite archivo en DespliegaAumentado. La ruta es :" + Application.persistentDataPath + "/" + objetos[nAumentado].nombreObj);

        }
        else if (objetos[nAumentado].tipoAsset == "Video")
        {
            LoadVideo(nAumentado);
        }
        return true;
    }

    /// <summary>
    /// Path of the element prepared most recently, which is not necessarily the one on screen.
    /// </summary>
    public string RegresaRuta()
    {
        return rutaArchivo;
    }

    /// <summary>
    /// Plays a video from the data folder, replacing any Video child already under the target.
    /// </summary>
    public void LoadVideo(int nAumentado)
    {
        rutaArchivo = Application.persistentDataPath +"/" +objetos[nAumentado].nombreObj;
        if (File.Exists(rutaArchivo))
        {
            if (DEBUG)
                print("--Existe Archivo en LoadVideo : " + rutaArchivo);
            if (imageTg.transform.Find("Video") == null)
                CreaVideoGO(nAumentado);
            else
            {
                // DestroyImmediate removes the old child at once, so the Find("Video") calls below
                // return the new object and not the one being removed.
                DestroyImmediate(imageTg.transform.Find("Video").gameObject);
                CreaVideoGO(nAumentado);
            }
            // With tracking held, the plane dimensions are reset and playback starts. With
            // tracking lost, the new video's renderers and colliders are switched off instead.
            if (!trackLost)
            {
                if (imageTg.transform.Find("Video").transform.GetComponent<MovieControl>() != null)
                {
                    imageTg.transform.Find("Video").GetComponent<VideoPlaybackBehaviour>().PlanoDims(0, 0);
                    imageTg.transform.Find("Video").transform.GetComponent<MovieControl>().StartPlay(rutaArchivo);
                }
                else
                    print("!!!! ERROR--- Falta ImageTarget/Video/MovieControl");
            }
            else
                MuestraOcultaTrans(imageTg.transform.Find("Video"), false);
            if (DEBUG)
                print("-- Disparainicio");
            // Enables every renderer and collider under the target except those tagged NoVisible.
            MuestraObjs(true);
        }
        else
        {
            print("!!!EROR El archivo no existe en ContetsManager/LoadVideo  L786:"+rutaArchivo);
            string dir = Application.persistentDataPath + "/";
            Debug.Log("!!!ERROR se borrara el video");
            Debug.Log("ruta: " + rutaArchivo);
            // The name is recovered by cutting the folder prefix off rutaArchivo. Example:
            // "<datos>/clip.mp4" minus "<datos>/" gives "clip.mp4". The record and the file are
            // then both removed.
            controladorDB.BorraObjetoXOverlay(rutaArchivo.Substring(dir.Length));
            BorrarArchivoXNombre(rutaArchivo.Substring(dir.Length));
            trackLost = true;
        }

    }

    /// <summary>
    /// Finción que muestra u oculta los objetos en pantalla en tiempo real
    /// </summary>
    /// <param name="visibilidad"><c>true</c> si el objeto será visible </param>
    public void MuestraObjs(bool visibilidad)
    {
        // includeInactive is true, so components on inactive children are toggled as well. Objects
        // tagged NoVisible keep their current state.
        Renderer[] renders = imageTg.GetComponentsInChildren<Renderer>(true);
        Collider[] colliders = imageTg.GetComponentsInChildren<Collider>(true);
        foreach (Renderer item in renders)
        {
            if (item.gameObject.tag != "NoVisible")
            {
                item.enabled = visibilidad;
            }
        }
        foreach (Collider item in colliders)
        {
            if (item.gameObject.tag != "NoVisible")
            {
                item.enabled = visibilidad;
            }
        }
    }

    /// <summary>
    /// Loads every element from local files without any version check. Bundles start as parallel
    /// coroutines, while videos are set up at once.
    /// </summary>
    public void LoadTodo()
    {
        for (int i = 0; i < objetos.Count; i++)
        {
            if (objetos[i].tipoAsset == "Video")
                LoadVideo(i);
            else
                StartCoroutine(LoadAsset(i));
        }
    }
    /// <summary>
    /// Finción que muestra u oculta los objetos en el trasform indicado
    /// </summary>
    /// <param name="trans">Objeto ontendor de renders y boxcoliders </param>
    public void MuestraOcultaTrans(Transform trans, bool visible)
    {
        try
        {
            Renderer[] renders = trans.GetComponentsInChildren<Renderer>();
            Collider[] colliders = trans.GetComponentsInChildren<Collider>();
            foreach (Renderer item in renders)
            {
                item.enabled = visible;
            }
            foreach (Collider item in colliders)
            {
                item.enabled = visible;
            }

        }
        catch { print("!!!!!ERROR OcultaMuestraTransfor "); }
    }

   

    /// <summary>
    /// Borra un archivo del dispositivo
    /// </summary>
    /// <param name="archivo">La ruta del archivo a borrar</param>
    /// <returns>Si fue posible borrar el archivo</returns>
    public bool BorrarArchivoXNombre(string archivo)
    {
        try
        {
            if (!EnCarpetaDatos(Application.persistentDataPath + "/" + archivo))
            {
                Debug.Log("BorrarArchivoXNombre, la ruta esta fuera de la carpeta de datos: " + Application.persistentDataPath + "/" + archivo);
                return false;
            }
            if (File.Exists(Application.persistentDataPath + "/" + archivo))
            {
                File.Delete(Application.persistentDataPath + "/" + archivo);
                Debug.Log("-- Se borro el archivo en BorrarArchivoXNombre , la ruta es : " + Application.persistentDataPath + "/" + archivo);
                return true;
            }
            Debug.Log("BorrarArchivoXNombre, el archivo no exite en la ruta: " + Application.persistentDataPath + "/" + archivo);
            return false;
        }
        catch (Exception e)
        {
            Debug.Log("!!!ERROR en BorrarArchivoXNombre al intentar borrar el archivo " + Application.persistentDataPath + "/" + archivo + ". El error es :" + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Borra el registro de la db y la ruta indicada en el dispositivo
    /// </summary>
    /// <param name="archivo">La ruta del archivo a borrar</param>
    /// <returns> <c>true</c> Si el archivo y el regsitro en la bd fueron borrados correctamente</returns>
    public bool BorraRegsitroYArchivo(string archivo)
    {
        // The file is deleted only after the database reports the record removed. The result
        // reflects the database call, not the file deletion.
        if (controladorDB.BorraObjetoXOverlay(archivo))
        {
            BorrarArchivoXNombre(archivo);
            return true;
        }
        Debug.Log("!!!ERROR en BorraRegsitroYArchivo");
        return false;
    }


    /// <summary>
    /// Example: with a data folder of "/data/app", baseDir becomes "/data/app/".
    /// "/data/app/a.bundle" passes, while "/data/app/../x" resolves to "/data/x" and fails. The
    /// trailing separator also rejects "/data/app2/x". The comparison is ordinal and so
    /// case-sensitive, and a path GetFullPath cannot resolve returns false.
    /// </summary>
    private bool EnCarpetaDatos(string ruta)
    {
        try
        {
            string baseDir = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(ruta).StartsWith(baseDir, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public void EscalaImgTarget(int nAumentado)
    {
        if (nAumentado == -1)
            nAumentado = objetoActual;
    }

    /// <summary>
    /// Passes the extended tracking setting to the target's event handler.
    /// </summary>
    public void ExtendT(bool enable)
    {
        imageTg.GetComponent<CloudRecoTrackableEventHandler>().UseExtendedTracking(enable);
    }

    public void RestartTrack()
    {
        // estado records the last step reached, so the error log shows where an exception stopped
        // the restart.
        int estado = 0;
        try
        {
            //Para las dos camaras
            ObjectTracker oT = TrackerManager.Instance.GetTracker<ObjectTracker>();
            estado = 1;
            estado = 2;
            TrackerManager.Instance.DeinitTracker<ObjectTracker>();
            // Trackers are stopped and deinitialised, then initialised and started again. oT and
            // mT are taken again from InitTracker, since a deinitialised tracker is gone.
            TrackerManager.Instance.DeinitTracker<ObjectTracker>();
            estado = 3;
            oT.Stop();
            estado = 4;
            MarkerTracker mT = TrackerManager.Instance.GetTracker<MarkerTracker>();
            estado = 5;
            TrackerManager.Instance.DeinitTracker<MarkerTracker>();
            estado = 6;
            mT.Stop();
            estado = 7;
            // Marks tracking as lost, so Update stops driving the loading bar and LoadVideo hides
            // a new video.
            trackLost = true;
            estado = 8;
            estado = 9;
            mT = TrackerManager.Instance.InitTracker<MarkerTracker>();
			estado = 10;
			oT = TrackerManager.Instance.InitTracker<ObjectTracker>();
            estado = 11;
            estado = 12;
            oT.Start();
            estado = 13;
            mT.Start();
           
            // Once restarted, the UI returns to the scanning state.
            newUI.EscaneandoVisibilidad(true);
            newUI.LoadingVisibilidad(false);
        }
        catch (Exception e)
        {
            Debug.Log("Estado de error :" + estado);
            Debug.Log("ERRROR al cambiar la camara " + e.Message);
        }
        Debug.Log("Estado al salir :" + estado);
    }
}
