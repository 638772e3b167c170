/*
 * Drives the main AR screen's interface: texts and logo chosen by the stored language, a double
 * tap to toggle video full screen, flash and camera switching through Vuforia, scene navigation,
 * favorites and a loading bar. Inicializa, run from Start, finds the shared ContetsManager object
 * and the ControlDBV2 controller that the tap, full-screen, favorites and photo methods read. A
 * photo goes through TomaFoto, then UploadPNG writes it to persistentDataPath and loadImageUrl
 * reads it back. GuardaPreview and PostFace then use the file path, texture and screen size left
 * by that capture, so a photo must be taken first. Most user actions log an analytics event
 * through LlamaEvento.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Cloud.Analytics;
using Vuforia;
using System.Collections;
using System.Collections.Generic;
using System.IO; 

public class UIControl : MonoBehaviour {
	/// <summary>
	/// Only ing is ever assigned, in Inicializa; otherwise the field keeps its default value, esp.
	/// </summary>
	enum Idiomas{esp,ing};
	public Transform loading;
	public Transform scroll;
	public Transform logoBase;
	public Sprite logoIng;
	public Social redes;
	public GameObject contentsGO;
	public ControlDBV2 controladorDB;
	private Texture2D previewImg;
	
	public Sprite[] flash; 
	public Transform favPref;
	/// <summary>
	/// Endpoint that PostFace sends the scaled capture to; a non-empty text reply is handed to
	/// redes.ExeFoto.
	/// </summary>
	private string screenShotURL = "http://ar-app.example/redessociales/api_fb.php";
	private Texture2D screenShotImage;
	private bool mFlashEnabled = false;
	private bool camaraFrontal = false;
	/// <summary>
	/// Recorded by UploadPNG at capture time; PostFace halves them, so it relies on an earlier
	/// capture.
	/// </summary>
	int screenWidth,screenHeight;

	///Lista de Favoritos
	List<string> listaFavoritos = new List<string>();
	
	private float porcentajeFloat=0f;
	
	private Transform imgTarget;

	/// <summary>
	/// Spanish defaults, replaced with English texts in Inicializa when the stored language is
	/// English.
	/// </summary>
	string favoritosTxt = "Favoritos";
	string agregadoFavTxt = "Guardado en Favoritos";
	string fotoGuardadaTxt = "Imagen guardada en tu álbum de fotos";
	string fotoNoGuardadaTxt = "Imagen no guardada"; 
	string menuTxt = "Menú";

	public Sprite videoSprite;

	//PERSISTENCIA DE IMAGEN
	WWW www;
	/// <summary>
	/// Reset by TomaFoto and set by UploadPNG once the written file is found on disk.
	/// </summary>
	bool fileSaved = false;
	/// <summary>
	/// Full path of the latest capture under persistentDataPath, read by BorraPreview and
	/// GuardaPreview.
	/// </summary>
	private string screenShotFile;
	Texture2D t_dynamic_tx ;
	/// <summary>
	/// Bare file name of the capture, appended to the public storage root in GuardaPreview.
	/// </summary>
	private string nameFile;
	byte[] bytes;

	/// <summary>
	/// Flips with each favorite button created, so every other button is tinted white;
	/// LimpiaBotones does not reset it.
	/// </summary>
	private bool favoritoBlanco = false;
	
	//MENU
	Vector3 menuIniPos;
	Vector2 favIniPos;
	
	//Idioma
	private Idiomas idioma;

	///DEBUG
	private bool DEBUG = true;
	
	//DOBLE TOQUE

	Vector2 fpVector = new Vector2();
	Vector2 lpVector = new Vector2();
	/// <summary>
	/// Time.time of the first tap; a second tap counts only within 0.4 s of it.
	/// </summary>
	float timeTouch = 0.0f;
	/// <summary>
	/// True between a first tap and either a successful toggle or the 0.4 s timeout in Update.
	/// </summary>
	bool touched = false;
	bool tocado = false;

	// Use this for initialization
	void Awake () {
	}
	
	void Start(){
		Inicializa();
	}
	
	
	
	void Inicializa(){
		if(Debug.isDebugBuild){
			DEBUG = true;
		}
		
		// A missing "idioma" key counts as English here, because "English" is the default passed
		// to GetString.
		if(PlayerPrefs.GetString("idioma","English")=="English"){
			idioma = Idiomas.ing;
			favoritosTxt = "Favorites";
			agregadoFavTxt = "Saved in favorites";
			fotoGuardadaTxt = " Image saved in your photo album";
			fotoNoGuardadaTxt	= "The image wasn't saved";
			menuTxt	= "Menu";
			logoBase.GetComponent<Image>().sprite = logoIng;
		}
		// Social initialisation is only requested when a Social component is assigned.
		if(redes != null){
			redes.CallFBInit();
		}
		
		screenShotImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		// A contentsGO assigned in the inspector is kept; otherwise the scene object named
		// ContetsManager is looked up.
		if(contentsGO == null && GameObject.Find("ContetsManager") != null){
			contentsGO = GameObject.Find("ContetsManager").gameObject;
		}else if(GameObject.Find("ContetsManager") == null){
			Debug.Log("-- No se encontro ContetsManager en UIControl/Inicializa");
		}

		if (controladorDB == null && GameObject.Find("DBController") != null) {
			controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
		}
		// CargaFavoritos needs controladorDB, assigned in the inspector or by the lookup above.
		CargaFavoritos();
	}

	// Update is called once per frame
	void Update () {
		//DOBLE TOQUE
		if(Input.GetButtonDown("Fire1")){
			// Example: taps at 10.0 s and 10.3 s toggle full screen; a tap at 10.5 s starts a new
			// pair instead, since the else branch clears touched once more than 0.4 s have passed.
			if(!touched){  //PRIMER TOQUE
				touched = true;
				timeTouch =Time.time;
			}else{ //Segundo TOQUE
				if(contentsGO != null){
					int aumenIndex=0;
					aumenIndex = contentsGO.GetComponent<ActionsControler>().aumentadoActual;
					// The toggle runs only while tracking is active and the current index fits the
					// list, e.g. index 2 needs a Count of at least 3.
					if(contentsGO.GetComponent<ActionsControler>() != null &&
					   contentsGO.GetComponent<ActionsControler>().aumentados != null && 
					   contentsGO.GetComponent<ActionsControler>().aumentados.Count-1 >= aumenIndex &&
					   !contentsGO.GetComponent<ContetsManager>().trackLost){
						// Only video assets react to the double tap; other asset types leave
						// touched set until the timeout.
						if(contentsGO.GetComponent<ActionsControler>().aumentados[aumenIndex].tipoAsset == "Video"){
							if(DEBUG){ Debug.Log("--Video en pantalla Completa"); }
							imgTarget = contentsGO.GetComponent<ContetsManager>().imageTg;
							if(imgTarget != null && imgTarget.Find("Video") != null){
								if(DEBUG){Debug.Log("Si hay ImgTarget :"+ imgTarget.Find("Video"));}
								imgTarget.Find("Video").GetComponent<MovieControl>().CombioFullS();
								// Only a successful toggle clears touched here; every other path
								// waits for the 0.4 s timeout.
								touched = false;
							}else{ if(DEBUG)Debug.Log("--No se encontro VideoGO en GUIControl");  }
						}
					}else if(!contentsGO.GetComponent<ContetsManager>().trackLost){
						// Diagnostic dump of each part of the condition that failed above.
						Debug.Log("!!!!!ERROR falta algo contetsM en Update UIControl");
						Debug.Log("1.- "+contentsGO.GetComponent<ActionsControler>());
						Debug.Log("2.- "+contentsGO.GetComponent<ActionsControler>().aumentados);
						Debug.Log("3.-'"+contentsGO.GetComponent<ActionsControler>().aumentados.Count);
						Debug.Log("4.- "+contentsGO.GetComponent<ContetsManager>().trackLost);

					}
				}else{
					Debug.Log("!!!!!!ERROR no hay contetsM en Update NewGUI");
				}
			}
		}else{
			if(touched && (Time.time - timeTouch) > 0.4f){
				touched = false;
			}
		}

		//ATRAS
		if (Input.GetKeyDown(KeyCode.Escape)) { Application.Quit(); }
	}
	public void Favoritos(){
	}
	
	//FLASH
	public void Flash(){
		try{
			// mFlashEnabled holds the torch state last requested; each call inverts it.
			mFlashEnabled = !mFlashEnabled;
			CameraDevice.Instance.SetFlashTorchMode(mFlashEnabled);
			LlamaEvento("FM_Flash");
		}catch(System.Exception ex){
			Debug.Log("Error al encender el flash : "+ex.Message.ToString());
		}
	}

	//cambiar camara
	public void CambiarCamara(){
		try{
			// The camera and both trackers are stopped before the camera is re-initialised, then
			// restarted in reverse order.
			CameraDevice.Instance.Stop();
			CameraDevice.Instance.Deinit();
			
			// Stop and deinitialize the trackers
			ObjectTracker objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
			objTracker.Stop();
			MarkerTracker markerTracker = TrackerManager.Instance.GetTracker<MarkerTracker>();
			markerTracker.Stop();
			
			// camaraFrontal holds the current direction, so the opposite one is initialised; the
			// flag flips only after everything has restarted.
			if(camaraFrontal){
				CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
			}else{
				CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
			}
			CameraDevice.Instance.Start();
			
			// Restart the object tracker
			objTracker.Start();
			markerTracker.Start();
			camaraFrontal = !camaraFrontal;
			LlamaEvento("CambiaCamara");
		}catch(System.Exception ex){
			Debug.Log("ERRROR al cambiar la camara "+ex.Message);
			// A step failed (a tracker not available): the camera and the object tracker run again
			// in the old direction.
			CameraDevice.Instance.Init(camaraFrontal ? CameraDevice.CameraDirection.CAMERA_FRONT : CameraDevice.CameraDirection.CAMERA_BACK);
			CameraDevice.Instance.Start();
			ObjectTracker objTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
			if(objTracker != null){ objTracker.Start(); }
		}
		
	}
	
	//CARGA TUTORIAL
	public void Tutorial(){
		try{
			this.LlamaEvento("FM_Tutorial");
			// Same language rule as Inicializa: English unless another language is stored.
			if(PlayerPrefs.GetString("idioma","English")=="English"){
				Application.LoadLevel("IntroTutoIng");
			}else{
				Application.LoadLevel("IntroTuto");
			}
		}catch(System.Exception ex){
			Debug.Log("!!ERROR AL QUERER CARGAR TUTORIAL "+ex.Message);
		}
	}
	
	//TOP
	public void Top5(){
		// Each navigation action logs its analytics event before the scene change.
		LlamaEvento("FM_Top5");
		Application.LoadLevel("EscenaTop");
	}
	
	//PUBLICACIONES
	public void Publicaciones(){
		LlamaEvento("FM_Publicaciones");
		Application.LoadLevel("EscenaPublicaciones");
	}
	
	//SHARE APP
	public void Compartir(){
		LlamaEvento("FM_Compartir");
		// Shares the app through redes.Exe with the URL of the app logo image.
		redes.Exe("http://ar-app.example/image/app_logo.png");
	}
	
	//VALORA APP
	public void ValoraApp(){
		LlamaEvento("FM_ValoraApp");
		Application.OpenURL("market://details?id=APP_PACKAGE_ID");
	}
	
	//SCREEN
	public void FullScreen(){
		LlamaEvento("FM_FullScreen");
		if(contentsGO != null){
			// Same checks as the double tap, plus a non-null current entry; unlike the double tap,
			// a non-video asset opens ModeloViewer.
			if(!contentsGO.GetComponent<ContetsManager>().trackLost &&
			contentsGO.GetComponent<ActionsControler>().aumentados !=null &&
			contentsGO.GetComponent<ActionsControler>().aumentados.Count-1 >= contentsGO.GetComponent<ActionsControler>().aumentadoActual &&
			contentsGO.GetComponent<ActionsControler>().aumentados[contentsGO.GetComponent<ActionsControler>().aumentadoActual] != null){
				int aumenIndex=0;
				aumenIndex = contentsGO.GetComponent<ActionsControler>().aumentadoActual;
				if(contentsGO.GetComponent<ActionsControler>().aumentados[aumenIndex].tipoAsset == "Video"){
					imgTarget = contentsGO.GetComponent<ContetsManager>().imageTg;
					if(imgTarget != null && imgTarget.Find("Video") != null){
						if(DEBUG)Debug.Log("Si hay ImgTarget :"+ imgTarget.Find("Video"));
						imgTarget.Find("Video").GetComponent<MovieControl>().CombioFullS();
					}else{ Debug.Log("--No se encontro VideoGO en UIControl");  }
				}else{
					ModeloViewer(contentsGO.GetComponent<ActionsControler>().aumentados[aumenIndex].nombreObj);
				}
			}
		}
	}
	
	//ESCANEO VISIBILIDAD
	public void EscaneandoVisibilidad(bool visibilidad){
		// The scanning indicator is the "Escaneando" child of this object.
		Transform escaneando = transform.Find("Escaneando");
		// Nothing happens when the "Escaneando" child is absent.
		if(escaneando != null){
			escaneando.gameObject.SetActive(visibilidad);
		}
	}
	
	//AGREGA FAVORITOS
	public void AgregarFavoritos(){
		// Adds only while tracking is active; the event name carries the first object reported by
		// GetObjeto(0).
		if(controladorDB != null && !contentsGO.GetComponent<ContetsManager>().trackLost){
				LlamaEvento("FM_Favorito - "+contentsGO.GetComponent<ContetsManager>().GetObjeto(0));
			int retorno = controladorDB.SetToFavorito();
			// A return of 1 from SetToFavorito counts as success; the list is then rebuilt by
			// destroying the buttons and reloading the favorites from the database.
			if(retorno == 1){
				EtceteraAndroid.showToast(agregadoFavTxt, true);
				LimpiaBotones();
				listaFavoritos = new List<string>();
				listaFavoritos = controladorDB.ListaFavoritos();
				CargaFavoritos();
			}
		}
	}
	
	public void Correo(){
		LlamaEvento("FM_Correo");
		Application.OpenURL("mailto:contacto@ar-app.example?subject=Comentario");
	}
	public void Web(){
		LlamaEvento("FM_Web");
		Application.OpenURL("http://ar-app.example");
	}
	
	/*Funciones para la persistencia de las imagenes y compartirla en fb;
	 * funciona de la siguiente manera
	 * -se capta la imagen en pantalla y se guarda en persistentDataPath (UploadPNG)
	 * -esa misma imagen se copia al almacenamiento externo publico (GuardaPreview)
	 * 
	 * para compartir en redes se utiliza una api_fb la cual tiene el metodo para publicar
	 * en el face la imagen
	 *se elimina la imagen de persistentDataPath
	 */
	public void BorraPreview(){
		// Deletes the latest capture from persistentDataPath when it exists.
		if(System.IO.File.Exists (screenShotFile)){
			System.IO.File.Delete (screenShotFile);
		}
	}
	
	public void TomaFoto(){
		LlamaEvento("FM_Foto");
		fileSaved = false;
		previewImg = null;
		// A 0×0 texture is created here; UploadPNG resizes it to the screen size after the frame
		// has rendered.
		screenShotImage = new Texture2D(0, 0, TextureFormat.RGB24, false);
		StartCoroutine(UploadPNG());
	}
	
	
	//Se guarda la imagen en persistent data
	public IEnumerator UploadPNG() {
		// We should only read the screen buffer after rendering is complete
		yield return new WaitForEndOfFrame();
		
		// Resize the texture to the size of the screen
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		screenShotImage.Resize(screenWidth,screenHeight);
		// ReadPixels copies the rendered screen into the texture and Apply uploads the result.
		screenShotImage.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
		screenShotImage.Apply();
		
		// Encode texture into PNG
		screenShotFile = Application.persistentDataPath + "/SavedScreen"+System.DateTime.Now.ToString("HH-mm-ss") + ".png";
		nameFile = "SavedScreen"+System.DateTime.Now.ToString("HH-mm-ss") + ".png";
		if(File.Exists (screenShotFile) && DEBUG){
			Debug.Log("UploadPNG, existe archivo");	
		}else if(DEBUG){
			Debug.Log("UploadPNG, no existe archivo");
		}

		byte[] bytes = screenShotImage.EncodeToPNG();
		if(DEBUG){Debug.Log("Ruta : "+ screenShotFile);}
		if(File.Exists (screenShotFile)){
			File.Delete (screenShotFile);
		}
		File.WriteAllBytes(screenShotFile,bytes);
		
		// Once the file is found, fileSaved ends the loop and loadImageUrl reads it back as a
		// texture.
		while(!fileSaved){
			if(File.Exists(screenShotFile)){
				fileSaved = true;
				StartCoroutine(loadImageUrl(screenShotFile));
				yield return null;
			}
		}
	}
	
	//Se crea una textura externa para mostrar lo que se guardo
	private IEnumerator loadImageUrl(string path) {
		www = new WWW ("file://" +path);
		yield return www;
		if(DEBUG){
			Debug.Log("Done : "+www.isDone);
		}
		// Destroys the previous preview texture so only one is kept.
		if(t_dynamic_tx != null){ Destroy(t_dynamic_tx); }
		t_dynamic_tx = new Texture2D(Screen.width, Screen.height);
		// LoadImageIntoTexture resizes the texture to the image's own size.
		www.LoadImageIntoTexture(t_dynamic_tx);
		if(DEBUG){
			Debug.Log("path: file://" + path);
		}
		
		if (www.error != null) {
			Debug.LogError("WWW Error: " + www.error);
		}
		www.Dispose(); 
		www = null;
	}
	
	
	///Se guarda la imagen en el almacenamiento externo publico
	public void GuardaPreview(){
		
		// Needs a capture from UploadPNG; without the file, only the failure toast is shown.
		if(!File.Exists (screenShotFile)){
			Debug.Log(" No Existe archivo en : "+screenShotFile);
			EtceteraAndroid.showToast(fotoNoGuardadaTxt, true);
			return;
		}
		
		// An Android Java plugin supplies the public external storage root; nameFile is appended
		// directly, so the returned root must end with a separator.
		AndroidJavaClass _ajc = new AndroidJavaClass("dalsaria.com.pathpluginid.PathID");
		string pathRoot = _ajc.CallStatic<string> ("getPathPublicExternal");
		Debug.Log("Path Android Native:"+pathRoot);
		string fileDestiny =  pathRoot + nameFile;
		// Overwrites a file of the same name at the destination.
		File.Copy(screenShotFile,fileDestiny,true);		
		if(File.Exists(fileDestiny)){
			EtceteraAndroid.showToast(fotoGuardadaTxt, true);
			// The media scan makes the copy visible in the device gallery.
			refreshGallery(fileDestiny);
		}else{
			EtceteraAndroid.showToast(fotoNoGuardadaTxt, true);
		}
		// With tracking lost, the scanning indicator is shown again after saving.
		if(contentsGO != null){
			if(contentsGO.GetComponent<ContetsManager>().trackLost){
				EscaneandoVisibilidad(true);
			}
		}
	}
	
	/* Se hace la publicacion de la imagen en el face*/
	public void PublicaFace(){
		LlamaEvento("FM_Face");
		StartCoroutine (PostFace());
	}

	/*si la imagen es muy grande no la manda; se reduce con TextureScale.Bilinear*/
	public IEnumerator PostFace(){
		// Scales the capture to half the recorded size, e.g. 1080×1920 becomes 540×960, so the
		// upload is smaller.
		TextureScale.Bilinear(screenShotImage,screenWidth/2,screenHeight/2);
		bytes = screenShotImage.EncodeToPNG();
		WWWForm form = new WWWForm();
		form.AddField("frameCount", Time.frameCount.ToString());
		form.AddField("Token","YOUR_API_TOKEN");
		// The PNG is sent as the "Captura" field with a time-based file name.
		form.AddBinaryData("Captura", bytes, "screenShot"+System.DateTime.Now.ToString("HH-mm-ss") + ".png", "image/png");
		WWW w = new WWW(screenShotURL, form);
		yield return w;
		if (!string.IsNullOrEmpty(w.error)) {
			print("-----ERROR!!!!!!"+w.error);
		}else if(w.text != null && w.text.Trim() != string.Empty){
			if(DEBUG){print("Finished Uploading Screenshot");}
			if(DEBUG){print("text "+w.text);}
			redes.ExeFoto(w.text,w.text);
		}
		w.Dispose();
		if(contentsGO != null){
			if(contentsGO.GetComponent<ContetsManager>().trackLost){
				EscaneandoVisibilidad(true);
			}
		}
	}
	
	public void SetLoading(float porcent){
		if(DEBUG){Debug.Log("loading "+loading.gameObject.activeSelf);}
		loading.gameObject.SetActive(true);
		// porcent is a fraction from 0 to 1: 0.456 shows "45.6%" and fills the bar to 0.456.
		loading.Find("Base").Find("Porcentaje").GetComponent<Text>().text = (porcent*100).ToString("F1")+"%";
		loading.Find("Completo").GetComponent<Image>().fillAmount = porcent;
	}

	public void LoadingVisibilidad(bool vis){
		loading.gameObject.SetActive(vis);
	}

	private void CargaFavoritos(){
		// Replaces the list with the favorites stored in the database; the buttons are added to
		// the scroll's existing children.
		listaFavoritos = controladorDB.ListaFavoritos();
		if(DEBUG){
			Debug.Log("listaFavoritos: "+listaFavoritos.Count);
		}
		for (int i = 0 ; i < listaFavoritos.Count ; i++) {
			int tipo = -1;
			// Single quotes are doubled so the name fits inside the SQL string literal; a null
			// entry becomes an empty string.
			string overlay = listaFavoritos[i] == null ? "" : listaFavoritos[i].Replace("'", "''");
			// Looks up the overlay type ID, which AgregaFavorito uses to choose the icon.
			tipo = controladorDB.SelectInt("SELECT ID_Tipo_Overlay FROM Overlays WHERE Overlay = '"+overlay+"'" , "ID_Tipo_Overlay");
			AgregaFavorito(listaFavoritos[i],tipo);
		}
	}
	
	private void AgregaFavorito(string nombre, int tipo){
		Transform favGO = Instantiate(favPref) as Transform;
		// SetParent with false keeps the prefab's local layout inside the scroll.
		favGO.SetParent(scroll, false);
		if(tipo == 2){//tipo 2 es video
			favGO.Find ("3D").GetComponent<Image>().sprite = videoSprite;
		}
		if(favoritoBlanco){
			favGO.GetComponent<Image>().color = Color.white;
		}
		favoritoBlanco = !favoritoBlanco;
		favGO.GetComponent<BotonFavorito>().fileName = nombre;
		// Example: "Android_My_Video.mp4" loses "Android", has its underscores turned to spaces,
		// loses ".mp4" and is trimmed to "My Video".
		favGO.Find ("Text").GetComponent<Text>().text = nombre.Replace("Android","").Replace ("_"," ").Replace ("iPhone","").Replace(".mp4","").Replace(".m4v","").Replace(".unity3d","").Trim();
	}
	
	private void LimpiaBotones(){
		foreach(Transform fav in scroll){
			// Destroy takes effect at the end of the frame, so the loop still visits every child.
			Destroy(fav.gameObject);
		}
	}
	
	/*metodo para mostrar el modelo en una escena y solo en esta visualizarlo y despues mostrar un aumentado;*/
	private void ModeloViewer(string modeloName){
		// The model name reaches the ModeloView scene through the PlayerPrefs key "Aumendato".
		PlayerPrefs.SetString ("Aumendato",modeloName);
		Application.LoadLevel("ModeloView");
	}
	
	public void Stickers(){
		LlamaEvento("FM_Stickers");
		Application.LoadLevel("StickersRA");
	}
	
	public void LlamaEvento(string nomEvent){
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		// Event data holds the event name as a true flag plus the device's unique identifier.
		eventData.Add(nomEvent,true);
		eventData.Add("userID",SystemInfo.deviceUniqueIdentifier);
		UnityAnalytics.CustomEvent(nomEvent,eventData);
	}
	
	private void refreshGallery(string fileDestiny){
		// Gets the application context from UnityPlayer.currentActivity and asks
		// MediaScannerConnection to scan the one file, with no MIME types and no callback.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				using (AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
				{
					using (AndroidJavaClass scannerClass = new AndroidJavaClass("android.media.MediaScannerConnection")){
						using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment")){
							using (AndroidJavaObject root = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
							{
								scannerClass.CallStatic("scanFile", context, new string[] { fileDestiny }, null, null);
							}
						}
					}
				}
			}
		}
	}
}
