using UnityEngine;
using System.Collections;

//Esta clase se encarga de administrar el control del uso de videos en fullscreen en el evento de haber un
//touch en el objeto que contenga este script y desplegarlo en fullscreen
public class OpenVideoFSV5 : MonoBehaviour
{
    //---Inicializador
    private void Start()
    {
        //Obtiene el componente del controlador de la Base de datos
        if (GameObject.Find("DBController") != null)
        {
            // Same lookups as OpenVideoFSV4; a missing object leaves the field null and the
            // dependent Update work is skipped.
            controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
        }
        else
        {
            Debug.Log("!!!ERROR no se encontro DBController en OpenVideoFS5");
        }

        //Obtiene el componente del controlador del HUD
        if (GameObject.Find("ContetsManager") != null)
        {
            contents = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
        }
        else
        {
            Debug.Log("!!!ERROR no se encontro ContetsManager en OpenVideoFSV5");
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
            Debug.Log("!!!ERROR no se encontro NewGUI en OpenVideoFSV5");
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
            //Detecta el raycast cuando es policio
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


                // Unlike OpenVideoFSV4, lost tracking does not hide the bar; only a playing video
                // does.
                if (www != null && www.progress < 1 && !contents.playingVideo)
                {
                    // Progress logging is controlled by the static DEBUG flag, which is false, so
                    // these prints are off.
                    if (DEBUG)
                    {
                        print("----Progreso: " + www.progress);
                    }
                    newUI.LoadingVisibilidad(true);
                    newUI.EscaneandoVisibilidad(false);
                    newUI.SetLoading(www.progress);
                }
                else
                {
                    // The bar is hidden once progress reaches 0.98 rather than waiting for exactly
                    // 1, because www is cleared right after completion and the final frame at 1
                    // may never be seen here.
                    if (www != null && www.progress >= 0.98f)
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
    //Bool de que se esta oprimiendo
    public bool botonazo = true;

    //DEBUG LOG BOOL
    private static bool DEBUG = false;

    //--Control de descargas
    private WWW www;

    /// <summary>
    /// Shows the loading bar at zero progress without any download, so the bar can be checked by
    /// itself.
    /// </summary>
    public void Test()
    {
        newUI.LoadingVisibilidad(true);
        newUI.EscaneandoVisibilidad(false);
        newUI.LoadingVisibilidad(true);
        newUI.SetLoading(0.0f);
    }

    //---Función para desplegar el video
    public void VideoObj(string videoName)
    {
        //Para la existencia del archivo en la base de datos
        int existe = -1;
        if (DEBUG)
        {
            print("--Video a mostrar: " + videoName);
        }
        //Obtenemos la ruta del archivo
        rutaArchivo = Application.persistentDataPath + "/" + videoName;

        //Obtenemos el Url de la ruta del bundle
        bundleURL = urlBase + videoName;

        //Controla la existencia del archivo en la base de datos
        existe = controladorDB.ExisteOverlay(videoName);
        if (DEBUG)
        {
            print("version: " + existe);
        }
        if (DEBUG)
        {
            print("---bundleURL :" + bundleURL);
        }
        // This print is not behind DEBUG, so it always logs.
        print("---rutaArchivo :" + rutaArchivo);
        //Si no existe el archivo en la base de datos se procede a insertarlo
        if (existe == -1)
        {
            //Limpiamos la cache del archivo ya que el archivo no existe y se va a sobreescribir
            Caching.CleanCache();
            if (DEBUG)
            {
                print("--Se descargara Video, videoName : " + videoName);
            }
            //Borra el archivo tomando el nombre del archivo
            BorrarArchivoXNombre(videoName);

            // Blocks further taps until DescargaVideo sets ready back to true.
            ready = false;

            //Iniciamos el proceso de descarga en bundle
            StartCoroutine(DescargaVideo(videoName));

        }
        else
        {
            if (DEBUG)
            {
                Debug.Log("--El archivo ya exite y se desplegara");
            }
            //Desplegamos el archivo
            DespliegaVideoFS(videoName);
        }
    }

    //Descarga el video
    public IEnumerator DescargaVideo(string videoName)
    {

        try
        {
            // If the constructor throws, www keeps its previous value and is still read after the
            // yield.
            www = new WWW(bundleURL);
        }
        catch (System.Exception e)
        {
            if (DEBUG)
            {
                Debug.Log("!!!ERROR en DescargaVideo : " + e.Message);
            }
        }

        yield return www;
        if (DEBUG)
        {
            Debug.Log("Is Done: " + www.isDone);
            Debug.Log("Se descargo video de la direccion: " + bundleURL);
        }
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
        // With DEBUG false the success log and the failure log are both suppressed, so a failed
        // write goes unlogged.
        if (System.IO.File.Exists(rutaArchivo) && DEBUG)
        {
            Debug.Log("Se copio el archivo en : " + rutaArchivo);
        }
        else
        {
            if(DEBUG){
            Debug.Log("No se pudo copiar el archivo en la ruta : " + rutaArchivo);
            }
        }

        //Dispose del archivo
        www.Dispose();
        // Clearing www ends the loading-bar branch in Update.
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
            // Playback still proceeds after this log even when the file is missing.
            Debug.Log("!!!!ERROR-----No exite archivo en DespliegaVideoFS. La ruta es :" + Application.persistentDataPath + "/" + videoName);
        }

        //Despliega el video en la ruta : file:///  + path donde esta el video
        if (DEBUG)
        {
            Debug.Log("Se reproducira el video :" + Application.persistentDataPath + "/" + videoName);
        }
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
                if (DEBUG)
                {
                    Debug.Log("-- Se borro el archivo en BorrarArchivoXNombre , la ruta es : " + Application.persistentDataPath + "/" + archivo);
                }
                // Returns true only when a file existed and was deleted.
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
