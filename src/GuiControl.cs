/*
 * Draws the AR screen's IMGUI overlay and handles its buttons: flash toggle, screenshot capture
 * and upload, favorites list and deletion, an info activity, and switching between the Main1 AR
 * scene and the EasyCodeScanner QR scene. A scene switch slides a full-screen texture
 * (cambiaActual) with Mathf.Lerp; subeBaja chooses the direction and the scene to load, and the
 * NivelAnterior player preference tells Start whether the app is arriving from another scene.
 * botonesON gates the bottom buttons and is set through ActivaBotones. Update treats a double tap
 * as a request to put the current video augmentation in full screen, and Escape quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;


public class GuiControl : MonoBehaviour {

	#region Variables

	// Texturas
	private Texture2D[] loadingGUI = new Texture2D[50];

	/* Universales*/
	private float anchoScreen;
	private float altoScreen;
	private float anchoImg;
	private float altoImg;
	private Vector2 touchPosition;

	/* Redes Sociales*/
	public Social redes;
	/// <summary>
	/// One enable flag per bottom button: 0 toggles between capture and favorites deletion, 1 is
	/// the camera switch, 2 the favorites list, 3 info, 4 capture.
	/// </summary>
	private bool[] botonesON = new bool[6]{true,true,true,true,true,true};
	private float timeTouch;
	private bool touched;

	private string screenShotURL = "http://uploads.example/redessociales/api_fb.php";

	/* Botones */
	public Texture2D estrella;
	public Texture2D baseBlanca; // Botones de la paarte inferior
	public Texture2D baseIzq;
	public Texture2D baseDer;
	public Texture2D baseIzq2;
	public Texture2D baseDer2;
	public Texture2D marcoIzqI;
	public Texture2D marcoDerI;
	public Texture2D camara; // Para tomar foto
	public Texture2D savePrev; // Para guardar foto en preview
	public Texture2D equis; // Para borrar preview
	public Texture2D fondoFavoritos; // Para desplegar favoritos
	public Texture2D borraFavoritos; // Para borrar favoritos
	public Texture2D borraCapturas; // Para borrar las capturas
	public Texture2D fullScreenView;
	public Texture2D cambiaQR; // Para saber cuando cambiar a cámara de QR 
	public Texture2D cambiaRA; // Para saber cuando cambiar a cámara de RA
	private Texture2D cambiaActual;

	// Botones
	public Transform preview;

	/* Captura de pantalla*/
	private int screenWidth;
	private int screenHeight;
	private Texture2D screenShotImage;
	private string screenShotFile;
	private bool fileSaved;
	private byte[] bytes;

	/* Control GUI*/
	private bool camaraOn = true;
	private bool _progressVisible;
	private GUIStyle miEstilo = new GUIStyle();
	private bool previewON;
	private bool favoritosON;
	private Texture2D t_dynamic_tx;
	private WWW www;
	private float lerpTime;
	private float camCanOffset;
	public int subeBaja; // variable control para quedarse en posicion CAm o preview
	private float tiempoEspera;
	private bool mFlashEnabled;
	private GUIStyle fontStyle;
	private GUIStyle fontStyle2;

	/* Favoritos */
	private ControlDBV2 controladorDB;
	private List<string> favoritos = new List<string>();

	/* Aumentado */
	private GameObject contentsGO;
	private Transform imgTarget;

	#endregion


	// Use this for initialization

	void Start () {

		if(GameObject.Find("ContetsManager") != null){
			contentsGO = GameObject.Find("ContetsManager").gameObject;
		}else{
			Debug.Log ("-- No se encontro ContetsManager en GUICOntrol/Start");
		}

		redes.CallFBInit();

		if( GameObject.Find("DBController") != null){

			controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
			// Favorites are loaded only when a DBController object exists; otherwise controladorDB
			// stays null.
			favoritos = controladorDB.ListaFavoritos();

		}


		anchoScreen = Screen.width;
		altoScreen = Screen.height;

		// Both sides are an eighth of the screen width, so icons stay square; on a 1080-wide
		// screen each is 135 px.
		anchoImg = anchoScreen/8;
		altoImg = anchoScreen/8;

		// An offset equal to the screen height places the switch texture just below the visible
		// screen.
		camCanOffset = Screen.height;

		// Starts empty and is resized to the screen on every capture in UploadPNG.
		screenShotImage = new Texture2D( 0, 0, TextureFormat.RGB24, false );

		EtceteraAndroid.initTTS();

		cambiaActual = cambiaQR;
		lerpTime = 0.0f;
		tiempoEspera = 0;

		Debug.Log("-----Nivel playerPref : " + PlayerPrefs.GetString("NivelAnterior", "nulo"));

		// Arriving in the QR scene starts state 5, which keeps the switch texture over the screen
		// for ten seconds. Only button 1 stays enabled, and camaraOn is cleared.
		if( Application.loadedLevelName == "EasyCodeScanner"){
			subeBaja = 5;
			Debug.Log ("nivel :EasyCodeScanner");
			ActivaBotones(1);
			camaraOn = false;

		}

		// "nulo" is the default and is also what OnApplicationQuit stores, so it marks a fresh
		// start. The RA texture then slides down through state 4 and all buttons are enabled.
		if( PlayerPrefs.GetString("NivelAnterior","nulo" ) == "nulo" ){

			Debug.Log ("Regresa RA");
			cambiaActual = cambiaRA;
			subeBaja = 4;
			ActivaBotones(-1);

		}

		for(int i = 0; i < 50; ++i){

			// The "00" format produces names from load_00 to load_49.
			loadingGUI[i] = Resources.Load("/loadingGUI/load_"+i.ToString("00")) as Texture2D;

		}


	}

	// Desplegar los botones de la version móvil del AR

	void OnGUI () {

		// The styles are rebuilt on every call because they copy from GUI.skin, which is read here
		// inside OnGUI.
		miEstilo.normal.background = null;

		fontStyle = new GUIStyle(GUI.skin.button);
		fontStyle.normal.background = null;
		fontStyle.fontSize = 50;
		fontStyle.normal.textColor = new Color(225f/255f,225f/255f,225f/255f,1);

		fontStyle2 = new GUIStyle(GUI.skin.label);
		fontStyle2.normal.background = null;
		fontStyle2.fontSize = 20;
		fontStyle2.normal.textColor = new Color(225f/255f,225f/255f,225f/255f,1);

		GUI.DrawTexture( new Rect( anchoImg*0.25f, altoScreen - anchoImg*2.25f, anchoImg, altoImg ), marcoIzqI );
		GUI.DrawTexture( new Rect( anchoScreen - anchoImg*1.25f, altoScreen - anchoImg*2.25f, anchoImg, altoImg ), marcoDerI );

		GUI.DrawTexture( new Rect( anchoScreen/2 - anchoImg*4, altoScreen - anchoImg, anchoImg*8, altoImg ), baseBlanca );

		// The star button at top right toggles the Vuforia torch. If the device call throws, the
		// exception is logged and mFlashEnabled keeps its old value.
		if(GUI.Button (new Rect(anchoScreen - anchoImg*1.25f, anchoImg*0.25f, anchoImg, altoImg), estrella, miEstilo)){

			try{
				
				if(!mFlashEnabled){
					Vuforia.CameraDevice.Instance.SetFlashTorchMode(true);
					mFlashEnabled = true;
				}
				else{
					
					Vuforia.CameraDevice.Instance.SetFlashTorchMode(false);
					mFlashEnabled = false;
				}
				
			}
			
			catch(System.Exception e){
				Debug.Log("Error al encender el flash : " + e.Message.ToString());
			}

		}

		// These buttons form one else-if chain: when a button returns true, the buttons after it
		// are not drawn or handled for that GUI event.
		if(GUI.Button (new Rect(anchoImg*0.25f, anchoImg*0.25f, anchoImg, altoImg), fullScreenView, miEstilo)){// Desde Vuforia tuvieron que asignar el evento OnPress, aqui no se dispara con ese evento

		}

		else if( camaraOn && GUI.Button (new Rect( anchoScreen/2 - anchoImg*0.5f, altoScreen - anchoImg*1.95f, anchoImg, altoImg), camara, miEstilo)){ // Captura la pantalla y la sube
			// Capture runs only while index 4 is enabled.
			if(botonesON[4]){
				Debug.Log("Captura");
				StartCoroutine(UploadPNG());

			}


		}
		else if(GUI.Button (new Rect( 0, altoScreen - anchoImg, anchoImg, altoImg), baseIzq, miEstilo)){ // Boton que alterna entre la camara y el borrado de favoritos
			if(botonesON[0]){
				camaraOn = !camaraOn;
			}


		}
		else if(!camaraOn && GUI.Button (new Rect( anchoScreen/2 - altoImg*2, altoScreen - anchoImg*1.5f, anchoImg*4, altoImg*4), borraFavoritos, miEstilo)){ // Boton que borra los favoritos
			
			if (controladorDB.BorraFavorito ()) {
				EtceteraAndroid.showToast ("Todos los favoritos fueron eliminados", true);
			}


			camaraOn = true;
		}
		else if(GUI.Button (new Rect( anchoImg, altoScreen - anchoImg, anchoImg, altoImg), baseIzq2, miEstilo)){ // Boton que cambia a Camara de Código QR
			
			Debug.Log("QR Camera");
			if(botonesON[1]){
				
				Debug.Log("Activo");
				// Resetting lerpTime restarts the slide. From Main1, state 1 slides the QR texture
				// up and then loads EasyCodeScanner; from EasyCodeScanner, state 3 slides the RA
				// texture up and then loads Main1. In any other scene only lerpTime changes.
				lerpTime = 0.0f;
				
				if( Application.loadedLevelName == "Main1"){
					
					cambiaActual = cambiaQR;
					subeBaja = 1;
					
				}else if(Application.loadedLevelName == "EasyCodeScanner"){
					
					cambiaActual = cambiaRA;
					subeBaja = 3;
					
				}
				
			}
			

		}

		else if(GUI.Button (new Rect(anchoScreen - anchoImg, altoScreen - anchoImg, anchoImg, altoImg), baseDer, miEstilo)){ // Boton de información
			if(botonesON[3]){
				
				Debug.Log("Info");
				
				// Gets the current Unity Android activity and passes it to a static launchActivity
				// method of a Java class.
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				
				AndroidJavaClass synthDemo = new AndroidJavaClass("com.example.actividad.MyActivity");
				synthDemo.CallStatic("launchActivity",jo);
				
				Debug.Log("launchActivity");
				
			}
			
		}
		else if(previewON && GUI.Button (new Rect(anchoScreen - anchoImg*2, altoScreen - altoImg*2.25f, anchoImg*2, altoImg*2), savePrev, miEstilo)){

			// Copies the file written by UploadPNG into the device gallery. The preview then
			// closes and all buttons are enabled again.
			if(EtceteraAndroid.saveImageToGallery(screenShotFile, "SavedScreen")){
				EtceteraAndroid.showToast("Imagen guardada en tu álbum de fotos", true);
			}else{
				EtceteraAndroid.showToast("Imagen no guardada", true);
			}


			previewON = false;
			preview.renderer.enabled = false;
			ActivaBotones(-1);

		}
		else if(previewON && GUI.Button (new Rect(anchoScreen - anchoImg*2, altoScreen - altoImg*3.5f, anchoImg*2, altoImg*2), equis, miEstilo)){

			previewON = false;
			preview.renderer.enabled = false;
			ActivaBotones(-1);

		}

		else if(GUI.Button (new Rect( anchoScreen - anchoImg*2, altoScreen - anchoImg, anchoImg, altoImg), baseDer2, miEstilo)){

			if(botonesON[2]){

				// The list is read again from the database on every toggle. Opening it enables
				// only index 2, so the other bottom buttons ignore presses; closing it enables
				// them all.
				favoritosON = !favoritosON;
				favoritos = controladorDB.ListaFavoritos();
				Debug.Log("N. Favoritos : " + favoritos.Count);
				
				if(favoritosON){
					
					ActivaBotones(2);
					
				}else{
					
					ActivaBotones(-1);
				}

			}

		}
		else if(favoritosON){

			// Reached only when no earlier button in the chain fired. Rows start three icon
			// heights down and step one icon height each, so the row for index 2 sits at
			// altoImg*5.
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height - altoImg*0.9f ), fondoFavoritos );

			for(int i = 0; i < favoritos.Count; i++){

				if(GUI.Button (new Rect(anchoImg*0.5f, altoImg*3 + i*altoImg, Screen.width - anchoImg, altoImg), favoritos[i], fontStyle )){ // Boton que despliega el favorito

					DespliegaFavorito(favoritos[i]);

				}

			}

		}

		if( Application.loadedLevelName == "EasyCodeScanner"){

			GUI.Label(new Rect( anchoScreen/2 - altoImg*2, altoScreen - anchoImg*2.5f, anchoImg*4, altoImg*4), "Para salir presione el botón de cambio de cámara", fontStyle2 );

		}

		// lerpVar is the texture's vertical offset: the screen height means hidden below, and 0
		// means covering the screen. Mathf.Lerp clamps t to the range 0 to 1, so a slide finishes
		// once lerpTime reaches 1. On a 1920-high screen with lerpTime at 0.25, state 1 gives
		// 1440. lerpTime grows on every OnGUI event, which can happen more than once per frame.
		float lerpVar = camCanOffset;
		lerpTime += Time.deltaTime;

		if(subeBaja == 1 || subeBaja == 3){
			if(lerpTime < camCanOffset){
				lerpVar = Mathf.Lerp( camCanOffset, 0, lerpTime );
			}
		}else if(subeBaja == 2 || subeBaja == 4){
			if(lerpTime < camCanOffset){
				lerpVar = Mathf.Lerp( 0, camCanOffset, lerpTime );
			}
		}
		else if(subeBaja == 5){
			
			// State 5 holds the texture over the screen until ten seconds of deltaTime have
			// accumulated, then switches to state 2 so the texture slides away.
			lerpVar = 0;
			tiempoEspera += Time.deltaTime;
			if(tiempoEspera >= 10){
				tiempoEspera = 0;
				lerpTime = 0.0f;
				subeBaja = 2;
			}
		}


		GUI.DrawTexture (new Rect (0, lerpVar, Screen.width, Screen.height), cambiaActual);

		if(lerpVar <= 0 ){
			
			
			if(subeBaja == 1 || subeBaja == 3){

					GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), cambiaActual);
					// A stored scene name, rather than "nulo", makes the next scene's Start skip
					// the fresh-start slide.
					PlayerPrefs.SetString("NivelAnterior", Application.loadedLevelName );

					if(subeBaja == 1){
						Application.LoadLevel("EasyCodeScanner");
					}else if(subeBaja == 3){
						Application.LoadLevel("Main1");
					}


			}
			
		}else if(lerpVar >= Screen.height){
			
			// Once the texture is fully below the screen, state 0 leaves it there.
			if(subeBaja == 2 || subeBaja == 4){
				subeBaja = 0;
				Debug.Log("Pantalla Abajo");
			}
			
		}


	}

	void Update(){

		// The first Fire1 press opens a 0.4-second window. A second press within that window
		// checks the current augmentation, and if it is a Video and tracking is not lost, it
		// toggles that video's full-screen mode.
		if( Input.GetButtonDown("Fire1")  ){

			if(!touched) {
				touched = true;
				timeTouch = Time.time;

			}else{

				if(contentsGO != null){
					
					int aumActual = 0;
					
					aumActual = contentsGO.GetComponent<ActionsControler>().aumentadoActual;
					
					Debug.Log("aumActual : " + aumActual);
					
					// The current index must fall inside the aumentados list and the target must
					// still be tracked.
					if( contentsGO.GetComponent<ActionsControler>() != null &&  contentsGO.GetComponent<ActionsControler>().aumentados != null && contentsGO.GetComponent<ActionsControler>().aumentados.Count-1 >= aumActual && !contentsGO.GetComponent<ContetsManager>().trackLost){

						Debug.Log("contentsGO.GetComponent<ActionsControler>().aumentados.Count : " + contentsGO.GetComponent<ActionsControler>().aumentados.Count );

					if(contentsGO.GetComponent<ActionsControler>().aumentados[aumActual].tipoAsset == "Video"){
						
						Debug.Log("--Video en pantalla Completa");

						imgTarget = contentsGO.GetComponent<ContetsManager>().imageTg;
						
						if(imgTarget != null && imgTarget.Find("Video") != null){
							
							Debug.Log("Si hay ImgTarget :" + imgTarget.Find("Video"));
							imgTarget.Find("Video").GetComponent<MovieControl>().CombioFullS() ;
							touched = false;
						}else{
							Debug.Log("--No se encontro VideoGO en GUIControl");
						}
						
					}
					
				}
					
				}
				
			}

		}else if(touched){

			// Without a second press within 0.4 s, the tap state clears.
			if(Time.time - timeTouch > 0.4){

				touched = false;

			}

		}


		if (Input.GetKeyDown(KeyCode.Escape)) 
		{  
			Application.Quit(); 
		}


	}

	#region Funciones auxiliares

	public IEnumerator UploadPNG() {
		
		// Waiting for the end of the frame lets ReadPixels capture the fully rendered screen.
		yield return new WaitForEndOfFrame();
		
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		screenShotImage.Resize(screenWidth, screenHeight);
		screenShotImage.ReadPixels( new Rect(0f, 0f, screenWidth, screenHeight), 0, 0 );
		screenShotImage.Apply();

		// Each side is scaled down to a quarter with integer division, so 1080x1920 becomes
		// 270x480.
		TextureScale.Bilinear(screenShotImage, screenWidth/4, screenHeight/4 );

		screenShotFile = Application.persistentDataPath + "/SavedScreen" + System.DateTime.Now.ToString("HH-mm-ss") + ".png"; //nombre del archivo con la hora + .png
		bytes = screenShotImage.EncodeToPNG();
		System.IO.File.WriteAllBytes(screenShotFile, bytes);

		WWWForm form = new WWWForm();

		form.AddField("frameCount", Time.frameCount.ToString());
		form.AddField("Token", "YOUR_UPLOAD_TOKEN");
		form.AddBinaryData("Captura", bytes, "screenShot"+ System.DateTime.Now.ToString("HH-mm-ss")+".png", "image/png"); 
		
		// Posts the PNG together with the frame count and token as multipart form data. A
		// non-blank response text is passed to redes.Exe.
		WWW w = new WWW(screenShotURL, form);
		
		yield return w;
		
		if (!string.IsNullOrEmpty(w.error)) {
			print (w.error);

			
		}else if(w.text != null && w.text.Trim() != string.Empty){
			print("Finished Uploading Screenshot");
			print("text " + w.text);
			redes.Exe(w.text );
			
			
		}
		w.Dispose();
		
	}

	/// <summary>
	/// Loads a local image into a new screen-sized texture shown on preview, then sets previewON so
	/// the save and discard buttons appear.
	/// </summary>
	IEnumerator loadImageUrl(string path) {
		
		www = new WWW("file://"+path);
		
		yield return www;
		Debug.Log("Done : " + www.isDone);
		
		preview.renderer.enabled = true;
		t_dynamic_tx = new Texture2D(Screen.width, Screen.height);
		www.LoadImageIntoTexture(t_dynamic_tx);
		
		Debug.Log("path: file://"+path);

		preview.renderer.material.mainTexture = t_dynamic_tx;

		if (www.error != null) {
			Debug.LogError("WWW Error: " + www.error);
		}
		
		www.Dispose();
		www = null;

		previewON = true;
	}

	/// <summary>
	/// Resetting NivelAnterior to "nulo" makes the next launch's Start treat it as a fresh start.
	/// </summary>
	void OnApplicationQuit (){
		
		PlayerPrefs.SetString("NivelAnterior", "nulo" );
		Debug.Log("----- PlayerPref antes de morir: " + PlayerPrefs.GetString("NivelAnterior", "nulo") );
		
		
	}

	/// <summary>
	/// A boton of 0 or more enables only that index; -2 disables all; any other negative value
	/// enables all. The flags run from 0 to 5, so a boton above 5 clears every flag and then throws
	/// IndexOutOfRangeException.
	/// </summary>
	void ActivaBotones(int boton){

		int numBtons = 5;

		Debug.Log("Boton: " + boton);

		if(boton >= 0){

			for(int i = 0; i <= numBtons; i++){
				botonesON[i] = false;
			}

			Debug.Log("Boton: " + boton);

			botonesON[boton] = true;
		}else if(boton == -2){

			for(int i = 0; i <= numBtons; i++){
				botonesON[i] = false;
			}
		}else{
			for(int i = 0; i <= numBtons; i++){
				botonesON[i] = true;
			}
		}
	}

	void DespliegaFavorito(string overlay){

		int idTipo = -1;

		// Single quotes in the name are doubled so the value stays a single SQL string literal,
		// and a null name becomes empty.
		idTipo = controladorDB.SelectInt("SELECT ID_Tipo_Overlay FROM Overlays WHERE Overlay = '" + (overlay ?? string.Empty).Replace("'", "''") + "'","ID_Tipo_Overlay");

		// Type 2 plays the file full screen from the persistent data folder; any other result,
		// including -1, opens the model viewer.
		if(idTipo == 2){

			Handheld.PlayFullScreenMovie( Application.persistentDataPath + "/" +  overlay , Color.black);

		}else{
			ModeloViewer(overlay);

		}

	}

	void ModeloViewer (string modeloName){

		Debug.Log("--Modelo en view mode" + modeloName);

		// This is the same key EsceneManager reads to find the bundle it loads.
		PlayerPrefs.SetString("Aumendato", modeloName ); // Guardamos el nombre del modelo 3d para el viwer

		Debug.Log("--AppVersion :" + contentsGO.GetComponent<ContetsManager>().appVersion);

		Debug.Log("****************************************  ModeloViewer  ****************************************");
		
		Application.LoadLevel("ModeloView");

	}

	#endregion

}
