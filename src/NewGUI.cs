/*
 * Draws the on-screen interface for a camera scanner and switches between its screens through one
 * state value, estadoActual. OnGUI draws the shared frame every pass, then the screen for the
 * current state. Buttons in each screen change that state, and other objects change it through
 * SetEscaneando, SetVisualizando and SetLoading, which do nothing while a screenshot preview is
 * open. Update turns a double tap into full-screen video and Escape into quitting. A screenshot
 * runs from Visualizando through UploadPNG and loadImageUrl to the FOTO preview, where PostFace
 * can upload it. The side menu and the favourites panel share menuMov and opening for their slide
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Vuforia;

/// <summary>
/// Layout sizes are read once in Inicializa, called from Start, so every rectangle below uses the
/// screen size from that moment.
/// </summary>
public class NewGUI : MonoBehaviour {

	/// <summary>
	/// Spanish artwork set in the inspector. When the saved language is English, Inicializa
	/// replaces several of these with the matching fields on the line declared further down.
	/// </summary>
	public Texture2D flashON, flashOFF, fullScreenON, fullScreenOff, barraBlanca, logoRA, favoritos, menu, marcoIzqI, marcoDerI, marcoIzqS, marcoDerS, videoIcon, modeloIcon, puntoGris, compartirIcon, infoIcon, tutorialIcon, valoraIcon, contactoIcon = null;
	public Texture2D agregaFavoritos, tomaFoto, facebook, saveDisc, equis, blanco, mail, web, textoMail, textoWeb, infoIcon2, top5Icon, publicacionesIcon = null;
	public TextAsset condiciones;
	public Texture2D cameraChange, lateral, guines = null;
	public Social redes = null;
	/// <summary>
	/// English artwork, copied over the Spanish fields only by Inicializa.
	/// </summary>
	public Texture2D logoRAIng, favoritosIng, menuIng, agregaFavoritosIng, tomaFotoIng, textoMailIng, textoWebIng, fullScreenONIng, fullScreenOffIng = null;
	/// <summary>
	/// anchoImg and altoImg are both a quarter of the screen width, so boxes sized from them are
	/// square. Most layout is measured in these units.
	/// </summary>
	private float anchoScreen, altoScreen, anchoImg, altoImg;

	/// <summary>
	/// Fifty animation frames, filled from Resources by Inicializa and picked by percentage in
	/// Loading.
	/// </summary>
	public Texture2D[] loadingGUI = new Texture2D[50];
	/// <summary>
	/// Load progress, 0 to 100, written by SetLoading.
	/// </summary>
	public float porcentajeFloat;
	private int cImagen;
	private string porcentaje = string.Empty;
	public GameObject contentsGO = null;
	public ControlDBV2 controladorDB = null;
	private GUIStyle miEstilo = new GUIStyle();
	/// <summary>
	/// The ordinal of each state is exposed through GetIntEstadoActual, so reordering these values
	/// changes what callers receive.
	/// </summary>
	private enum Estados{ESCANEANDO,LOADING,VISUALIZANDO,FULLSCREEN,MENUOPEN,FAVORITOSOPEN,FOTO,INFO,CONTACTO};
	private Estados estadoActual;
	Texture2D tmpFlashText;
	private float menuMov;
	private GUIStyle fontStyle;
	string screenShotURL = "http://arapp.example/redessociales/api_fb.php";
	Texture2D screenShotImage;
	string screenShotFile;
	byte[] bytes;
	int screenWidth;
	int screenHeight;
	/// <summary>
	/// Holds the request only while loadImageUrl runs, and is cleared at its end.
	/// </summary>
	WWW www;
	Texture2D t_dynamic_tx;
	Vector2 scrollPosition = new Vector2();
	Transform imgTarget;
	Touch touch;
	/// <summary>
	/// previewAbierto is true from the screenshot press until the preview closes, and blocks the
	/// public Set methods. opening is the slide direction of the menu and favourites panels.
	/// fileSaved ends the wait loop in UploadPNG. mFlashEnabled mirrors the torch state this class
	/// last set.
	/// </summary>
	bool previewAbierto = false,mFlashEnabled,opening = false, fileSaved, camaraFrontal;
	Texture2D previewImg;
	List<string> listaFavoritos = new List<string>();
	private float slerpTime = 0;
	/// <summary>
	/// Spanish interface texts. Inicializa overwrites them when the saved language is English.
	/// </summary>
	string tutorialTxt = "Tutorial App", encuentraTxt = "Encuentra RA en", compartirTxt = "Compartir", contactoTxt = "Contacto", valoraTxt = "Valora la App", infoTxt = "Info", favoritosTxt = "Favoritos";
	string agregadoFavTxt = "Guardado en Favoritos", fotoGuardadaTxt = "Imagen guardada en tu álbum de fotos", fotoNoGuardadaTxt= "Imagen no guardada";
	/// <summary>
	/// First and last touch positions of a swipe, compared against slideX to close the open panel.
	/// </summary>
	Vector2 fpVector, lpVector;
	/// <summary>
	/// Time of the first press of a possible double tap. touched says whether such a press is
	/// pending.
	/// </summary>
	float timeTouch;
	bool touched;
	/// <summary>
	/// Minimum horizontal swipe distance, in pixels, that closes a panel.
	/// </summary>
	const float slideX = 60f;

	enum Idiomas{esp,ing}
	Idiomas idioma;

	void Start () {
		Inicializa();
	}

	/// <summary>
	/// A first press arms touched. A second press while it is still armed counts as a double tap.
	/// The arm expires 0.4 seconds after the first press.
	/// </summary>
	void Update(){
		if (Input.GetButtonDown ("Fire1")){
			if (!touched) {
				touched = true;
				timeTouch = Time.time;
			} else { //FULL SCREEN VIDEO CON DOBLE TAP
				if (contentsGO != null) {
					int nCont = 0;
					nCont = contentsGO.GetComponent<ActionsControler> ().aumentadoActual;
					// Acts only when aumentadoActual indexes into aumentados and the target is
					// still tracked.
					if (contentsGO.GetComponent<ActionsControler> () != null && contentsGO.GetComponent<ActionsControler> ().aumentados != null &&
				contentsGO.GetComponent<ActionsControler> ().aumentados.Count - 1 >= nCont && !contentsGO.GetComponent<ContetsManager> ().trackLost) {
						if (contentsGO.GetComponent<ActionsControler> ().aumentados [nCont].tipoAsset == "Video") {
							Debug.Log ("--Video en pantalla Completa");
							imgTarget = contentsGO.GetComponent<ContetsManager> ().imageTg;
							if (imgTarget != null && imgTarget.Find ("Video") != null) {
								Debug.Log ("Si hay ImgTarget :" + imgTarget.Find ("Video"));
								// Toggles full screen on the MovieControl of the tracked target's
								// child named "Video". touched is cleared, so the next tap starts
								// a new pair.
								imgTarget.Find ("Video").GetComponent<MovieControl> ().CombioFullS ();
							touched = false;
							} else {
								Debug.Log ("--No se encontro VideoGO en GUIControl");
							} 
						}

					} else {
						Debug.Log ("!!!!!ERROR falta algo contetsM en Update NewGUI");
						Debug.Log ("1.- " + contentsGO.GetComponent<ActionsControler> ());
						Debug.Log ("2.- " + contentsGO.GetComponent<ActionsControler> ().aumentados);
						Debug.Log ("3.-'" + contentsGO.GetComponent<ActionsControler> ().aumentados.Count);
						Debug.Log ("4.- " + contentsGO.GetComponent<ContetsManager> ().trackLost);
					}
				} else {
					Debug.Log ("!!!!!!ERROR no hay contetsM en Update NewGUI");
				}

			}
		} else if(touched){
		// Runs on frames without a press. With a first tap at 1.0 s, a tap at 1.3 s is a double
		// tap. By 1.41 s the arm is cleared, so a tap at 1.5 s starts a new pair.
		if(Time.time - timeTouch > 0.4f){
				touched = false;
			}
		}
		// The menu, favourites and info panels close on Escape in OnGUI, so it quits only outside them.
		if (Input.GetKeyDown(KeyCode.Escape) && estadoActual != Estados.MENUOPEN && estadoActual != Estados.FAVORITOSOPEN && estadoActual != Estados.INFO){
			Application.Quit();
		}
	}

	void OnGUI () {
		General();
		// Exactly one screen method runs per call, drawn over the frame from General.
		switch(estadoActual){
		case Estados.ESCANEANDO:
			Escaneando();
			break;
		case Estados.LOADING:
			Loading();
			break;
		case Estados.VISUALIZANDO:
			Visualizando();
			break;
		case Estados.FULLSCREEN:
			FullScreen();
			break;
		case Estados.MENUOPEN:
			MenuOpen();
			break;
		case Estados.FAVORITOSOPEN:
			FavoritosOpen();
			break;
		case Estados.FOTO:
			TomaFoto();
			break;
		case Estados.INFO:
			muestraInfo();
			break;
		case Estados.CONTACTO:
			Contacto();
			break;
		}		
	}

	private void Inicializa(){
		anchoScreen = Screen.width;
		altoScreen = Screen.height;
		anchoImg = anchoScreen / 4;
		// altoImg is also derived from the width, not the height, which keeps these boxes square.
		altoImg = anchoScreen / 4;
		miEstilo.normal.background = null;
		miEstilo.alignment = TextAnchor.MiddleCenter;
		// Integer ratio times ten. For a 1080×1920 portrait screen, 1.78 rounds to 2, giving size
		// 20. For landscape, 0.56 rounds to 1, giving size 10.
		miEstilo.fontSize = Mathf.RoundToInt(altoScreen / anchoScreen) * 10;
		miEstilo.fontStyle = FontStyle.Bold;
		miEstilo.normal.textColor = Color.white;
		estadoActual = Estados.ESCANEANDO;
		// The "idioma" preference defaults to "Spanish". Only the exact value "English" switches
		// the interface.
		if (PlayerPrefs.GetString ("idioma", "Spanish") == "English") {
			idioma = Idiomas.ing;
			logoRA = logoRAIng;
			favoritos = favoritosIng;
			menu = menuIng;
			agregaFavoritos = agregaFavoritosIng;
			tomaFoto = tomaFotoIng;
			textoMail = textoMailIng;
			textoWeb = textoWebIng;
			fullScreenON = fullScreenONIng;
			fullScreenOff = fullScreenOffIng;
			tutorialTxt = "App tutorial";
			encuentraTxt = "Find RA here";
			compartirTxt = "Share";
			contactoTxt = "Contact";
			valoraTxt = "Rate the App";
			infoTxt = "Info";
			favoritosTxt = "Favorites";
			agregadoFavTxt = "Saved in favorites";
			fotoGuardadaTxt = " Image saved in your photo album";
			fotoNoGuardadaTxt = "The image wasn't saved";
		}
		if (redes != null) {
			redes.CallFBInit ();
		}
		// Empty placeholder texture. UploadPNG resizes it to the screen before reading pixels into
		// it.
		screenShotImage = new Texture2D (0, 0, TextureFormat.RGB24, false);
		scrollPosition = Vector2.zero;
		// The object named ContetsManager is looked up only when the inspector left the field
		// empty.
		if (contentsGO == null && GameObject.Find ("ContetsManager") != null) {
			contentsGO = GameObject.Find ("ContetsManager").gameObject;
		} else {
			Debug.Log ("-- No se encontro ContetsManager en NewGUI/Inicializa");
		} 
		if (controladorDB == null && GameObject.Find ("DBController") != null) {
			controladorDB = GameObject.Find ("DBController").GetComponent<ControlDBV2> ();
		}
		// Loads load_00 through load_49. A missing resource leaves that slot null.
		for (int i = 0; i < 50; i++) {
			loadingGUI [i] = Resources.Load ("loadingGUI/load_" + i.ToString ("00")) as Texture2D;
		}
		previewAbierto = false;
	}

	/// <summary>
	/// Shared frame for every screen. It draws a bottom bar 7.5% of the screen high, twice the
	/// screen width wide (anchoImg × 8) and centred, a square logo centred in that bar, and four
	/// corner marks.
	/// </summary>
	private void General(){
		GUI.DrawTexture(new Rect((anchoScreen/2)-(anchoImg*4),altoScreen - (altoScreen*0.075f) ,(anchoImg*8),altoScreen*0.075f),barraBlanca);
		GUI.DrawTexture(new Rect((anchoScreen/2)-((altoScreen*0.075f)*0.5f),altoScreen - (altoScreen*0.075f) ,altoScreen*0.075f,altoScreen*0.075f),logoRA);
		GUI.DrawTexture(new Rect(anchoImg*0.5f,altoScreen-(anchoImg*1.5f),anchoImg/4,altoImg/4),marcoIzqI);
		GUI.DrawTexture(new Rect(anchoScreen-(anchoImg*0.75f),altoScreen-(anchoImg*1.5f),anchoImg/4,altoImg/4),marcoDerI);
		GUI.DrawTexture(new Rect(anchoScreen-(anchoImg*0.75f),anchoImg*0.5f,anchoImg/4,altoImg/4),marcoDerS);
		GUI.DrawTexture(new Rect(anchoImg*0.5f,anchoImg*0.5f,anchoImg/4,altoImg/4),marcoIzqS);
	}

	/// <summary>
	/// Each button uses miEstilo, which has no background and an empty label, so it is invisible.
	/// The texture drawn afterwards at the same rectangle gives it its look.
	/// </summary>
	private void Escaneando(){
		if(mFlashEnabled == false) {
			tmpFlashText = flashOFF;	
		} else {
			tmpFlashText = flashON;
		}
		// Toggles the camera torch. If the call throws, the flag keeps its old value and only a
		// log line is written.
		if(GUI.Button(new Rect(anchoScreen*0.14f,altoScreen*0.1f,altoScreen*0.06f,altoScreen*0.12f),"",miEstilo)){
			try{
				if(mFlashEnabled == false) {
					CameraDevice.Instance.SetFlashTorchMode(true);
					mFlashEnabled = true;				
				} else {
					CameraDevice.Instance.SetFlashTorchMode(false);
					mFlashEnabled = false;
				}
			} catch(System.Exception e){
				Debug.Log("Error al encender el flash : " + e.Message.ToString());
			}	
			}else if(GUI.Button(new Rect(anchoScreen*0.05f,altoScreen-(altoScreen*0.075f),altoScreen*0.08f,altoScreen*0.08f),"",miEstilo)){
			estadoActual = Estados.FAVORITOSOPEN;
			// The favourites panel starts off-screen to the left at -width/1.25 and slides right.
			// The menu below starts at the right edge and slides left.
			menuMov = -anchoScreen/1.25f;
			opening = true;
		}else if(GUI.Button(new Rect(anchoScreen-(altoScreen*0.12f),altoScreen-(altoScreen*0.075f),altoScreen*0.07f,altoScreen*0.07f),"",miEstilo)){
			estadoActual = Estados.MENUOPEN;
			menuMov = anchoScreen;
			opening = true;
		}
		GUI.DrawTexture(new Rect(anchoScreen*0.14f,altoScreen*0.1f,altoScreen*0.06f,altoScreen*0.12f),tmpFlashText);
		GUI.DrawTexture(new Rect(anchoScreen*0.05f,altoScreen-(altoScreen*0.07f),altoScreen*0.06f,altoScreen*0.06f),favoritos);
		GUI.DrawTexture(new Rect(anchoScreen-(altoScreen*0.12f),altoScreen-(altoScreen*0.075f),altoScreen*0.07f,altoScreen*0.07f),menu);
	}

	/// <summary>
	/// Frame index is floor(p/2) - 1, clamped to 0..49. For 37.4%: 18 - 1 = 17. For 100%: 49.
	/// Anything under 4% shows frame 0.
	/// </summary>
	private void Loading(){
		porcentaje = porcentajeFloat.ToString("F1")+"%";
		cImagen = Mathf.Clamp (Mathf.FloorToInt (porcentajeFloat / 2) - 1, 0, 49);
		GUI.DrawTexture (new Rect (anchoScreen / 2 - (anchoImg / 2), altoScreen / 2 - (anchoImg / 2), anchoImg, anchoImg), loadingGUI [cImagen]);
		// The text is drawn over the same square as the frame, centred, bold and white through
		// miEstilo.
		GUI.TextField(new Rect(anchoScreen/2-(anchoImg/2),altoScreen/2-(anchoImg/2),anchoImg,anchoImg),porcentaje,miEstilo);
	}

	private void Visualizando(){
		//BOTON DE FAVORITOS
		if(GUI.Button(new Rect(anchoScreen*0.05f,altoScreen-(altoScreen*0.075f),altoScreen*0.16f,altoScreen*0.08f),"",miEstilo)){
			// Adds to favourites only while the target is tracked. A return of 1 means it was
			// added, which shows a notice and reloads the list.
			if(controladorDB != null && !contentsGO.GetComponent<ContetsManager>().trackLost){ 
				int agregado = controladorDB.SetToFavorito();
				if(agregado == 1){
					EtceteraAndroid.showToast(agregadoFavTxt, true);
					listaFavoritos = controladorDB.ListaFavoritos();
				}
				Debug.Log("---Favorito : "+agregado);
			}
		}
		if(mFlashEnabled == false) {
			tmpFlashText = flashOFF;	
		} else {
			tmpFlashText = flashON;
		}
		//BOTON PARA FLASH
		if(GUI.Button(new Rect(anchoScreen*0.14f,altoScreen*0.1f,altoScreen*0.06f,altoScreen*0.12f),"",miEstilo)){
			try{
				if(mFlashEnabled == false) {
					CameraDevice.Instance.SetFlashTorchMode(true);
					mFlashEnabled = true;				
				} else {
					CameraDevice.Instance.SetFlashTorchMode(false);
					mFlashEnabled = false;
				}
			} catch(System.Exception e){
				Debug.Log("Error al encender el flash : " + e.Message.ToString());
			}	
		}
		//BOTON PARA PANTALLA COMPLETA
		if (GUI.Button (new Rect (anchoScreen * 0.68f, altoScreen * 0.1f, altoScreen * 0.1f, altoScreen * 0.1f), fullScreenON,miEstilo)) {
			Debug.Log ("Toco boton pantalla completa :" + contentsGO);
			// Continues only when content exists, is tracked, and aumentadoActual points to a
			// non-null entry.
			if (contentsGO != null && !contentsGO.GetComponent<ContetsManager> ().trackLost &&
				contentsGO.GetComponent<ActionsControler>().aumentados != null &&
				contentsGO.GetComponent<ActionsControler> ().aumentados.Count - 1 >= contentsGO.GetComponent<ActionsControler> ().aumentadoActual &&
				contentsGO.GetComponent<ActionsControler> ().aumentados [contentsGO.GetComponent<ActionsControler> ().aumentadoActual] != null) {
				int nContenido = 0;
				nContenido = contentsGO.GetComponent<ActionsControler> ().aumentadoActual;
				if (contentsGO.GetComponent<ActionsControler> ().aumentados [nContenido].tipoAsset == "Video") {
					Debug.Log ("--Video en pantalla Completa");
					imgTarget = contentsGO.GetComponent<ContetsManager> ().imageTg;
					if (imgTarget != null && imgTarget.Find ("Video") != null) {
						Debug.Log ("Si hay ImgTarget :" + imgTarget.Find ("Video"));
						imgTarget.Find ("Video").GetComponent<MovieControl> ().CombioFullS ();
						// Video goes full screen over the camera view, so the interface drops back
						// to scanning. Any other asset type switches to FULLSCREEN and loads the
						// model scene.
						estadoActual = Estados.ESCANEANDO;
					} else {
						Debug.Log ("--No se encontro VideoGO en GUIControl");
					}
				} else {
					estadoActual = Estados.FULLSCREEN;
					ModeloViewer (contentsGO.GetComponent<ActionsControler> ().aumentados [nContenido].nombreObj);
				}
			}
		//BOTON PARA SCREENSHOT
		}else if (GUI.Button (new Rect (anchoScreen - (altoScreen * 0.15f), altoScreen - (altoScreen * 0.075f), altoScreen * 0.14f, altoScreen * 0.07f), "", miEstilo)) {
			// fileSaved is reset so UploadPNG waits for the new file. The old capture texture is
			// replaced. previewAbierto is set in the same pass, before the coroutine captures at
			// end of frame, so tracking events cannot change the screen meanwhile.
			fileSaved = false;
			previewImg = null;
			Destroy (screenShotImage);
			screenShotImage = new Texture2D (0, 0, TextureFormat.RGB24, false);
			StartCoroutine (UploadPNG ());
			previewAbierto = true;
		}
		GUI.DrawTexture(new Rect(anchoScreen*0.14f,altoScreen*0.1f,altoScreen*0.06f,altoScreen*0.12f),tmpFlashText);
		GUI.DrawTexture(new Rect(anchoScreen*0.05f,altoScreen-(altoScreen*0.075f),altoScreen*0.16f,altoScreen*0.08f),agregaFavoritos);
		GUI.DrawTexture(new Rect(anchoScreen-(altoScreen*0.15f),altoScreen-(altoScreen*0.075f),altoScreen*0.14f,altoScreen*0.07f),tomaFoto);
	}

	/// <summary>
	/// Only an exit button, which returns to scanning.
	/// </summary>
	private void FullScreen(){
		if(GUI.Button(new Rect(anchoScreen*0.68f,altoScreen*0.1f,altoScreen*0.1f,altoScreen*0.1f),"",miEstilo)){
			estadoActual = Estados.ESCANEANDO;
		}
		GUI.DrawTexture(new Rect(anchoScreen*0.68f,altoScreen*0.1f,altoScreen*0.1f,altoScreen*0.1f),fullScreenOff);
	}

	/// <summary>
	/// Slide speed is the rounded height/width ratio times 300 pixels per second. For a 1080×1920
	/// screen that is 600.
	/// </summary>
	private void MenuOpen(){
		var mPixelMovement = Mathf.RoundToInt(altoScreen / anchoScreen) * 300;
		fontStyle = new GUIStyle();
		fontStyle.normal.background = null;
		fontStyle.fontSize = 18 * Mathf.RoundToInt(altoScreen / anchoScreen);
		fontStyle.normal.textColor = new Color(0.36470588235294117647058823529412f, 0.37647058823529411764705882352941f, 0.38823529411764705882352941176471f, 1.0f);
		// Opening slides left until the panel reaches 99% of a quarter width. Closing slides right
		// until it reaches the screen width, then returns to scanning.
		if(menuMov > (anchoScreen*0.25f)*0.99f && opening){
			menuMov -= mPixelMovement * Time.deltaTime;
			Debug.Log ("1.- menuMov" + menuMov);
			Debug.Log ((anchoScreen * 0.25f) * 0.99f);
		}else if(menuMov < anchoScreen && !opening){
			menuMov += mPixelMovement * Time.deltaTime; 
			Debug.Log ("2.- menuMov" + menuMov);
		} else if (menuMov >= anchoScreen && !opening) {
			estadoActual = Estados.ESCANEANDO;
		}
		fontStyle.alignment = TextAnchor.MiddleLeft;
		GUI.DrawTexture(new Rect(menuMov,0,anchoScreen,altoScreen),lateral);
		GUI.DrawTexture(new Rect(menuMov+anchoScreen*0.28f,anchoScreen*0.04f,anchoScreen*0.2f,anchoScreen*0.2f),logoRA);
		// The text labels and the icons below are two separate button chains with the same
		// actions, so either can be tapped for a row.
		if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*1.2f,anchoScreen,altoImg/2),tutorialTxt,fontStyle)){
			try{
				if(PlayerPrefs.GetString ("idioma", "Spanish") == "English"){
					Application.LoadLevel("IntroTutoIng");
				} else {
					Application.LoadLevel("IntroTuto");
				}
			}catch(System.Exception e){
				Debug.Log("!!ERROR AL QUERER CARGAR TUTORIAL " + e.Message);
			}
		}else if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*1.8f,anchoScreen,altoImg/2),"Top 5",fontStyle)){
			Top5();
		}else if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*2.3f,anchoScreen,altoImg/2),encuentraTxt,fontStyle)){
			publicacionesRA();
		}else if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*2.8f,anchoScreen,altoImg/2),compartirTxt,fontStyle)){
			// Shares a fixed image through the Social component. redes must be assigned for this
			// to work.
			redes.Exe("http://arapp.example/image/app_logo.png");
		}else if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*3.3f,anchoScreen,altoImg/2),contactoTxt,fontStyle)){
			estadoActual = Estados.CONTACTO;
		}else if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*3.8f,anchoScreen,altoImg/2),valoraTxt,fontStyle)){
			RateReview();
		}else if(GUI.Button(new Rect(menuMov+anchoImg*0.75f,anchoImg*4.3f,anchoScreen,altoImg/2),infoTxt,fontStyle)){
			estadoActual = Estados.INFO;
		}
		else if(GUI.Button(new Rect(menuMov,altoScreen-(altoScreen*0.075f),altoScreen*0.07f,altoScreen*0.07f),"",miEstilo) || Input.GetKeyDown(KeyCode.Escape)){
			opening = false;
		}
		GUI.DrawTexture(new Rect(menuMov,altoScreen-(altoScreen*0.075f),altoScreen*0.07f,altoScreen*0.07f),menu);
		// Separator lines between the menu rows.
		GUI.DrawTexture(new Rect(menuMov,anchoImg*1.7f,anchoScreen/1.25f,1),puntoGris);
		GUI.DrawTexture(new Rect(menuMov,anchoImg*2.3f,anchoScreen/1.25f,1),puntoGris);
		GUI.DrawTexture(new Rect(menuMov,anchoImg*2.8f,anchoScreen/1.25f,1),puntoGris);
		GUI.DrawTexture(new Rect(menuMov,anchoImg*3.3f,anchoScreen/1.25f,1),puntoGris);
		GUI.DrawTexture(new Rect(menuMov,anchoImg*3.8f,anchoScreen/1.25f,1),puntoGris);
		GUI.DrawTexture(new Rect(menuMov,anchoImg*4.3f,anchoScreen/1.25f,1),puntoGris);
		GUI.DrawTexture(new Rect(menuMov,anchoImg*4.8f,anchoScreen/1.25f,1),puntoGris);
		if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*1.2f,altoImg/2,altoImg/2),tutorialIcon,fontStyle)){
			Application.LoadLevel(PlayerPrefs.GetString ("idioma", "Spanish") == "English" ? "IntroTutoIng" : "IntroTuto");
		}else if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*1.8f,altoImg/2,altoImg/2),top5Icon,fontStyle)){
			Top5();
		}else if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*2.3f,altoImg/2,altoImg/2),publicacionesIcon,fontStyle)){
			publicacionesRA();
		}else if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*2.8f,altoImg/2,altoImg/2),compartirIcon,fontStyle)){
			redes.Exe("http://arapp.example/image/app_logo.png");
		}else if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*3.3f,altoImg/2,altoImg/2),contactoIcon,fontStyle)){
			estadoActual = Estados.CONTACTO;
		}else if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*3.8f,altoImg/2,altoImg/2),valoraIcon,fontStyle)){
			RateReview();
		}else if(GUI.Button(new Rect(menuMov+anchoImg/9,anchoImg*4.3f,altoImg/2,altoImg/2),infoIcon,fontStyle)){
			estadoActual = Estados.INFO;
		}
		// Swipes are read only once the menu is fully open. A rightward drag of at least 60 pixels
		// closes it. For example, a drag from x=100 to x=180 gives -80.
		foreach(Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Began && menuMov <= (anchoScreen*0.25f)*0.99f){
				fpVector = touch.position;
				lpVector = touch.position;
			}else if(touch.phase == TouchPhase.Moved && menuMov <= (anchoScreen*0.25f)*0.99f){
				lpVector = touch.position;
			}else if(touch.phase == TouchPhase.Ended && menuMov <= (anchoScreen*0.25f)*0.99f){
				if(fpVector.x - lpVector.x <= -slideX){
					opening = false;
				}
			}
		}
	}

	/// <summary>
	/// The list is reloaded from the database on every call, as long as the DBController object
	/// exists.
	/// </summary>
	private void FavoritosOpen(){
		var mPixelMovement = Mathf.RoundToInt(altoScreen / anchoScreen) * 300;
		fontStyle = new GUIStyle();
		fontStyle.normal.background = null;
		fontStyle.fontSize = 18 * Mathf.RoundToInt(altoScreen / anchoScreen);
		fontStyle.normal.textColor = new Color(0.36470588235294117647058823529412f, 0.37647058823529411764705882352941f, 0.38823529411764705882352941176471f, 1.0f);
		if(GameObject.Find("DBController")!=null){
			listaFavoritos = controladorDB.ListaFavoritos();
		}
		// Slides right from -width/1.25 until it reaches about 0. Closing reverses this, and the
		// GUI returns to scanning once it is back at -width/1.25.
		if(menuMov < 0.01f && opening){
			menuMov += mPixelMovement * Time.deltaTime; 
		}else if(menuMov > -anchoScreen/1.25f && !opening){
			menuMov -= mPixelMovement * Time.deltaTime;
		} else if (menuMov <= -anchoScreen/1.25f && !opening) {
			estadoActual = Estados.ESCANEANDO;
		}
		// Swipes are read only once the panel is fully open. A leftward drag of at least 60 pixels
		// closes it, for example from 300 to 220, which gives 80. Rightward drags are ignored.
		foreach(Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Began && menuMov >= 0.01f){
				fpVector = touch.position;
				lpVector = touch.position;
			}else if(touch.phase == TouchPhase.Moved && menuMov >= 0.01f){
				lpVector = touch.position;
			}else if(touch.phase == TouchPhase.Ended && menuMov >= 0.01f){
				if(fpVector.x - lpVector.x <= -slideX){
					continue;
				}else if(fpVector.x - lpVector.x >= slideX){
					opening = false;
				}
			}
		}
		GUI.DrawTexture(new Rect(menuMov-anchoScreen*0.035f,0,anchoScreen/1.21f,altoScreen),lateral);
		fontStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(menuMov+anchoScreen*0.03f,altoScreen*0.02f,anchoScreen/1.25f,altoScreen/10),favoritosTxt,fontStyle);
		GUI.DrawTexture(new Rect(menuMov+anchoScreen/1.5f,altoScreen-(altoScreen*0.07f),altoScreen*0.06f,altoScreen*0.06f),favoritos);
		if (GUI.Button(new Rect(menuMov + anchoScreen / 1.5f, altoScreen - (altoScreen * 0.07f), altoScreen * 0.06f, altoScreen * 0.06f), "",miEstilo) || Input.GetKeyDown(KeyCode.Escape)) {
			opening = false;
		}
		// Row y is (h/w)·70 + i·(h/w)·30. For a 1080×1920 screen that is about 124 for the first
		// row, with steps of 53. Each entry must contain a '.', since the label is the text before
		// the last dot.
		for(int i=0; i < listaFavoritos.Count;i++){
			if(GUI.Button(new Rect(menuMov+anchoScreen*0.0005f,((altoScreen/anchoScreen)*70) + (i*((altoScreen/anchoScreen)*30)),anchoScreen/1.25f,altoScreen*0.06f),listaFavoritos[i].Substring(0,listaFavoritos[i].LastIndexOf(".")),fontStyle)){
				DespliegaFavorito(listaFavoritos[i]);
			}
			GUI.DrawTexture(new Rect(menuMov,((altoScreen/anchoScreen)*70) + (i*((altoScreen/anchoScreen)*30))*0.96f,anchoScreen/1.25f,1),puntoGris);
			// The extension after the last dot picks the icon: mp4 shows the video icon, unity3d
			// the model icon, anything else none.
			if(listaFavoritos[i].Substring(listaFavoritos[i].LastIndexOf(".")+1) == "mp4"){
				GUI.DrawTexture(new Rect(menuMov+(anchoImg*0.1f),((altoScreen/anchoScreen)*70) + (i*((altoScreen/anchoScreen)*30)),anchoImg/4,altoImg/4),videoIcon);
			}else if(listaFavoritos[i].Substring(listaFavoritos[i].LastIndexOf(".")+1) == "unity3d"){
				GUI.DrawTexture(new Rect(menuMov+(anchoImg*0.1f),((altoScreen/anchoScreen)*70) + (i*((altoScreen/anchoScreen)*30)),anchoImg/4,altoImg/4),modeloIcon);
			}
		}		GUI.DrawTexture(new Rect(menuMov,((altoScreen/anchoScreen)*70) + (listaFavoritos.Count*((altoScreen/anchoScreen)*30))*0.96f,anchoScreen/1.25f,1),puntoGris);
	}

	/// <summary>
	/// Preview of the captured screenshot. Closing deletes the file. Closing or saving returns to
	/// scanning if the target was lost, and otherwise to viewing.
	/// </summary>
	private void TomaFoto(){
		if(GUI.Button(new Rect(anchoScreen*0.75f,altoScreen*0.2f,anchoScreen/7,anchoScreen/7),equis,miEstilo)){
			Debug.Log("Equis");
			if (File.Exists (screenShotFile)) {
				File.Delete (screenShotFile);
			}
			if (contentsGO != null && contentsGO.GetComponent<ContetsManager> ().trackLost) {
				estadoActual = Estados.ESCANEANDO;
			} else {
				estadoActual = Estados.VISUALIZANDO;
			}
			previewAbierto = false;
		} else if (GUI.Button (new Rect (anchoScreen * 0.65f, altoScreen * 0.75f, altoScreen / anchoScreen * 60f, altoScreen / anchoScreen * 60f), facebook,miEstilo)) {
			StartCoroutine (PostFace ());
		} else if (GUI.Button (new Rect (anchoScreen * 0.25f, altoScreen * 0.75f, altoScreen / anchoScreen * 60f, altoScreen / anchoScreen * 60f), saveDisc,miEstilo)) {
			if (File.Exists (screenShotFile)) {
				Debug.Log ("Existe archivo en : " + screenShotFile);
			}
			// The gallery call returns success or failure, and the notice shown depends on it.
			if (EtceteraAndroid.saveImageToGallery (screenShotFile, "SavedScreen")) {
				EtceteraAndroid.showToast(fotoGuardadaTxt, true);
			} else {
				EtceteraAndroid.showToast(fotoNoGuardadaTxt, true);
			}
			if (contentsGO != null && contentsGO.GetComponent<ContetsManager> ().trackLost) {
				estadoActual = Estados.ESCANEANDO;
			} else {
				estadoActual = Estados.VISUALIZANDO;
			}
			previewAbierto = false;
		}
		if(previewImg!=null){
			GUI.DrawTexture(new Rect(anchoScreen*0.25f,altoScreen*0.25f,anchoScreen*0.5f,altoScreen*0.5f),previewImg);
		}
	}

	/// <summary>
	/// Full-screen terms text from condiciones, scrolled with a one-finger drag. Y is added because
	/// touch y grows upward while the scroll offset grows downward.
	/// </summary>
	void muestraInfo(){
		fontStyle = new GUIStyle();
		fontStyle.fontSize = 15 * Mathf.RoundToInt(altoScreen / anchoScreen);
		fontStyle.normal.textColor = new Color(0.36470588235294117647058823529412f, 0.37647058823529411764705882352941f, 0.38823529411764705882352941176471f, 1.0f);
		fontStyle.alignment = TextAnchor.MiddleLeft;
		GUI.DrawTexture(new Rect(0,0,anchoScreen,altoScreen),blanco);
		GUI.DrawTexture(new Rect((anchoScreen/2) -(anchoScreen*0.09f),altoScreen*0.05f ,anchoScreen*0.18f,anchoScreen*0.18f),logoRA);
		GUI.DrawTexture(new Rect((anchoScreen/2) -(anchoScreen*0.36f),altoScreen*0.17f ,anchoScreen*0.72f,anchoScreen*0.2f),guines);
		GUI.DrawTexture(new Rect((anchoScreen/2) -(anchoScreen*0.1f),altoScreen*0.3f ,anchoScreen*0.2f,anchoScreen*0.1f),infoIcon2);

		GUILayout.BeginArea(new Rect(anchoScreen*0.05f, altoScreen*0.4f, anchoScreen*0.95f, altoScreen*0.55f));
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width (anchoScreen-(anchoImg/2.2f)), GUILayout.Height (altoScreen-((altoImg*2.4f))));
		GUILayout.Label(condiciones.text,fontStyle);
		if (Input.touchCount > 0) {
			touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Moved) {
				touch = Input.touches [0];
				scrollPosition.y += touch.deltaPosition.y;
				scrollPosition.x -= touch.deltaPosition.x;
			}
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();

		// Returns to the menu, not to scanning. Escape is handled here, which is why Update skips
		// quitting in INFO.
		if (GUI.Button (new Rect (anchoScreen * 0.8f, (anchoImg / 4), anchoScreen / 7, anchoScreen / 7), equis,miEstilo) || Input.GetKeyDown (KeyCode.Escape)) {
			estadoActual = Estados.MENUOPEN;
		}
	}

	/// <summary>
	/// The close button returns to the menu. Escape is not checked here, so in this state it
	/// reaches the quit branch in Update.
	/// </summary>
	private void Contacto(){
		GUI.DrawTexture(new Rect(0,0,anchoScreen,altoScreen),blanco);
		GUI.DrawTexture(new Rect((anchoScreen/2) -(anchoImg/2),anchoImg ,anchoImg,altoImg),logoRA);

		if(GUI.Button(new Rect((anchoScreen/2) -(anchoImg/2),anchoImg*2.4f ,anchoImg,altoImg),mail,miEstilo)){
			Application.OpenURL("mailto:contacto@arapp.example?subject=Comentario");
		}else if(GUI.Button(new Rect((anchoScreen/2) -(anchoImg/2),anchoImg*4 ,anchoImg,altoImg),web,miEstilo)){
			Application.OpenURL("http://arapp.example");
		}else if(GUI.Button(new Rect(anchoScreen * 0.8f, (anchoImg / 4), anchoScreen / 7, anchoScreen / 7), equis,miEstilo)){
			estadoActual = Estados.MENUOPEN;
		}
		GUI.DrawTexture(new Rect((anchoScreen/2) -(anchoImg/2)*1.5f,anchoImg*3.1f ,anchoImg*1.5f,altoImg/3),textoMail);
		GUI.DrawTexture(new Rect((anchoScreen/2) -(anchoImg/2)*1.5f,anchoImg*4.8f ,anchoImg*1.5f,altoImg/3),textoWeb);
	}

	/// <summary>
	/// Asks the database for the overlay's type. Single quotes are doubled so the name stays inside
	/// the SQL literal, and null becomes empty. Type 2 plays the file from persistentDataPath as a
	/// full-screen movie. Any other value opens the model viewer.
	/// </summary>
	private void DespliegaFavorito(string overlay){ //Si es video lo despliega en fullscreen
		int tipoOverlay = -1;
		tipoOverlay = controladorDB.SelectInt("SELECT ID_Tipo_Overlay FROM Overlays WHERE Overlay = '" + (overlay ?? string.Empty).Replace("'", "''") + "'","ID_Tipo_Overlay");
		Debug.Log("tipoOverlay: "+tipoOverlay);
		try{
			if(tipoOverlay == 2){
				Handheld.PlayFullScreenMovie(Application.persistentDataPath + "/" + overlay,Color.black);
			} else {
				ModeloViewer (overlay);
			}
		}catch(System.Exception e){
			Debug.Log("!!!ERROR DespliegaFavorito : "+e.Message);
		}
	}

	/// <summary>
	/// Must run after UploadPNG, whose screen size it reuses. The capture is halved before upload,
	/// so 1080×1920 becomes 540×960. A non-empty response text is passed to redes.ExeFoto as both
	/// arguments. The screen then closes as it does in TomaFoto.
	/// </summary>
	public IEnumerator PostFace(){
		Debug.Log ("PostFace");
		TextureScale.Bilinear (screenShotImage, screenWidth / 2, screenHeight / 2);
		bytes = screenShotImage.EncodeToPNG();
		WWWForm form = new WWWForm();
		form.AddField( "frameCount", Time.frameCount.ToString() );
		form.AddField( "Token", "YOUR_API_TOKEN" );
		// The upload name carries the hour, minute and second, for example screenShot14-05-09.png.
		form.AddBinaryData( "Captura", bytes, "screenShot" + System.DateTime.Now.ToString("HH-mm-ss") + ".png", "image/png" );
		WWW w = new WWW( screenShotURL, form ); 
		yield return w;
		if (!string.IsNullOrEmpty(w.error)) {  
			print("-----ERROR!!!!!!" + w.error);
		} else if(w.text != null && w.text.Trim() != string.Empty) { 
			print( "Finished Uploading Screenshot" );
			print("text " + w.text);
			redes.ExeFoto (w.text, w.text);
		}
		w.Dispose ();
		if (contentsGO != null && contentsGO.GetComponent<ContetsManager> ().trackLost) {
			estadoActual = Estados.ESCANEANDO;
		} else {
			estadoActual = Estados.VISUALIZANDO;
		}
		previewAbierto = false;
	}

	/// <summary>
	/// Opens the app's store page through the market scheme.
	/// </summary>
	private void RateReview(){
		Application.OpenURL("market://details?id=com.example.arapp");
	}

	/// <summary>
	/// Waiting for end of frame lets ReadPixels read the finished frame. The texture is resized to
	/// the current screen and filled with its pixels.
	/// </summary>
	public IEnumerator UploadPNG() {
		yield return new WaitForEndOfFrame();
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		Debug.Log ("Aqui");
		screenShotImage.Resize(screenWidth,screenHeight);
		Debug.Log ("Alla");
		screenShotImage.ReadPixels(new Rect(0,0,screenWidth,screenHeight),0,0);
		screenShotImage.Apply();
		// Named by time of day, so a second capture in the same second reuses the name. The older
		// file is deleted before writing.
		screenShotFile = Application.persistentDataPath +"/"+"SavedScreen" + System.DateTime.Now.ToString ("HH-mm-ss") + ".png";
		if(File.Exists(screenShotFile))
		Debug.Log("UploadPNG, existe archivo");
		else
		Debug.Log("UploadPNG, no existe archivo");
		bytes = screenShotImage.EncodeToPNG();
		Debug.Log ("Ruta : " + screenShotFile);
		if (File.Exists(screenShotFile))
		{
				File.Delete(screenShotFile);
		}
		File.WriteAllBytes (screenShotFile, bytes);
		// Once the written file is found, the flag is set and the preview load starts.
		while(!fileSaved){
			if (File.Exists (screenShotFile)) {
				fileSaved = true;
				Debug.Log ("---Exite el archivo " + screenShotFile);
				StartCoroutine (loadImageUrl (screenShotFile));
				yield return null;
			}
		}
	}

	private IEnumerator loadImageUrl( string path )
	{
		www = new WWW( "file://"+path );
		yield return www;
		Debug.Log("Done : "+www.isDone);
		if (t_dynamic_tx != null) {
			Destroy (t_dynamic_tx);
		}
		t_dynamic_tx = new Texture2D(Screen.width, Screen.height);
		www.LoadImageIntoTexture(t_dynamic_tx);
		Debug.Log ("path: file://" + path);
		previewImg = t_dynamic_tx;
		estadoActual = Estados.FOTO;
		if(www.error != null){
			Debug.LogError("WWW Error: " + www.error);
		} else {
			estadoActual = Estados.FOTO;
		}
		www.Dispose ();
		www = null;
	}

	/// <summary>
	/// Called from outside when content is shown. Ignored while the screenshot preview is open.
	/// </summary>
	public void SetVisualizando(){
		if(!previewAbierto){
			estadoActual = Estados.VISUALIZANDO;
		}else{
			Debug.Log("Preview Abierto");
		}
	}

	public void SetEscaneando(){
		if(!previewAbierto){
			estadoActual = Estados.ESCANEANDO;
			Debug.Log ("Cambio a escaneando");
		}
	}

	/// <summary>
	/// Called repeatedly while content loads. It switches to LOADING and stores the percentage,
	/// unless the preview is open.
	/// </summary>
	public void SetLoading(float porcent){
		if (!previewAbierto) {
			estadoActual = Estados.LOADING;
			porcentajeFloat = porcent;
		}
	}

	/// <summary>
	/// Saves the asset name under the "Aumendato" preference for the next scene, then loads
	/// ModeloView. contentsGO must be set, because the log line reads its ContetsManager.
	/// </summary>
	private void ModeloViewer(string modeloName){
		Debug.Log ("--Modelo en view mode" + modeloName);
		PlayerPrefs.SetString ("Aumendato", modeloName);
		Debug.Log ("--AppVersion :" + contentsGO.GetComponent<ContetsManager> ().appVersion);
		Debug.Log ("****************************************  ModeloViewer  ****************************************");
		Application.LoadLevel ("ModeloView");
	}

	/// <summary>
	/// Ordinal of the enum: ESCANEANDO is 0, LOADING 1, and so on up to CONTACTO at 8.
	/// </summary>
	public int GetIntEstadoActual(){
		return (int)estadoActual;
	}

	/// <summary>
	/// Replaces the current scene with EscenaTop.
	/// </summary>
	private void Top5(){
		Application.LoadLevel("EscenaTop");
	}

	/// <summary>
	/// Replaces the current scene with EscenaPublicaciones.
	/// </summary>
	private void publicacionesRA(){
		Application.LoadLevel("EscenaPublicaciones");
	}
}
