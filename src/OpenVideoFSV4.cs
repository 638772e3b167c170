using UnityEngine;
using System.Collections;

//Esta clase se encarga de administrar el control del uso de videos en fullscreen en el evento de haber un
//touch en el objeto que contenga este script y desplegarlo en fullscreen
public class OpenVideoFSV4 : MonoBehaviour
{

    //---Inicializador
    private void Start()
    {
        //Obtiene el componente del controlador de la Base de datos
        if (GameObject.Find("DBController") != null)
        {
            // Each scene object is looked up twice by name; if any lookup fails the field stays
            // null and Update skips the tap or loading-bar work that depends on it.
            controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
        }
        else
        {
            Debug.Log("!!!ERROR no se encontro DBController en OpenVideoFS4");
        }

        //Obtiene el componente del controlador del HUD
        if (GameObject.Find("ContetsManager") != null)
        {
            contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
        }
        else
        {
            Debug.Log("!!!ERROR no se encontro ContetsManager en OpenVideoFSV4");
        }
        //Obtiene el componente del GUI
        if (GameObject.Find("NewUI") != null)
        {
            // NewUI must have a child named UIManager, or this line throws instead of reaching the
            // error log.
            newUI = GameObject.Find("NewUI").transform.Find("UIManager").GetComponent<UIControl>();
        }
        else
        {
            Debug.Log("!!!ERROR no se encontro NewGUI en OpenVideoFSV4");
        }
    }

    //---Loop de la clase
    private void Update()
    {

        //---Controla el touch para iniciar el despliegue
        //Si el objeto es oprimido se procede a ejecutar la funcion
        //Apartir de aqui comienza el proceso de ejecucion del touch (despliegue)
        if (Input.GetButtonDown("Fire1") && ready && botonazo)
        {

            //Generador de Raycast o rectangulo imaginario  (Necesario para poder ejecutar el touch)
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only the out parameter is needed; the hit data is never read.
            RaycastHit hit = new RaycastHit();

            //Si el objeto fue tocado se despliega el video
            if (transform.collider.Raycast(ray, out hit, 15000f))
            {
                // Without the database controller a tap does nothing, because VideoObj needs it to
                // decide between download and playback.
                if (controladorDB != null)
                {
                    VideoObj(nombreVideo);
                }
            }
        }

        try
        {
            if (contents != null && newUI != null)
            {


                // The loading bar shows only while a download is running, no video is playing and
                // tracking is not lost; otherwise the else branch hides it.
                if (www != null && www.progress < 1 && !contents.playingVideo && !contents.trackLost)
                {
                    print("----Progreso: " + www.progress);
                    newUI.LoadingVisibilidad(true);
                    newUI.EscaneandoVisibilidad(false);
                    newUI.SetLoading(www.progress);
                }
                else
                {
                // Hiding only when the bar is active avoids calling the UI every frame once it is
                // already hidden.
                if (newUI.loading.gameObject.activeSelf)
                    {
                 
                        newUI.LoadingVisibilidad(false);
                        newUI.EscaneandoVisibilidad(false);
                    }
                }

            }
        }
        catch
        {
            Debug.Log("!!!ERROR  try en OpenVideoFSV4 L78");
        }


    }


    //---Direccion de Descarga o directorio
    public string urlBase;
    //---Nombre del video que se va a visualizar
    public string nombreVideo;

    //---Encabezado de ruta del archivo en el directorio
    private string rutaArchivo;
    //---Direccion completa de descarga del archivo
    private string bundleURL;

    //---Controlador de la base de datos
    private ControlDBV2 controladorDB;
    //---Manejador del contenido
    //Almacena los widgets los cuales son almacenados en los contedores
    private ContetsManager contents;

    //---GUI
    private UIControl newUI;

    //---Bool de que ya termino de ejecutarse la descarga
    public bool ready = true;
    /// <summary>
    /// Taps are handled only while both ready and botonazo are true; ready is false during a
    /// download so a second tap cannot start another one.
    /// </summary>
    public bool botonazo = true;

    //--Control de descargas
    private WWW www;

    //---Funcion para desplegar el video
    public void VideoObj(string videoName)
    {
        //Para la existencia del archivo en la base de datos
        int existe = -1;

        print("--Video a mostrar: " + videoName);

        //Obtenemos la ruta del archivo
        rutaArchivo = Application.persistentDataPath + "/" + videoName;

        //Obtenemos el Url de la ruta del bundle
        bundleURL = urlBase + videoName;

        //Controla la existencia del archivo en la base de datos
        existe = controladorDB.ExisteOverlay(videoName);
        // ExisteOverlay returns -1 when the name is not recorded; any other value means the file
        // is treated as already on disk.
        print("version: " + existe);
        print("---bundleURL :" + bundleURL);
        print("---rutaArchivo :" + rutaArchivo);
        //Si no existe el archivo en la base de datos se procede a insertarlo
        if (existe == -1)
        {
            //Limpiamos la cache del archivo ya que el archivo no existe y se va a sobreescribir
            Caching.CleanCache();
            print("--Se descargara Video, videoName : " + videoName);
            //Borra el archivo tomando el nombre del archivo
            BorrarArchivoXNombre(videoName);

            // Blocks further taps until DescargaVideo sets ready back to true after the request
            // finishes.
            ready = false; //Controlador de descargas

            //Iniciamos el proceso de descarga en bundle
            StartCoroutine(DescargaVideo(videoName));

        }
        else
        {
            Debug.Log("--El archivo ya exite y se desplegara");
            //Desplegamos el archivo
            DespliegaVideoFS(videoName);
        }
    }

    //Descarga el video
    public IEnumerator DescargaVideo(string videoName)
    {

        // If the constructor throws, www keeps its previous value, which may be null, and the code
        // after the yield reads it anyway.
        try
        {
            //---Controla las descargas
            www = new WWW(bundleURL);
        }
        catch (System.Exception e)
        {
            Debug.Log("!!!ERROR en DescargaVideo : " + e.Message);
        }

        //Corutina y dato de descarga
        yield return www;

        Debug.Log("Is Done: " + www.isDone);
        Debug.Log("Se descargo video de la direccion: " + bundleURL);

        //La descarga termino
        ready = true;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("!!!ERROR en DescargaVideo : " + www.error);
            www.Dispose();
            www = null;
            yield break;
        }

        //Copiamos el archivo al directorio del dispositivo
        System.IO.File.WriteAllBytes(rutaArchivo, www.bytes);
        if (System.IO.File.Exists(rutaArchivo))
        {
            Debug.Log("Se copio el archivo en : " + rutaArchivo);
        }
        else
        {
            Debug.Log("No se pudo copiar el archivo en la ruta : " + rutaArchivo);
        }

        //Dispose del archivo
        www.Dispose();
        // Clearing www stops Update from showing the loading bar for a finished request.
        www = null;

        //Desplegamos el archivo
        DespliegaVideoFS(videoName);

        //Insertamos el nombre del archivo en la base de datos
        controladorDB.InsertOverlayPorNombre(videoName, "Video", 1);
    }

    //---Funcion para desplegar en pantalla full screen el Video
    public void DespliegaVideoFS(string videoName)
    {

        //Revisa la existencia del archivo
        if (!System.IO.File.Exists(Application.persistentDataPath + "/" + videoName))
        {
            // Playback is attempted even when the file is missing; this only logs.
            Debug.Log("!!!!ERROR-----No exite archivo en DespliegaVideoFS. La ruta es :" + Application.persistentDataPath + "/" + videoName);
        }

        //Despliega el video en la ruta : file:///  + path donde esta el video
        Debug.Log("Se reproducira el video :" + Application.persistentDataPath + "/" + videoName);
        Handheld.PlayFullScreenMovie("file://" + Application.persistentDataPath + "/" + videoName);
    }
    //---Borrar datos
    //Borra el archivo en memoria para controlar la descarga cada vez [OJO SOLO PARA PRUEBAS]
    public bool BorrarArchivoXNombre(string archivo)
    {
        try
        {
            //Revisamos destruccion del archivo en el directorio
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + archivo))
            {
                System.IO.File.Delete(Application.persistentDataPath + "/" + archivo);
                Debug.Log("-- Se borro el archivo en BorrarArchivoXNombre , la ruta es : " + Application.persistentDataPath + "/" + archivo);
                // Returns true only when a file existed and was deleted; a missing file logs and
                // returns false.
                return true;
            }
            else
            {
                Debug.Log("!!!ERROR en BorrarArchivoXNombre, el archivo no exite en la ruta: " + Application.persistentDataPath + "/" + archivo);
                return false;
            }

        }
        catch (System.Exception e)
        {
            Debug.Log("!!!ERROR en BorrarArchivoXNombre al intentar borrar el archivo " + Application.persistentDataPath + "/" + archivo + ". El error es :" + e.Message);
            return false;
        }

    }

}
