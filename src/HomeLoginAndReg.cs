/*
 * Drives the login, registration and main-menu panels of the start screen. The public ManualLogIn
 * and Register read the UI fields, check that they are filled in, post them as a form to the
 * server and start the matching coroutine overload. That coroutine waits for the reply and parses
 * its JSON "response" field. On success it stores a logged-in PlayerData in
 * GlobalControl.Instance.savedPlayerData and shows the main menu. LogOut clears that record and
 * returns to the login panel. Panel switches hide every panel with desactivarTodosLosGO before
 * showing one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class HomeLoginAndReg : MonoBehaviour
{
	public GameObject GOSplashCO;
	public GameObject GOLoginCO;
	public GameObject GORegisterCO;
	public GameObject GOMainMenuCO;
	public GameObject GOCategorySelectionCO;
	public GameObject GOGreenGrassBGCO;
	public GameObject GOQuestionHolderCO;
	public GameObject GOCorrectAnswer;
	public GameObject GOIncorrectAnswer;

	public Canvas CANStartLoginCO;

	public Text messageText;
	public Text messageTextLogin;

	public Text LoginUsernameText; //username/email
	public Text LoginPasswordText; //password

	public Text regNameText;
	public Text regUsernameText;
	public Text regPassText;
	public Text regConfPassText;
	public Text regEmailText;

	public Text mainMenuUsername;

	string username;
	string password;
	string regName;
	string regUsername;
	string regPass;
	string regConfPass;
	string regEmail;


	/// <summary>
	/// Only appended to by AddToInGameLog and printed after a login reply.
	/// </summary>
	string m_InGameLog = string.Empty;
	

	public PlayerData localPlayerData = new PlayerData ();

	void Start(){
		
		// Needs GlobalControl's Awake to have run so Instance is set; a player already logged in
		// sees their name without signing in again.
		if (GlobalControl.Instance.savedPlayerData.AmILogedIn) {
			DisplayUsername(GlobalControl.Instance.savedPlayerData.Username);
		}



	}
	#region manuallogin
	public void ManualLogIn ()
	{
		messageTextLogin.text = string.Empty;
		username = LoginUsernameText.text;
		password = LoginPasswordText.text;
		
		// Only checks for empty fields; nothing else about the credentials is checked locally
		// before sending.
		if (username == string.Empty || password == string.Empty) {
			messageTextLogin.text = "Por favor, completa la información";
		} else {
			WWWForm form = new WWWForm();
			form.AddField("username",username);
			form.AddField("password",password);
			WWW w = new WWW ("https://sistema.example/users/login", form);
			// Calls the coroutine overload that takes the WWW request, not this method
			// recursively.
			StartCoroutine (this.ManualLogIn (w));
		}
	}
	#endregion
	public void Register ()
	{
		messageText.text = string.Empty;
		regName = regNameText.text;
		regUsername = regUsernameText.text;
		regPass = regPassText.text;
		regConfPass = regConfPassText.text;
		regEmail = regEmailText.text;
		
		// All five fields must be non-empty, and then both password entries must match before
		// anything is sent.
		if (regName == string.Empty || regUsername == string.Empty || regPass == string.Empty || regConfPass == string.Empty || regEmail == string.Empty) {
			messageText.text = "Please complete all fields.";
		} else if (regPass == regConfPass) {
			WWWForm form = new WWWForm();
			form.AddField("name",regName);
			form.AddField("username",regUsername);
			form.AddField("password",regPass);
			form.AddField("email",regEmail);

			WWW w = new WWW ("https://sistema.example/users/register",form);
			StartCoroutine (this.Register (w));
		} else {
			messageText.text = "Tus contraseñas no coinciden.";
		}
	}
	#region IEnumerators
	IEnumerator ManualLogIn (WWW _w)
	{
		// Wait for a response, returning to Unity as necessary.
		yield return _w;
		
		// No error by here => The request succeeded
		if (_w.error == null)
		{
			// Reached whenever the transport reports no error, so a server rejection also arrives
			// here and is told apart by the response value.
			JSONNode N = JSONNode.Parse(_w.text);
			string respuesta = N["response"].Value;
			
			if (respuesta == "login-ok"){
				localPlayerData.Username = N["username"].Value;
				// Userid is set to the fixed value 1; the username is the only field taken from
				// the reply.
				localPlayerData.Userid = 1;
				localPlayerData.LoginType = "Manual";
				localPlayerData.AmILogedIn = true;

				GlobalControl.Instance.savedPlayerData = localPlayerData;
				
				// The main menu is shown without hiding the login panel first, unlike the
				// registration path.
				GOMainMenuCO.SetActive(true);
				DisplayUsername(N["username"].Value);
			}else{
				messageTextLogin.text = "RES: " + respuesta;
			}

		}
		else
		{
			messageTextLogin.text = "ERROR: " + _w.error;
		}
		
		Debug.Log("Test results:\n" + m_InGameLog);

		
		
	}

	IEnumerator Register (WWW _w)
	{
		yield return _w;

			
			if (_w.error == null)
			{
				JSONNode N = JSONNode.Parse(_w.text);
				// The raw reply is shown first and then replaced by one of the outcome messages
				// below.
				messageText.text =_w.text;
				string respuesta = N["response"].Value;
			
				if (respuesta == "reg-ok"){
					localPlayerData.Username = N["username"].Value;
					localPlayerData.Userid = 1;
					localPlayerData.LoginType = "Manual";
					localPlayerData.AmILogedIn = true;

					GlobalControl.Instance.savedPlayerData = localPlayerData;
					
					messageText.text = "Usuario creado correctamente.";
					// Adds one dot per second, so the main menu appears about three seconds after
					// a successful registration.
					yield return new WaitForSeconds(1);
					messageText.text = "Usuario creado correctamente..";
					yield return new WaitForSeconds(1);
					messageText.text = "Usuario creado correctamente...";
					yield return new WaitForSeconds(1);
					desactivarTodosLosGO();
					
					GOMainMenuCO.SetActive(true);
					DisplayUsername(N["username"].Value);
					
				}else{

					// Any other response value leaves the raw reply text on screen.
					if (respuesta == "reg-fail-repeat"){
						messageText.text = "Ya está registrado, prueba con otro correo o usuario.";
					} 
					if (respuesta == "reg-fail-allfields"){
						messageText.text = "Ingresa todos los campos.";
					} 
				}
				
			}else{
		
			messageText.text = "ERROR: " + _w.error;
			}
	}

	#endregion
	void AddToInGameLog (string aText)
	{
		m_InGameLog += aText + "\n";
	}
	
	/// <summary>
	/// Resets the local record and the game type, then hands the record to GlobalControl so other
	/// scenes see the player as logged out.
	/// </summary>
	public void LogOut ()
	{
		localPlayerData.AmILogedIn = false;
		localPlayerData.Userid = 0;
		localPlayerData.Username = string.Empty;
		GlobalControl.Instance.gametype = 0;
		GlobalControl.Instance.savedPlayerData = localPlayerData;
		desactivarTodosLosGO ();
		GOLoginCO.SetActive (true);
		Debug.Log ("Logout");
		DisplayUsername(string.Empty);
	}

	void DisplayUsername(string shownName){
		mainMenuUsername.text = shownName;
		print (shownName);
	}
	
	public void ShowReg ()
	{
		desactivarTodosLosGO ();
		GORegisterCO.SetActive (true);
	}
	
	public void CancelReg ()
	{
		desactivarTodosLosGO ();
		GOLoginCO.SetActive (true);
	}

	/// <summary>
	/// Hides every panel except the green grass background, which keeps its current state.
	/// </summary>
	void desactivarTodosLosGO ()
	{
		GOSplashCO.SetActive (false);
		GOLoginCO.SetActive (false);
		GORegisterCO.SetActive (false);
		GOMainMenuCO.SetActive (false);
		GOCategorySelectionCO.SetActive (false);
		GOQuestionHolderCO.SetActive (false);
		GOCorrectAnswer.SetActive (false);
		GOIncorrectAnswer.SetActive (false);

	}

	private class Usuario
	{
		public int Uid { get; set; }
		public string Username { get; set; }
	}
}
