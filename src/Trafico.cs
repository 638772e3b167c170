/*
 * Stores the device's system language under "idioma", then loads Main2 once the VioTuto flag is 1,
 * otherwise the English or other-language tutorial scene.
 */
using UnityEngine;

public class Trafico : MonoBehaviour {
	// Use this for initialization
	void Start () {
		PlayerPrefs.SetString("idioma",Application.systemLanguage.ToString());
		Debug.Log("Idioma: "+PlayerPrefs.GetString("idioma","Spanish"));
		if(PlayerPrefs.GetInt("VioTuto",0)==1){
			Application.LoadLevel("Main2");
		}else{
			if(PlayerPrefs.GetString("idioma","Spanish")=="English"){
				Application.LoadLevel("IntroTutoIng");
			}else{
				Application.LoadLevel("IntroTuto");
			}
		}
	}
}
