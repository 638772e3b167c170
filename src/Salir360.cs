/*
 * Stores Main2 as the next scene, resets two saved ints to zero and loads the Loading scene.
 */
using UnityEngine;

public class Salir360 : MonoBehaviour {
	
	public void RegresaMain()
	{
		PlayerPrefs.SetString("NextScene","Main2");
		PlayerPrefs.SetInt("IDImagen", 0);
		PlayerPrefs.SetInt("Orientacion", 0);
		Application.LoadLevel("Loading");
	}
	
}
