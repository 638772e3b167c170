using UnityEngine;
using Facebook;

/// <summary>
/// Shares on Facebook through the SDK's FB. The screens call CallFBInit when they start, Exe to share
/// a link (the app's image) and ExeFoto to share an uploaded screenshot, with the address the upload
/// answered as both the link and the picture. A post made before FB is initialized or signed in
/// waits for the init and the sign-in, then goes out.
/// </summary>
public class Social : MonoBehaviour {

	public string nombreApp = "RA";
	public string permisos = "publish_actions";

	private bool hayPendiente = false;
	private string linkPendiente = string.Empty;
	private string fotoPendiente = string.Empty;

	public void CallFBInit(){
		if(!FB.IsInitialized){
			FB.Init(OnInitComplete);
		}
	}

	//COMPARTE UN LINK
	public void Exe(string link){
		Publica(link, string.Empty);
	}

	//COMPARTE UNA FOTO YA SUBIDA
	public void ExeFoto(string link, string picture){
		Publica(link, picture);
	}

	private void Publica(string link, string picture){
		linkPendiente = link;
		fotoPendiente = picture;
		hayPendiente = true;
		if(!FB.IsInitialized){
			CallFBInit();
		}else if(!FB.IsLoggedIn){
			FB.Login(permisos, OnLogin);
		}else{
			EnviaPendiente();
		}
	}

	private void OnInitComplete(){
		Debug.Log("FB.Init listo, sesion: " + FB.IsLoggedIn);
		if(hayPendiente){
			if(FB.IsLoggedIn){
				EnviaPendiente();
			}else{
				FB.Login(permisos, OnLogin);
			}
		}
	}

	private void OnLogin(FBResult result){
		if(result.Error != null || !FB.IsLoggedIn){
			Debug.Log("!!ERROR al iniciar sesion en Facebook: " + result.Error);
			hayPendiente = false;
			return;
		}
		EnviaPendiente();
	}

	private void EnviaPendiente(){
		hayPendiente = false;
		FB.Feed(link: linkPendiente, linkName: nombreApp, picture: fotoPendiente, callback: OnFeed);
	}

	private void OnFeed(FBResult result){
		if(result.Error != null){
			Debug.Log("!!ERROR al publicar en Facebook: " + result.Error);
		}else{
			Debug.Log("Publicado en Facebook: " + result.Text);
		}
	}
}
