using UnityEngine;
using System.Collections;
using System.IO; 
public class AbreVideoFULLS : MonoBehaviour {


	// Use this for initialization
	IEnumerator Start () {
	
		// The file name comes from the PlayerPrefs key "Aumendato" and is looked up under
		// persistentDataPath; if the file is absent nothing plays and the scene stays loaded.
		string archivo=Application.persistentDataPath+"/"+PlayerPrefs.GetString("Aumendato");  //se lee el archivo elegido en el inicio
		Debug.Log("PlayFSVideo: " + archivo);
		
		if(File.Exists(archivo)){ //se comprueba que exista
		  Handheld.PlayFullScreenMovie (archivo, Color.black, FullScreenMovieControlMode.Full);  //se toca la pelicula
		  yield return new WaitForEndOfFrame();
		  // Runs only after PlayFullScreenMovie returns and one frame has ended, so the movie
		  // finishes before the AR scene reloads.
		  Application.LoadLevel("RAScene"); //Se regresa a la escena inicial 
		  
		}
	}
	

}
